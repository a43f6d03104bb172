using System;
using System.Web;
using MethodExtensions;

namespace Utils
{
    /// <summary>
    /// This class contains methods for reading, writing and deleting cookie data in the users browser.
    /// </summary>
    public class CookieManager
    {
        /// <summary>
        /// Writes a cookie.
        /// </summary>
        /// <param name="cookieName"></param>
        /// <param name="cookieValue"></param>
        /// <param name="expiresInDays"></param>
        public static void WriteCookie(string cookieName, string cookieValue, int expiresInDays)
        {
            HttpCookie cookie = new HttpCookie(cookieName, cookieValue);
            // Expiry uses server local time. A zero or negative expiresInDays gives a cookie that
            // is already expired, and the browser discards it.
            cookie.Expires = DateTime.Now.AddDays(expiresInDays);
            HttpContext.Current.Response.Cookies.Add(cookie);
        }
        /// <summary>
        /// Reads a cookie. If cookie is not found, will return blank.
        /// </summary>
        /// <param name="cookieName"></param>
        /// <returns></returns>
        public static string ReadCookie(string cookieName)
        {
            HttpRequest request = HttpContext.Current.Request;
            // A cookie name that is not in the request gives an empty string rather than null.
            if (request.Cookies[cookieName] != null)
            {
                return request.Cookies[cookieName].Value.NullToEmptyString();
            }

            return string.Empty;

        }
        /// <summary>
        /// Deletes a cookie by its name.
        /// </summary>
        /// <param name="cookieName"></param>
        public static void DeleteCookie(string cookieName)
        {
            HttpCookie cookie = new HttpCookie(cookieName);
            // A past expiry tells the browser to drop the cookie. The value sent with it is empty.
            cookie.Expires = DateTime.Now.AddDays(-1d);
            HttpContext.Current.Response.Cookies.Add(cookie);
        }
    }
}
