namespace ZAdmin
{
    using System;
    using System.Data;
    using DataUtils;
    using MethodExtensions;

    /// <summary>
    /// Data access for the Articles table. Every method runs a single statement through SqlInvoker
    /// and keeps no state between calls.
    /// </summary>
    public class Articles
    {
        /// <summary>
        /// Gets the articles.
        /// </summary>
        /// <param name="checkIfPublished">if set to <c>true</c> [check if published].</param>
        /// <returns></returns>
        public static DataTable GetArticles(bool checkIfPublished)
        {
            // When checkIfPublished is false, no WHERE clause is added and every article is
            // returned. When it is true, only rows with published=1 pass, so rows whose published
            // is NULL are excluded.
            string wClause = (checkIfPublished ? " WHERE published=1 " : String.Empty);
            // display_author takes author when author_alias is the empty string and author_alias
            // otherwise. A NULL alias fails the ='' test and falls to the ELSE branch, so
            // display_author is then NULL rather than the author. The CAST cuts either value to
            // 100 characters.
            return SqlInvoker.ExecuteReader("SELECT *, CAST (case when author_alias='' then author else author_alias end as varchar(100)) as display_author FROM Articles " + wClause + " ORDER BY date DESC");
        }

        /// <summary>
        /// Gets the articles.
        /// </summary>
        /// <param name="whereClause">The where clause.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns></returns>
        public static DataTable GetArticles(string whereClause, string orderBy)
        {
            // Both fragments are placed into the statement exactly as given. WHERE and ORDER BY
            // are always emitted, so each fragment must be non-empty SQL. For example, whereClause
            // "published=1" and orderBy "title ASC".
            return SqlInvoker.ExecuteReader("SELECT *, CAST (case when author_alias='' then author else author_alias end as varchar(100)) as display_author FROM Articles WHERE " + whereClause + " ORDER BY " + orderBy);
        }

        /// <summary>
        /// Gets the articles for column.
        /// </summary>
        /// <param name="columnID">The column ID.</param>
        /// <param name="checkIsPublished">if set to <c>true</c> [check is published].</param>
        /// <returns></returns>
        public static DataTable GetArticlesForColumn(int columnID, bool checkIsPublished)
        {
            // This published filter also admits rows whose published is NULL. GetArticles(true)
            // and GetPopularArticles do not admit them.
            if (checkIsPublished)
            {
                return SqlInvoker.ExecuteReader("select * from Articles where column_id = @column_id AND (published = 1 OR published IS NULL) order by date DESC", false, "@column_id", columnID);
            }
            return SqlInvoker.ExecuteReader("select * from Articles where column_id = @column_id order by date DESC", false, "@column_id", columnID);
        }

        /// <summary>
        /// Gets the article by ID.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <param name="checkIsPublished">if set to <c>true</c> [check is published].</param>
        /// <returns></returns>
        public static DataTable GetArticleByID(int ID, bool checkIsPublished)
        {
            // The same published-or-NULL rule as GetArticlesForColumn applies when
            // checkIsPublished is true.
            if (checkIsPublished)
            {
                return SqlInvoker.ExecuteReader("select * from Articles where ID = @ID AND (published = 1 OR published IS NULL)", true, "@ID", ID);
            }
            return SqlInvoker.ExecuteReader("select * from Articles where ID = @ID", true, "@ID", ID);
        }

        /// <summary>
        /// Updates the article.
        /// </summary>
        /// <param name="article">The article.</param>
        /// <param name="column">The column.</param>
        /// <param name="title">The title.</param>
        /// <param name="date">The date.</param>
        /// <param name="thumbnail">The thumbnail.</param>
        /// <param name="image">The image.</param>
        /// <param name="text">The text.</param>
        /// <param name="key1">The key1.</param>
        /// <param name="key2">The key2.</param>
        /// <param name="key3">The key3.</param>
        /// <param name="key4">The key4.</param>
        /// <param name="key5">The key5.</param>
        /// <param name="value1">The value1.</param>
        /// <param name="value2">The value2.</param>
        /// <param name="value3">The value3.</param>
        /// <param name="value4">The value4.</param>
        /// <param name="value5">The value5.</param>
        /// <param name="author">The author.</param>
        /// <param name="alias">The alias.</param>
        public static void UpdateArticle(int article, int column, string title, DateTime date, string thumbnail, string image, string text, string key1, string key2, string key3, string key4, string key5, string value1, string value2, string value3, string value4, string value5, string author, string alias, Boolean published,string summary,bool showTitle,bool titleLinkable,bool showAuthor,bool showDate,string readMoreText, string heading)
        {
            // The parameter-name list must stay in the same order as the value arguments that
            // follow it. The article id comes last, for @ID. author_alias is filled from the alias
            // argument.
            SqlInvoker.ExecuteNonQuery("UPDATE Articles set column_id=@column_id, title=@title, date=@date, thumbnail=@thumbnail, image=@image, text=@text, key1=@key1, key2=@key2, key3=@key3, key4=@key4, key5=@key5, value1=@value1, value2=@value2, value3=@value3, value4=@value4, value5=@value5, author=@author, author_alias=@author_alias, published=@published, summary=@summary, show_title=@show_title, title_linkable=@title_linkable, show_author=@show_Author, show_date=@show_date, readmore_text=@readmore_text, heading=@heading where ID=@ID", "@column_id, @title, @date, @thumbnail, @image, @text, @key1, @key2, @key3, @key4, @key5, @value1, @value2, @value3, @value4, @value5, @author, @author_alias, @published, @summary, @show_title, @title_linkable, @show_author, @show_date, @readmore_text, @heading, @ID", column, title, date, thumbnail, image, text, key1, key2, key3, key4, key5, value1, value2, value3, value4, value5, author, alias, published, summary, showTitle, titleLinkable, showAuthor, showDate, readMoreText, heading, article);
        }

