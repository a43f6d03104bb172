using System;
using System.IO;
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
        private class ScriptPage : Page
        {
            public Action<Page> OnLoadDo;

            protected override void OnInit(EventArgs e)
            {
                base.OnInit(e);
                var form = new HtmlForm();
                form.Controls.Add(new ScriptManager());
                Controls.Add(form);
            }

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                OnLoadDo(this);
            }
        }

        private static string Render(string page, string query, Action<Page> onLoad)
        {
            var output = new StringWriter();
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest(page, query, output));
            new ScriptPage { OnLoadDo = onLoad }.ProcessRequest(HttpContext.Current);
            HttpContext.Current.Response.Flush();
            return output.ToString();
        }

        [Fact]
        public void JavaScript_puts_its_startup_scripts_into_the_page()
        {
            if (Site.Outside(this)) return;
            string html = Render("Default.aspx", "", p => { JavaScript.Alert("Say \"hi\"\nnow", p); JavaScript.ReloadPage(p); });
            Assert.Contains("alert(\"Say 'hi'\\nnow\");", html);
            Assert.Contains("window.location.href = window.location.href;", html);
            html = Render("z-admin/default.aspx", "m=news", p => JavaScript.Alert("Saved", p));
            Assert.Contains("$(\"<div><p>Saved</p></div>\").dialog({autoOpen:true, modal:true, resizable:false, title:'Z-Admin message'});", html);
            html = Render("Default.aspx", "", p => JavaScript.AlertAndRedirect("Done", " next.aspx ", p));
            Assert.Contains("close:function(event,ui) {window.location.href='next.aspx';} });", html);
        }
    }
}
