using System.Web;
using System.Web.UI;
using System.IO;

namespace Utils
{
    /// <summary>
    /// Returns a rendered control as string. This method is useful for generating partial pages to be displayed on a web page.
    /// </summary>
    public class ControlRenderer
    {
        /// <summary>
        /// Gets a rendered control as a string.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static string RenderControl(Control control)
        {

            // The HtmlTextWriter writes through to this StringWriter, so after RenderControl its
            // contents are the control's full markup.
            StringWriter stringWriter = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(stringWriter);
            control.RenderControl(writer);

            return stringWriter.ToString();
        }


    }
}
