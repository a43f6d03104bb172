namespace ZAdmin
{
    using System.Data;
    using DataUtils;

    /// <summary>
    /// Data access for Wrappers. width, height and scrollbars are stored as strings, exactly as
    /// passed.
    /// </summary>
    public class Wrappers
    {
        /// <summary>
        /// Gets all wrappers.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetAllWrappers()
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Wrappers] ORDER BY name ASC");
        }

        /// <summary>
        /// Gets the wrapper by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static DataTable GetWrapperByName(string name)
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Wrappers] WHERE name = @name", true, "@name", name);
        }

        /// <summary>
        /// Adds the wrapper.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="url">The URL.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="scrollbars">The scrollbars.</param>
        /// <param name="border">if set to <c>true</c> [border].</param>
        /// <param name="lightbox">if set to <c>true</c> [lightbox].</param>
        /// <param name="linkText">The link text.</param>
        /// <param name="windowTitle">The window title.</param>
        public static void AddWrapper(string name, string url, string width, string height, string scrollbars, bool border,
            bool lightbox, string linkText, string windowTitle)
        {
            string paramList = "@name, @url, @width, @height, @scrollbars, @border, @lightbox, @link_text, @window_title";
            // {0} receives the column names and {1} the parameter names. "@name, @url" gives
            // "INSERT INTO [Wrappers] (name, url) VALUES (@name, @url)".
            string query = "INSERT INTO [Wrappers] ({0}) VALUES ({1})";
            query = string.Format(query, paramList.Replace("@", ""), paramList);
            SqlInvoker.ExecuteNonQuery(query, paramList, name, url, width, height, scrollbars, border, lightbox, linkText, windowTitle);
        }

        /// <summary>
        /// Updates the wrapper.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <param name="url">The URL.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="scrollbars">The scrollbars.</param>
        /// <param name="border">if set to <c>true</c> [border].</param>
        /// <param name="lightbox">if set to <c>true</c> [lightbox].</param>
        /// <param name="linkText">The link text.</param>
        /// <param name="windowTitle">The window title.</param>
        public static void UpdateWrapper(int id, string name, string url, string width, string height, string scrollbars, bool border,
            bool lightbox, string linkText, string windowTitle)
        {
            string paramList = "@name, @url, @width, @height, @scrollbars, @border, @lightbox, @link_text, @window_title";
            // The SET part is generated from the column parameters alone.
            string query = "UPDATE [Wrappers] SET " + SqlGenerator.GenerateUpdateCommandPart(paramList) + " WHERE ID=@ID";
            // @ID is added after the SET part is generated, and its value, id, is passed last.
            paramList += ", @ID";
            SqlInvoker.ExecuteNonQuery(query, paramList, name, url, width, height, scrollbars, border, lightbox, linkText, windowTitle, id);
        }

        /// <summary>
        /// Deletes the wrapper.
        /// </summary>
        /// <param name="id">The id.</param>
        public static void DeleteWrapper(int id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Wrappers] WHERE ID=@ID", "@ID", id);
        }
    }
}
