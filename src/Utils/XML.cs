using System;
using System.Web;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using Utils;
using MethodExtensions;
using System.IO;

namespace Utils
{
    /// <summary>
    /// Contains methods to transform XML to HTML using an XSLT transformation.
    /// </summary>
    public class XML
    {

        /// <summary>
        /// Transforms an XML file with an XSLT and returns a string output
        /// </summary>
        /// <param name="xmlFile"></param>
        /// <param name="xsltFile"></param>
        /// <returns>XML transformed to string</returns>
        public static string TransformXML(string xmlFile, string xsltFile)
        {
            try
            {
                //transforms
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTDs are parsed, but with a null resolver no external entity or DTD is fetched.
                // Entity expansion is capped at 1,048,576 characters; going past the cap throws
                // and is reported below.
                readerSettings.DtdProcessing = DtdProcessing.Parse;
                readerSettings.XmlResolver = null;
                readerSettings.MaxCharactersFromEntities = 1024 * 1024;
                XPathDocument myXPathDoc;
                using (XmlReader reader = XmlReader.Create(xmlFile, readerSettings))
                {
                    myXPathDoc = new XPathDocument(reader);
                }
                XslCompiledTransform myXslTrans = new XslCompiledTransform();
                // Load with no XsltSettings uses the defaults, under which script blocks and the
                // document() function are disabled.
                myXslTrans.Load(xsltFile);
                StringWriter sw = new StringWriter();
                XmlTextWriter myWriter = new XmlTextWriter(sw);
                myXslTrans.Transform(myXPathDoc, null, myWriter);

                return sw.ToString();

            }
            catch (Exception ex)
            {
                // Errors come back as the returned string, not as exceptions, so callers cannot
                // tell an error from output. Only one level of inner exception is shown.
                var innerException = ex.InnerException;
                if (innerException != null)
                    return ex.Message + "\n\n(Inner exception):\n" + innerException.Message;
                else
                    return ex.Message;

            }
        }
    }
}
