namespace ZAdmin
{
    using System.Data;
    using DataUtils;

    /// <summary>
    /// Data access for Html_Snippets. Snippets are read by name and changed by ID.
    /// </summary>
    public class HtmlSnippets
    {
        /// <summary>
        /// Gets all snippets.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetAllSnippets()
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Html_Snippets] ORDER BY name ASC");
        }

        /// <summary>
        /// Gets the snippet HTML.
        /// </summary>
        /// <param name="snippetName">Name of the snippet.</param>
        /// <returns></returns>
        public static string GetSnippetHtml(string snippetName)
        {
            // A missing name gives the empty string. When several rows share the name, only the
            // first is used. A NULL html also gives the empty string, because DBNull converts to
            // "". Surrounding whitespace is trimmed.
            DataTable rs = SqlInvoker.ExecuteReader("SELECT html FROM [Html_Snippets] WHERE name=@name", true, "@name", snippetName);
            if (rs.Rows.Count == 0)
            {
                return string.Empty;
            }
            return rs.Rows[0][0].ToString().Trim();
        }

        /// <summary>
        /// Adds the snippet.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="html">The HTML.</param>
        public static void AddSnippet(string name, string html)
        {
            SqlInvoker.ExecuteNonQuery("INSERT INTO [Html_Snippets] (name, html) VALUES (@name, @html)", "@name, @html", name, html);
        }

        /// <summary>
        /// Updates the snippet.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <param name="html">The HTML.</param>
        public static void UpdateSnippet(int id, string name, string html)
        {
            SqlInvoker.ExecuteNonQuery("UPDATE [Html_Snippets] SET name=@name, html=@html WHERE ID=@ID", "@name, @html, @ID", name, html, id);
        }

        /// <summary>
        /// Deletes the snippet.
        /// </summary>
        /// <param name="id">The id.</param>
        public static void DeleteSnippet(int id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Html_Snippets] WHERE ID=@ID", "@ID", id);
        }
    }
}
