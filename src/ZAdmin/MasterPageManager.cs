/*
 * Adds one theme row to the Themes table, passing its name, default flag and stylesheet to
 * SqlInvoker as parameters in that order.
 */
namespace ZAdmin
{
    using DataUtils;

    public class MasterPageManager
    {
        /// <summary>
        /// Creates a theme with its stylesheet.
        /// </summary>
        public static void CreateTheme(string name, bool isDefault, string css)
        {
            SqlInvoker.ExecuteNonQuery("INSERT INTO [Themes] (name, is_default, css) VALUES (@name, @is_default, @css)", "@name, @is_default, @css", name, isDefault, css);
        }
    }
}
