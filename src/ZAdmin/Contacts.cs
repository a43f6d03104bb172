/*
 * Reads and writes contact records, contact categories and the contact-form settings through
 * SqlInvoker; each method issues its own statements and no state is shared between calls. Insert
 * methods build their column list by stripping the @ from a comma-separated parameter-name string,
 * so each parameter name doubles as a column name. Save methods hand that same string to
 * SqlGenerator for the SET part, then append the id parameter for the WHERE clause. Deleting a
 * category also re-points the contacts and contact lists that used it, and saving form settings
 * replaces whatever rows were there.
 */
using System;
using System.Data;
using DataUtils;

namespace ZAdmin
{
    public class Contacts
    {
        public static DataTable GetContacts()
        {
            // Returns every contact with all columns, sorted by Name ascending.
            return SqlInvoker.ExecuteReader("SELECT * FROM [Contacts] ORDER BY Name ASC");
        }

        public static DataTable GetContactsExt(string whereClause, string orderBy)
        {
            // Both fragments are concatenated into the SQL text exactly as given, so the caller
            // must supply a non-empty, valid condition and sort expression.
            return SqlInvoker.ExecuteReader("SELECT * FROM [Contacts] WHERE " + whereClause + " ORDER BY " + orderBy);
        }

        public static void SaveContact(int ID, string name, string alias, int category, bool published, string image,
                                       string position, string email, string address, string city, string state,
                                       string postal, string country, string telephone, string fax, string website,
                                       string other, bool showForm, string sort1, string sort2, string sort3,
                                       DateTime date, bool showEmail, string skype, string twitter, string facebook,
                                       string linkedin)
        {
            // The order of these names must match the value array below, because values are paired
            // by position; for example, the seventeenth name @sform pairs with the seventeenth
            // value, showForm.
            string paramStr =
                "@name, @alias, @category, @published, @image, @position, @email, @address, @city, @state, @postal, @country, @telephone,@fax, @website, @other, @sform, @sort1, @sort2, @sort3, @date, @semail, @skype, @twitter, @facebook, @linkedin";

            // The SET part is generated before @ID is appended, so the id stays out of the
            // assignments and appears only in the WHERE clause.
            string preparedUpdate = SqlGenerator.GenerateUpdateCommandPart(paramStr);

            string sqlStatement = "UPDATE [Contacts] SET " +
                                  preparedUpdate +
                                  " WHERE ID=@ID";

            // Appending @ID last lines it up with ID, the last entry of the array, giving 27 names
            // for 27 values.
            paramStr = paramStr + ", @ID";

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[]
                                           {
                                               name, alias, category, published, image, position, email, address, city,
                                               state, postal,
                                               country, telephone, fax, website, other, showForm, sort1, sort2, sort3,
                                               date, showEmail, skype,
                                               twitter, facebook,
                                               linkedin, ID
                                           });
        }

