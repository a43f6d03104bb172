using System;
using System.IO;
using System.Web;

namespace MethodExtensions
{
    public static class StringExtensions
    {
        public static string NullToEmptyString(this string value)
        {
            return value ?? string.Empty;
        }

        public static string HtmlEncode(this string value)
        {
            return HttpUtility.HtmlEncode(value);
        }

        /// <summary>
        /// Gets a folder path that ends in its separator.
        /// </summary>
        public static string SlashRight(this string path)
        {
            return path.EndsWith("/") || path.EndsWith("\\") ? path : path + Path.DirectorySeparatorChar;
        }

        public static int ToInt32(this string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }

        public static DateTime ToDateTime(this string value)
        {
            return Convert.ToDateTime(value);
        }

        /// <summary>
        /// A blank text gives true, any other its own true/false.
        /// </summary>
        public static bool NullToTrueValue(this string value)
        {
            return string.IsNullOrWhiteSpace(value) || IsTrue(value);
        }

        /// <summary>
        /// A blank text gives false, any other its own true/false.
        /// </summary>
        public static bool NullToFalseValue(this string value)
        {
            return !string.IsNullOrWhiteSpace(value) && IsTrue(value);
        }

        private static bool IsTrue(string value)
        {
            return value.Trim().ToLower() == "true" || value.Trim() == "1";
        }

        /// <summary>
        /// Null or DBNull gives 0, any other value its Int32.
        /// </summary>
        public static int NullToZero(this object value)
        {
            return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }
    }
}
