/*
 * Stores named display settings for contact lists in the Contacts_Lists table: it lists them all,
 * adds one, updates or deletes one by id, and fetches one by name. Inserts take their column names
 * from the parameter string, and updates generate the SET part from that same string before @id is
 * appended.
 */
using System.Data;
using DataUtils;

namespace ZAdmin
{
    public class Contacts_Lists
    {
        public static DataTable GetLists()
        {
            // Returns all lists ordered by name ascending.
            return SqlInvoker.ExecuteReader("SELECT * FROM [Contacts_Lists] ORDER BY name ASC");
        }

        public static void AddContactsList(string name, int category, int sort, bool nameClick, bool paging, int cpp,
                                           int columns, bool details, string detailstext, string visibles,
                                           bool pagingResults, int sort2, int sort3)
        {
            // Once the @ is stripped these become the insert columns; for example, @detail and
            // @detailtext map to the columns detail and detailtext, which are filled from details
            // and detailstext.
            string paramStr =
                "@name, @category, @sort, @nameclick, @paging, @cpp, @columns, @detail, @detailtext, @visibles, @pagingresults, @sort2, @sort3";

            string sqlStatement = "INSERT INTO [Contacts_Lists] (" +
                                  paramStr.Replace("@", "") +
                                  ") VALUES (" +
                                  paramStr +
                                  ")";

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[]
                                           {
                                               name, category, sort, nameClick, paging, cpp, columns, details,
                                               detailstext,
                                               visibles, pagingResults, sort2, sort3
                                           });
        }

        public static void SaveContactsList(int id, string name, int category, int sort, bool nameClick, bool paging,
                                            int cpp,
                                            int columns, bool details, string detailstext, string visibles,
                                            bool pagingResults, int sort2, int sort3)
        {
            string paramStr =
                "@name, @category, @sort, @nameclick, @paging, @cpp, @columns, @detail, @detailtext, @visibles, @pagingresults, @sort2, @sort3";

            // The SET part is generated before @id is appended on the next line, so id appears
            // only in the WHERE clause.
            string preparedUpdate = SqlGenerator.GenerateUpdateCommandPart(paramStr);

            paramStr = paramStr + ", @id";

            string sqlStatement = "UPDATE [Contacts_Lists] SET " +
                                  preparedUpdate +
                                  " WHERE id=@id";

            // The thirteen values follow the thirteen names in order, and id comes last to match
            // the appended @id.
            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[]
                                           {
                                               name, category, sort, nameClick, paging, cpp, columns, details,
                                               detailstext,
                                               visibles, pagingResults, sort2, sort3, id
                                           });
        }

        public static void DeleteContactsList(int id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Contacts_Lists] WHERE id=@id", "@id", id);
        }

        public static DataRow GetListByName(string listName)
        {
            // Returns the first row when several lists share this name, and null when none
            // matches.
            DataTable ds = SqlInvoker.ExecuteReader("SELECT * FROM [Contacts_Lists] WHERE name=@name", true, "name",
                                                    listName);
            if (ds.Rows.Count == 0)
            {
                return null;
            }

            return ds.Rows[0];
        }
    }
}