        public static void AddContact(string name, string alias, int category, bool published, string image,
                                      string position, string email, string address, string city, string state,
                                      string postal, string country, string telephone, string fax, string website,
                                      string other, bool showForm, string sort1, string sort2, string sort3,
                                      DateTime date, bool showEmail, string skype, string twitter, string facebook,
                                      string linkedin)
        {
            string paramStr =
                "@name, @alias, @category, @published, @image, @position, @email, @address, @city, @state, @postal, @country, @telephone,@fax, @website, @other, @sform, @sort1, @sort2, @sort3, @date, @semail, @skype, @twitter, @facebook, @linkedin";

            // Stripping the @ turns the parameter list into the column list, so "@name, @alias"
            // becomes "name, alias"; the table's columns must therefore carry exactly these names,
            // including sform and semail for showForm and showEmail.
            string sqlStatement = "INSERT INTO [Contacts] (" +
                                  paramStr.Replace("@", "") +
                                  ") VALUES (" +
                                  paramStr +
                                  ")";

            // The values follow paramStr position by position; no ID is passed, so the insert does
            // not set that column.
            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[]
                                           {
                                               name, alias, category, published, image, position, email, address, city,
                                               state, postal,
                                               country, telephone, fax, website, other, showForm, sort1, sort2, sort3,
                                               date, showEmail, skype,
                                               twitter, facebook,
                                               linkedin
                                           });
        }

        public static void DeleteContact(int ID)
        {
            // Deletes only the contact whose ID matches; an unknown ID changes nothing.
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Contacts] WHERE ID=@ID", "@ID", ID);
        }

        public static DataTable GetCategories()
        {
            // Returns all categories sorted by Name ascending.
            return SqlInvoker.ExecuteReader("SELECT * FROM [Contacts_Categories] ORDER BY Name ASC");
        }

        public static void SaveCategory(int id, string name, string email, bool formatEmail, string city,
                                        string address, string state, string postal, string country, string phone,
                                        string fax, string website, bool formatWebsite)
        {
            // The phone argument feeds the parameter @telephone, which shows that position, not
            // argument name, links each value to its parameter.
            string paramStr =
                "@name, @email, @formatemail, @city, @address, @state, @postal, @country, @telephone, @fax, @website, @formatwebsite";

            // As in SaveContact, the SET part is built from the twelve names before @id is added,
            // so id is used only to select the row.
            string preparedUpdate = SqlGenerator.GenerateUpdateCommandPart(paramStr);

            string sqlStatement = "UPDATE [Contacts_Categories] SET " +
                                  preparedUpdate +
                                  " WHERE ID=@id";

            paramStr = paramStr + ", @id";

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[]
                                           {
                                               name, email, formatEmail, city, address, state, postal, country, phone,
                                               fax, website,
                                               formatWebsite, id
                                           });
        }

        public static void AddCategory(string name, string email, bool formatEmail, string city, string address,
                                       string state, string postal, string country, string phone, string fax,
                                       string website, bool formatWebsite)
        {
            string paramStr =
                "@name, @email, @formatemail, @city, @address, @state, @postal, @country, @telephone, @fax, @website, @formatwebsite";

            // This uses the same @-stripping as AddContact, producing the columns name, email,
            // formatemail and so on.
            string sqlStatement = "INSERT INTO [Contacts_Categories] (" +
                                  paramStr.Replace("@", "") +
                                  ") VALUES (" +
                                  paramStr +
                                  ")";

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[]
                                           {
                                               name, email, formatEmail, city, address, state, postal, country, phone,
                                               fax, website,
                                               formatWebsite
                                           });
        }

        public static void DeleteCategory(int id)
        {
            // The category row goes first; the two updates below then give category -1 to every
            // contact and every contact list that still holds this id, so no row keeps pointing at
            // the removed category.
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Contacts_Categories] WHERE id=@id", "@id", id);

            SqlInvoker.ExecuteNonQuery("UPDATE [Contacts] SET category = -1 WHERE category=@category",
                                       "@category", id);

            SqlInvoker.ExecuteNonQuery("UPDATE [Contacts_Lists] SET category = -1 WHERE category=@category",
                                       "@category", id);
        }

        public static DataRow GetCategoryByID(int category)
        {
            // Returns the first matching row, or null when no category has this id, so callers
            // must check for null.
            DataTable ds = SqlInvoker.ExecuteReader("SELECT * FROM [Contacts_Categories] WHERE id=@id", true, "@id", category);

            if (ds.Rows.Count == 0)
            {
                return null;
            }

            return ds.Rows[0];
        }

        public static DataRow GetContactFormData()
        {
            // SaveContactFormData clears the table before each insert, so the first row holds the
            // saved settings; null means no settings have been stored yet.
            DataTable ds = SqlInvoker.ExecuteReader("SELECT * FROM [Contacts_CF]", true, "", new object[0]);

            if (ds.Rows.Count == 0)
            {
                return null;
            }

            return ds.Rows[0];
        }

        public static void SaveContactFormData(string name, string email, string subject, string message, string button,
                                               string bannedEmails, string bannedSubjects, string bannedMessages,
                                               bool emailCheck)
        {
            // Without the @, these names are the columns, for example banemails, bansubjects and
            // banmessages for the three banned lists.
            string paramStr =
                "@name, @email, @subject, @message, @button, @banemails, @bansubjects, @banmessages, @emailcheck";

            string sqlStatement = "INSERT INTO [Contacts_CF] (" +
                                  paramStr.Replace("@", "") +
                                  ") VALUES (" +
                                  paramStr +
                                  ")";

            // The delete must run before the insert so that only the new row remains; reversing
            // the two would erase the row just written.
            SqlInvoker.ExecuteNonQuery("DELETE FROM [Contacts_CF]");

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[]
                                           {
                                               name, email, subject, message, button, bannedEmails, bannedSubjects,
                                               bannedMessages,
                                               emailCheck
                                           });
        }
    }
}
