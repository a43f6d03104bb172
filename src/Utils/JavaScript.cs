using System;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace Utils
{
    /// <summary>
    /// This class contains methods for generating JavaScript for the browser's client-side rendering. It is useful for showing alert messages to the user and reloading pages.
    /// </summary>
    public class JavaScript
    {
        /// <summary>
        /// Shows an alert dialog to the user using the window.alert; JavaScript to the current Page's reference.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="reference"></param>
        public static void Alert(string message, Page reference)
        {
            //detect if its the Z-Admin Plugin
            string scriptFormat = "alert(\"{0}\");";
            string url = HttpContext.Current.Request.Url.ToString().ToLower();
            // Only URLs containing "z-admin/default.aspx?m=" get a jQuery UI dialog instead of
            // window.alert. The check runs on the lowercased full URL.
            if (url.Contains("z-admin/default.aspx?m="))
            {
                // Doubled braces are literal braces for string.Format; only {0} is replaced.
                scriptFormat = "$(\"<div><p>{0}</p></div>\").dialog({{autoOpen:true, modal:true, resizable:false, title:'Z-Admin message'}});";
            }

            // Double quotes become single quotes and newlines are escaped so the message stays
            // inside one double-quoted script string. Carriage returns are dropped.
            string script = string.Format(scriptFormat, message.Replace("\"", "'").Replace("\n", "\\n").Replace("\r", ""));
            // ScriptManager registers a given type and key only once per request, so a second
            // Alert on the same page is ignored.
            ScriptManager.RegisterStartupScript(reference, reference.GetType(), "alert", script, true);
        }

        /// <summary>
        /// Reloads a page by simply calling window.location.href = window.location.href; in JavaScript.
        /// </summary>
        public static void ReloadPage(Page reference)
        {
            string script = "window.location.href = window.location.href;";
            ScriptManager.RegisterStartupScript(reference, reference.GetType(), "reload", script, true);
        }

        /// <summary>
        /// Alerts the user with an alert and then redirects the user to a new page when ok is pressed.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="urlToRedirect"></param>
        public static void AlertAndRedirect(string message, string urlToRedirect, Page reference)
        {
            // "{{{1}}}" yields a literal brace, the redirect script, then a closing brace, so the
            // redirect runs when the dialog is closed.
            string scriptFormat = "$(\"<div><p>{0}</p></div>\").dialog({{autoOpen:true, modal:true, resizable:false, title:'Z-Admin message', close:function(event,ui) {{{1}}} }});";
            string redirectScript = "window.location.href='" + urlToRedirect.Trim() + "';";
            string script = string.Format(scriptFormat, message.Replace("\"", "'").Replace("\n", "\\n").Replace("\r", ""), redirectScript);

            ScriptManager.RegisterStartupScript(reference, reference.GetType(), "alert_redirect", script, true);
        }
    }
}
