namespace ZAdmin
{
    using System.Data;
    using DataUtils;

    /// <summary>
    /// Data access for the Articles_List table. Lists are read either by ID or by name.
    /// </summary>
    public class ArticlesList
    {
        /// <summary>
        /// Gets the articles lists.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetArticlesLists()
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Articles_List] ORDER BY [name] ASC");
        }

        public static void AddList(string name, string categories, int leading, int intro, int columns, int links,
            string ordering, bool paging, bool pagingResults, bool showTitle, bool titleClickable, bool showAuthor,
            bool showDate, bool showHits, string hitsText, bool showReadMore, string readMoreText)
        {
            // The column names are these parameter names without the '@'. "@name, @spaging" gives
            // the columns "name, spaging". Each parameter name must therefore equal its column
            // name, and the value arguments must follow the same order.
            string paramList = "@name, @categories, @leading, @intro, @columns, @links, @ordering, @spaging, @spaging_results, @stitle, @sclickable, @sauthor, @sdate, @shits, @hits_text, @sreadmore, @readmore_text";
            string fieldList = paramList.Replace("@", "");
            string query = "INSERT INTO [Articles_List] (" + fieldList + ") VALUES (" + paramList + ")";
            SqlInvoker.ExecuteNonQuery(query, paramList,
                name, categories, leading, intro, columns, links, ordering, paging, pagingResults, showTitle, titleClickable,
                showAuthor, showDate, showHits, hitsText, showReadMore, readMoreText);
        }

        /// <summary>
        /// Deletes the articles list.
        /// </summary>
        /// <param name="id">The id.</param>
        public static void DeleteArticlesList(int id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Articles_List] WHERE id = @id", "@id", id);
        }

        /// <summary>
        /// Saves the list.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <param name="categories">The categories.</param>
        /// <param name="leading">The leading.</param>
        /// <param name="intro">The intro.</param>
        /// <param name="columns">The columns.</param>
        /// <param name="links">The links.</param>
        /// <param name="ordering">The ordering.</param>
        /// <param name="paging">if set to <c>true</c> [paging].</param>
        /// <param name="pagingResults">if set to <c>true</c> [paging results].</param>
        /// <param name="showTitle">if set to <c>true</c> [show title].</param>
        /// <param name="titleClickable">if set to <c>true</c> [title clickable].</param>
        /// <param name="showAuthor">if set to <c>true</c> [show author].</param>
        /// <param name="showDate">if set to <c>true</c> [show date].</param>
        /// <param name="showHits">if set to <c>true</c> [show hits].</param>
        /// <param name="hitsText">The hits text.</param>
        /// <param name="showReadMore">if set to <c>true</c> [show read more].</param>
        /// <param name="readMoreText">The read more text.</param>
        public static void SaveList(int id, string name, string categories, int leading, int intro, int columns, int links,
            string ordering, bool paging, bool pagingResults, bool showTitle, bool titleClickable, bool showAuthor,
            bool showDate, bool showHits, string hitsText, bool showReadMore, string readMoreText)
        {
            // The SET part is generated from the column parameters only. @id is appended after
            // that, so it appears only in the WHERE clause and its value, id, comes last in the
            // argument list.
            string paramList = "@name, @categories, @leading, @intro, @columns, @links, @ordering, @spaging, @spaging_results, @stitle, @sclickable, @sauthor, @sdate, @shits, @hits_text, @sreadmore, @readmore_text";
            string updateCommand = SqlGenerator.GenerateUpdateCommandPart(paramList);
            paramList += ", @id";
            string query = "UPDATE [Articles_List] SET " + updateCommand + " WHERE id=@id";
            SqlInvoker.ExecuteNonQuery(query, paramList, name, categories, leading, intro, columns, links, ordering, paging, pagingResults, showTitle, titleClickable, showAuthor, showDate, showHits, hitsText, showReadMore, readMoreText, id);
        }

        /// <summary>
        /// Gets the articles list by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static DataRow GetArticlesListByName(string name)
        {
            // When no row matches, this returns null. When several lists share a name, only the
            // first row returned is used, and with no ORDER BY which one that is is not fixed.
            DataTable rs = SqlInvoker.ExecuteReader("SELECT * FROM [Articles_List] WHERE name=@name", true, "@name", name);
            if (rs.Rows.Count == 0)
            {
                return null;
            }
            return rs.Rows[0];
        }

        /// <summary>
        /// Gets the articles list by ID.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public static DataRow GetArticlesListByID(int id)
        {
            // When no row matches, this returns null instead of an empty row.
            DataTable rs = SqlInvoker.ExecuteReader("SELECT * FROM [Articles_List] WHERE ID=@ID", true, "@ID", id);
            if (rs.Rows.Count == 0)
            {
                return null;
            }
            return rs.Rows[0];
        }

        /// <summary>
        /// Gets the articles list meta data.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetArticlesListMetaData()
        {
            // 1=2 is never true, so the result holds the Articles_List columns and no rows.
            return SqlInvoker.ExecuteReader("SELECT * FROM [Articles_List] WHERE 1=2");
        }
    }
}
