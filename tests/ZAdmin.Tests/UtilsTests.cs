/*
 * Tests the helper classes in the Utils namespace. Tests that touch HttpContext, configuration or
 * mail go through Site.Outside, while the control renderer, imaging and XSLT tests run directly.
 * The script tests render pages through Site.RenderPage and look for exact script text in the
 * HTML. The mail test reads delivered messages from the folder named by ZADMIN_TEST_MAIL, and the
 * cookie test swaps in a request that carries a cookie header.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Utils;
using Xunit;

namespace ZAdmin.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void JavaScript_puts_its_startup_scripts_into_the_page()
        {
            if (Site.Outside(this)) return;
            string html = Site.RenderPage("Default.aspx", "", p => { JavaScript.Alert("Say \"hi\"\nnow", p); JavaScript.ReloadPage(p); });
            // The double quotes in the message are expected to become single quotes and the
            // newline to become the two characters \n inside the alert call.
            Assert.Contains("alert(\"Say 'hi'\\nnow\");", html);
            Assert.Contains("window.location.href = window.location.href;", html);
            // Under z-admin with m=news the same Alert is expected to produce a jQuery UI dialog
            // instead of a plain alert.
            html = Site.RenderPage("z-admin/default.aspx", "m=news", p => JavaScript.Alert("Saved", p));
            Assert.Contains("$(\"<div><p>Saved</p></div>\").dialog({autoOpen:true, modal:true, resizable:false, title:'Z-Admin message'});", html);
            html = Site.RenderPage("Default.aspx", "", p => JavaScript.AlertAndRedirect("Done", " next.aspx ", p));
            // The redirect URL is trimmed, from " next.aspx " to 'next.aspx', and the redirect
            // runs when the dialog closes.
            Assert.Contains("close:function(event,ui) {window.location.href='next.aspx';} });", html);
        }

        [Fact]
        public void ControlRenderer_renders_a_control_and_its_children()
        {
            // Runs without the hosted application: rendering a control tree needs no HttpContext.
            var paragraph = new HtmlGenericControl("p");
            paragraph.Controls.Add(new LiteralControl("Hello "));
            paragraph.Controls.Add(new HtmlGenericControl("b") { InnerText = "world" });
            Assert.Equal("<p>Hello <b>world</b></p>", ControlRenderer.RenderControl(paragraph));
        }

        private class CookieRequest : SimpleWorkerRequest
        {
            public CookieRequest() : base("Default.aspx", "", new StringWriter()) { }

            public override string GetKnownRequestHeader(int index)
            {
                // Answers only the Cookie header, so Request.Cookies holds one cookie, theme=dark;
                // every other header falls back to the base request.
                return index == HeaderCookie ? "theme=dark" : base.GetKnownRequestHeader(index);
            }
        }

        [Fact]
        public void CookieManager_writes_reads_and_deletes_cookies()
        {
            if (Site.Outside(this)) return;
            CookieManager.WriteCookie("lang", "en", 2);
            HttpCookie written = HttpContext.Current.Response.Cookies["lang"];
            Assert.Equal("en", written.Value);
            // A two-day cookie must expire no later than two days from now and, allowing for
            // elapsed time, not before 1.9 days from now.
            Assert.InRange(written.Expires, DateTime.Now.AddDays(1.9), DateTime.Now.AddDays(2));

            HttpContext.Current = new HttpContext(new CookieRequest());
            Assert.Equal("dark", CookieManager.ReadCookie("theme"));
            // A cookie absent from the request reads as an empty string, not null.
            Assert.Equal("", CookieManager.ReadCookie("lang"));
            CookieManager.DeleteCookie("theme");
            // Deleting is expected to set the response cookie's expiry in the past.
            Assert.True(HttpContext.Current.Response.Cookies["theme"].Expires < DateTime.Now);
        }

        [Fact]
        public void Imaging_resizes_to_a_jpeg_and_knows_image_extensions()
        {
            var png = new MemoryStream();
            using (var bitmap = new Bitmap(200, 100))
            {
                bitmap.Save(png, ImageFormat.Png);
            }
            foreach (bool square in new[] { false, true })
            {
                // Resizes the 200x100 PNG to width 50. Keeping the 2:1 ratio gives 50x25; with
                // square set the result is 50x50. Both come out as JPEG.
                byte[] resized = Imaging.ResizeImageWithAspect(50, png.ToArray(), "photo.png", Path.GetTempPath().TrimEnd('/'), square);
                using (Image image = Image.FromStream(new MemoryStream(resized)))
                {
                    Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
                    Assert.Equal(new Size(50, square ? 50 : 25), image.Size);
                }
            }
            // Extensions are matched without regard to case, so "a.JPG" counts, while ".bmp" does
            // not.
            Assert.All(new[] { "a.JPG", "b.jpeg", "c.png", "d.gif" }, f => Assert.True(Imaging.IsImageExtension(f)));
            Assert.False(Imaging.IsImageExtension("e.bmp"));
        }

        /// <summary>
        /// Single requires exactly one delivered message containing the text; none or several makes
        /// the test fail.
        /// </summary>
        private static string Received(string text)
        {
            string folder = Path.Combine(Environment.GetEnvironmentVariable("ZADMIN_TEST_MAIL"), "new");
            return Directory.GetFiles(folder).Select(File.ReadAllText).Single(m => m.Contains(text));
        }

        [Fact]
        public void MailClient_sends_through_a_named_server_and_the_configured_one()
        {
            if (Site.Outside(this)) return;
            string error = null;
            // The first overload names the server and credentials; the second uses the configured
            // server. The error text is passed as the assertion message, so a failure shows why.
            Assert.True(MailClient.SendMail("localhost", "user", "secret", "ann@example.com", "Ann", "bob@example.com", "Named " + Guid.NewGuid(), "Hello Bob", false, ref error), error);
            Assert.True(MailClient.SendMail("cy@example.com", "Cy", "dee@example.com", "Configured " + Guid.NewGuid(), "<b>Hi</b>", true, ref error), error);
            string named = Received("Hello Bob");
            Assert.Contains("ann@example.com", named);
            Assert.Contains("To: bob@example.com", named);
            Assert.Contains("Subject: Named ", named);
            Assert.Contains("<b>Hi</b>", Received("dee@example.com"));

            // An invalid sender address must make SendMail return false and fill in the error
            // rather than throw.
            Assert.False(MailClient.SendMail("localhost", "user", "secret", "not an address", "Ann", "bob@example.com", "Bad", "Body", false, ref error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Security_encrypts_hashes_and_rotates()
        {
            if (Site.Outside(this)) return;
            string secret = Security.Encrypt("pässword 1");
            Assert.NotEqual("pässword 1", secret);
            Assert.Equal("pässword 1", Security.Decrypt(secret));
            // Input that is not Base64 decrypts to an empty string instead of throwing.
            Assert.Equal("", Security.Decrypt("not base64!"));
            // The standard MD5 digest of "abc", written in uppercase hexadecimal.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Security.GetMD5("abc"));
            // Only letters are rotated by 13; punctuation, spaces and digits stay as they are, so
            // applying ROT13 twice gives back the input.
            Assert.Equal("Uryyb, Jbeyq! 123", Security.SimpleRot13("Hello, World! 123"));
            Assert.Equal("Hello, World! 123", Security.SimpleRot13(Security.SimpleRot13("Hello, World! 123")));
            string random = Security.GetRandomText(40);
            Assert.Equal(40, random.Length);
            // Every character must come from the uppercase letters and digits.
            Assert.All(random, c => Assert.Contains(c, "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789"));
        }

        [Fact]
        public void XML_transforms_through_XSLT_and_tells_its_errors()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "menu.xml"), "<menu><item>Home</item><item>News</item></menu>");
            File.WriteAllText(Path.Combine(folder, "menu.xslt"), "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:template match='/'><ul><xsl:for-each select='menu/item'><li><xsl:value-of select='.'/></li></xsl:for-each></ul></xsl:template></xsl:stylesheet>");
            // The XSLT writes one li per item, so the two items give exactly this output with no
            // XML declaration.
            Assert.Equal("<ul><li>Home</li><li>News</li></ul>", XML.TransformXML(Path.Combine(folder, "menu.xml"), Path.Combine(folder, "menu.xslt")));
            // A missing XML file is expected to give back error text naming the file instead of
            // throwing.
            Assert.Contains("missing.xml", XML.TransformXML(Path.Combine(folder, "missing.xml"), Path.Combine(folder, "menu.xslt")));
        }
    }
}
