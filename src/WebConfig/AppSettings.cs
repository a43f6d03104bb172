using System.Web.Configuration;

namespace WebConfig
{
    public class AppSettings
    {
        /// <summary>
        /// Gets the application's appSettings value of a key.
        /// </summary>
        public static string GetSetting(string key)
        {
            return WebConfigurationManager.AppSettings[key];
        }
    }
}
