/*
 * Stores web links in Web_Links along with a click counter, ccount. It lists them in manual or
 * popularity order, adds, updates and deletes them by id, and counts or sets clicks. Adding starts
 * the counter at zero, editing leaves it alone, and only the two click methods change it.
 */
using DataUtils;
using System.Data;

namespace ZAdmin
{
    public class WebLinks
    {
        public static DataTable GetWebLinks(bool orderByClickCount)
        {
            // Only these two fixed fragments reach the SQL: click count from high to low, or the
            // manual order_id from low to high.
            string orderClause = orderByClickCount ? "ccount DESC" : "order_id ASC";

            string sqlStatement = "SELECT * FROM [Web_Links] ORDER BY " +
                                  orderClause;

            return SqlInvoker.ExecuteReader(sqlStatement);
        }

        public static void AddWebLink(string title, string url, bool active, int orderID, string description,
                                      string thumbnail)
        {
            // No argument feeds @ccount; the value array supplies 0 in its place, so a new link
            // starts with no clicks.
            string paramStr = "@title, @url, @active, @order_ID, @ccount, @description, @thumbnail";

            string sqlStatement = "INSERT INTO [Web_Links] (" +
                                  paramStr.Replace("@", "") +
                                  ") VALUES (" +
                                  paramStr +
                                  ")";

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[] {title, url, active, orderID, 0, description, thumbnail});
        }

        public static void UpdateWebLink(int id, string title, string url, bool active, int orderID, string description,
                                         string thumbnail)
        {
            // ccount is left out here, so editing a link keeps its click count.
            string paramStr = "@title, @url, @active, @order_ID, @description, @thumbnail";

            string preparedUpdate = SqlGenerator.GenerateUpdateCommandPart(paramStr);

            paramStr = paramStr + ", @id";

            string sqlStatement = "UPDATE [Web_Links] SET " +
                                  preparedUpdate +
                                  " WHERE ID=@ID";

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[] {title, url, active, orderID, description, thumbnail, id});
        }

        public static void DeleteWebLink(int id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Web_Links] WHERE id=@id", "@id", id);
        }

        public static void ClickWebLink(int id)
        {
            // The database adds one within this single statement; the old count is never read into
            // code.
            SqlInvoker.ExecuteNonQuery("UPDATE [Web_Links] SET ccount = ccount + 1 WHERE id=@id", "@id", id);
        }

        public static void SetWebLinkClickCount(int id, int clickCount)
        {
            // Overwrites the count outright with the given value, for example 0 to reset it.
            SqlInvoker.ExecuteNonQuery("UPDATE [Web_Links] SET ccount = @ccount WHERE id=@id", "@ccount, @id",
                                       clickCount, id);
        }
    }
}
