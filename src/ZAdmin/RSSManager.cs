/*
 * Stores RSS feed definitions, each with a name, a URL and an item limit, in Rss_Manager; it lists
 * them, looks one up by name, adds one, and updates or deletes one by id.
 */
using DataUtils;
using System.Data;

namespace ZAdmin
{
    public class RSSManager
    {
        public static DataTable GetAllRssFeeds()
        {
            // Returns the newest feeds first, by descending ID.
            return SqlInvoker.ExecuteReader("SELECT * FROM [Rss_Manager] ORDER BY ID DESC");
        }

        public static DataTable GetRssFeedInfo(string name)
        {
            return SqlInvoker.ExecuteReader("SELECT * from [Rss_Manager] WHERE name=@name", true, "@name", name);
        }

        public static void AddRssFeed(string name, string url, int maxItems)
        {
            string paramStr = "@name, @url, @maxitems";

            // Stripping the @ gives the columns name, url and maxitems.
            string sqlStatement = "INSERT INTO [Rss_Manager] (" +
                                  paramStr.Replace("@", "") +
                                  ") VALUES (" +
                                  paramStr +
                                  ")";

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr, new object[] {name, url, maxItems});
        }

        public static void UpdateRssFeed(int id, string name, string url, int maxItems)
        {
            string paramStr = "@name, @url, @maxitems";

            // The SET part is built from the three names before @id is appended, so id serves only
            // as the filter.
            string preparedUpdate = SqlGenerator.GenerateUpdateCommandPart(paramStr);

            paramStr = paramStr + ", @id";

            string sqlStatement = "UPDATE [Rss_Manager] SET " +
                                  preparedUpdate +
                                  " WHERE id=@id";

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr, new object[] {name, url, maxItems, id});
        }

        public static void DeleteRssFeed(int id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Rss_Manager] WHERE id=@id", "@id", id);
        }
    }
}
