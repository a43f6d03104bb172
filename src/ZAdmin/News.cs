namespace ZAdmin
{
    using System;
    using System.Data;
    using DataUtils;

    /// <summary>
    /// Data access for the News table, with the newest items first in both list queries.
    /// </summary>
    public class News
    {
        /// <summary>
        /// Gets the latest news.
        /// </summary>
        /// <param name="itemCount">The item count.</param>
        /// <returns></returns>
        public static DataTable GetLatestNews(int itemCount)
        {
            // itemCount is placed into TOP as digits: 3 gives "select top 3". A count of 0 returns
            // no rows.
            return SqlInvoker.ExecuteReader("select top " + itemCount + " * from News order by [date] desc");
        }

        /// <summary>
        /// Gets all news.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetAllNews()
        {
            return SqlInvoker.ExecuteReader("select * from News order by [date] desc");
        }

        /// <summary>
        /// Gets the news by ID.
        /// </summary>
        /// <param name="ID">The ID.</param>
        /// <returns></returns>
        public static DataTable GetNewsByID(int ID)
        {
            return SqlInvoker.ExecuteReader("select * from News where ID = @ID", true, "@ID",ID);
        }

        /// <summary>
        /// Updates the news.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="title">The title.</param>
        /// <param name="date">The date.</param>
        /// <param name="text">The text.</param>
        public static void UpdateNews(int id, string title, DateTime date, string text)
        {
            // The value order title, date, text, id must match the parameter-name list.
            SqlInvoker.ExecuteNonQuery("UPDATE News SET title=@title, date=@date, text=@text WHERE id=@id", "@title, @date, @text, @id", title, date, text, id);
        }

        /// <summary>
        /// Adds the news.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="dateTime">The date time.</param>
        /// <param name="text">The text.</param>
        public static void AddNews(string title, DateTime dateTime, string text)
        {
            SqlInvoker.ExecuteNonQuery("INSERT INTO News (title, date, text) values (@title, @date, @text)", "@title, @date, @text", title, dateTime, text);
        }

        /// <summary>
        /// Deletes the news.
        /// </summary>
        /// <param name="id">The id.</param>
        public static void DeleteNews(int id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM News WHERE ID=" + id);
        }
    }
}