        /// <summary>
        /// Updates the article read count.
        /// </summary>
        /// <param name="article">The article.</param>
        public static void UpdateArticleReadCount(int article)
        {
            // The increment is done inside the UPDATE rather than read and written back, so two
            // reads of the same article both count. A NULL read_count stays NULL after +1. An
            // unknown ID changes no rows.
            SqlInvoker.ExecuteNonQuery("Update Articles set read_count = read_count +1 where ID = " + article);
        }

        /// <summary>
        /// Gets the popular articles.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        public static DataTable GetPopularArticles(int count)
        {
            // count is placed into TOP as digits: 5 gives "SELECT TOP 5". A count of 0 returns no
            // rows, and a negative count makes the statement fail. The inner join drops articles
            // whose column_id has no Columns row. Equal read counts are ordered by title.
            string sql = "SELECT TOP " + count + " Articles.*, Columns.Description AS Header\n" +
                         "FROM Articles INNER JOIN\n" +
                         "Columns ON Articles.column_id = Columns.id\n" +
                         "WHERE Articles.published=1 ORDER BY Articles.read_count desc, Articles.title ASC";
            return SqlInvoker.ExecuteReader(sql);
        }

        /// <summary>
        /// Adds the article.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="title">The title.</param>
        /// <param name="date">The date.</param>
        /// <param name="thumbnail">The thumbnail.</param>
        /// <param name="image">The image.</param>
        /// <param name="text">The text.</param>
        /// <param name="key1">The key1.</param>
        /// <param name="key2">The key2.</param>
        /// <param name="key3">The key3.</param>
        /// <param name="key4">The key4.</param>
        /// <param name="key5">The key5.</param>
        /// <param name="value1">The value1.</param>
        /// <param name="value2">The value2.</param>
        /// <param name="value3">The value3.</param>
        /// <param name="value4">The value4.</param>
        /// <param name="value5">The value5.</param>
        /// <param name="author">The author.</param>
        /// <param name="alias">The alias.</param>
        public static void AddArticle(int column, string title, DateTime date, string thumbnail, string image, string text, string key1, string key2, string key3, string key4, string key5, string value1, string value2, string value3, string value4, string value5, string author, string alias, Boolean published,string summary,bool showTitle,bool titleLinkable,bool showAuthor,bool showDate,string readMoreText, string heading)
        {
            // The parameter-name list matches the column list one-to-one and the value arguments
            // in order. Adding a column means adding it in all three places at the same position.
            SqlInvoker.ExecuteNonQuery("INSERT INTO Articles (column_id, title, date, thumbnail, image, text, key1, key2, key3, key4, key5, value1, value2, value3, value4, value5, author, author_alias, published, summary, show_title, title_linkable, show_author, show_date, readmore_text, heading) VALUES (@column_id, @title, @date, @thumbnail, @image, @text, @key1, @key2, @key3, @key4, @key5, @value1, @value2, @value3, @value4, @value5, @author, @author_alias, @published, @summary, @show_title, @title_linkable, @show_author, @show_date, @readmore_text, @heading)", "@column_id, @title, @date, @thumbnail, @image, @text, @key1, @key2, @key3, @key4, @key5, @value1, @value2, @value3, @value4, @value5, @author, @author_alias, @published, @summary, @show_title, @title_linkable, @show_author, @show_date, @readmore_text, @heading", column, title, date, thumbnail, image, text, key1, key2, key3, key4, key5, value1, value2, value3, value4, value5, author, alias, published, summary, showTitle, titleLinkable, showAuthor, showDate, readMoreText, heading);
        }

        /// <summary>
        /// Deletes the article.
        /// </summary>
        /// <param name="article_id">The article_id.</param>
        public static void DeleteArticle(int article_id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM Articles WHERE ID = @ID", "@ID", article_id);
        }

        /// <summary>
        /// Searches the articles.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        public static DataTable SearchArticles(string query)
        {
            // The term is normalised before it is wrapped in wildcards. "  %news% " becomes "news"
            // and then "%news%". Only one '%' is removed from each end, so "%%a" becomes "%a" and
            // then "%%a%".
            query = query.Trim();
            if (query.StartsWith("%"))
            {
                query = query.Remove(0, 1);
            }
            if (query.EndsWith("%"))
            {
                query = query.Remove(query.Length - 1);
            }

            // The same @q is tested against both text and title. Columns.Description is added from
            // the joined Columns row, so articles without a matching column are not returned.
            string sql = "select Articles.*, Columns.Description from Articles inner join Columns on Columns.id = Articles.column_id where text like (@q) or title like (@q)";
            query = "%" + query + "%";
            return SqlInvoker.ExecuteReader(sql, false, "@q", query);
        }

        /// <summary>
        /// Gets the article title.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public static string GetArticleTitle(int id)
        {
            // When the lookup gives null, the method returns the empty string instead of failing.
            object rs = SqlInvoker.ExecuteScalar("SELECT [title] FROM [Articles] WHERE ID=@ID", "@ID", id);
            if (rs == null)
            {
                return string.Empty;
            }
            // The title is trimmed and already passed through HtmlEncode before it is returned.
            return rs.ToString().Trim().HtmlEncode();
        }
    }
}
