/*
 * Keeps custom item templates in the Custom_Items table and mirrors each one as a generated
 * user-control file pair under ~/widgets/CustomItems/. A new record gets a random 32-digit hex key
 * in its guid column, and that key names the files CI_<key>.ascx and CI_<key>.ascx.cs, which are
 * produced by filling the CI.txt and CI_code.txt templates with string.Format. Saving reads the
 * key back from the table, then deletes and rewrites both files. Deleting reads the key before the
 * row goes. A preview writes to fixed CI_preview files and leaves the table alone.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using DataUtils;

namespace ZAdmin
{
    public class CustomItems
    {
        public static DataTable GetCustomItems()
        {
            // Returns the newest items first, by descending id.
            return SqlInvoker.ExecuteReader("SELECT * FROM [Custom_Items] ORDER BY id DESC");
        }

        public static DataTable GetCustomItemsByName(string name)
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Custom_Items] WHERE name=@name", true, "@name", name);
        }

        private static void CreateControl(string name, int caching, string header, string footer, string item,
                                          string altItem, string separator, string usingClause, string code,
                                          string guid)
        {
            // Both templates are read from z_template on every call, while the output goes to the
            // parent widgets folder.
            string template = HttpContext.Current.Server.MapPath("~/widgets/CustomItems/z_template/");
            string modulesPath = HttpContext.Current.Server.MapPath("~/widgets/CustomItems/");

            string custItems = File.ReadAllText(template + "CI.txt");
            string custItemsCode = File.ReadAllText(template + "CI_code.txt");


            string cache = string.Empty;

            // A positive caching value becomes an OutputCache directive; for example, caching 60
            // gives Duration="60". Zero or less leaves cache empty, so no directive is emitted.
            if (caching > 0)
            {
                cache = "<%@ OutputCache VaryByParam=\"None\" Duration=\"" + caching.ToString() + "\" %>";
            }

            // Placeholders {0} to {6} receive, in order, the key, header, footer, item, altItem,
            // separator and cache. Literal braces in CI.txt must be doubled, but braces inside the
            // supplied texts pass through untouched because they are arguments, not format text.
            string modCompiledAscx = string.Format(custItems, guid, header, footer, item, altItem, separator, cache);

            // The code template takes {0} as the key, {1} as usingClause and {2} as code.
            string modAscxCode = string.Format(custItemsCode, guid, usingClause, code);

            // File.WriteAllText replaces any existing file of the same name.
            File.WriteAllText(modulesPath + "CI_" + guid + ".ascx", modCompiledAscx);
            File.WriteAllText(modulesPath + "CI_" + guid + ".ascx.cs", modAscxCode);
        }

        private static void DeleteControl(string guid)
        {
            string modulesPath = HttpContext.Current.Server.MapPath("~/widgets/CustomItems/");

            // Any exception is swallowed; if the first delete throws, the second file is never
            // attempted.
            try
            {
                File.Delete(modulesPath + "CI_" + guid + ".ascx");
                File.Delete(modulesPath + "CI_" + guid + ".ascx.cs");
            }
            catch
            {
            }
        }

        public static void SavePreviewControl(string header, string footer, string item, string altItem,
                                              string separator, string usingClause, string code)
        {
            string template = HttpContext.Current.Server.MapPath("~/widgets/CustomItems/z_template/");
            string modulesPath = HttpContext.Current.Server.MapPath("~/widgets/CustomItems/");

            string custItems = File.ReadAllText(template + "CI.txt");
            string custItemsCode = File.ReadAllText(template + "CI_code.txt");

            string cache = string.Empty;

            // The fixed key "preview" stands in for a record key and no cache directive is added,
            // so every call overwrites the one shared preview pair.
            string modCompiledAscx = string.Format(custItems, "preview", header, footer, item, altItem, separator, cache);

            string modAscxCode = string.Format(custItemsCode, "preview", usingClause, code);

            try
            {
                File.Delete(modulesPath + "CI_preview.ascx");
                File.Delete(modulesPath + "CI_preview.ascx.cs");
            }
            catch
            {
            }

            File.WriteAllText(modulesPath + "CI_preview.ascx", modCompiledAscx);
            File.WriteAllText(modulesPath + "CI_preview.ascx.cs", modAscxCode);
        }

        private static string GetItemsGuid(int id)
        {
            // Trim strips surrounding whitespace from the stored key so the file names built from
            // it match those written by CreateControl.
            return SqlInvoker.ExecuteScalar("SELECT guid FROM [Custom_Items] WHERE id=@id", "@id", id).ToString().
                Trim();
        }

        public static void AddCustomItems(string name, int caching, string header, string footer, string item,
                                          string altItem, string separator, string usingClause, string code)
        {
            // Removing the four dashes from the 36-character Guid text leaves 32 lowercase hex
            // digits, which are stored in the row and used in both file names.
            string guid = Guid.NewGuid().ToString().Replace("-", "").ToLower();

            string paramStr = "@name, @caching, @header, @footer, @item, @altitem, @separator, @using, @code, @guid";

            string sqlStatement = "INSERT INTO [Custom_Items] (" +
                                  paramStr.Replace("@", "") +
                                  ") VALUES (" +
                                  paramStr +
                                  ")";

            // The row is written before the files are generated, so it is already stored if file
            // generation throws.
            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[]
                                           {name, caching, header, footer, item, altItem, separator, usingClause, code, guid});

            CreateControl(name, caching, header, footer, item, altItem, separator, usingClause, code, guid);
        }

        public static void SaveCustomItems(int id, string name, int caching, string header, string footer, string item,
                                           string altItem, string separator, string usingClause, string code)
        {
            string paramStr = "@name, @caching, @header, @footer, @item, @altitem, @separator, @using, @code";

            // The SET part is built before @id is appended, so id only selects the row.
            string preparedUpdate = SqlGenerator.GenerateUpdateCommandPart(paramStr);

            paramStr = paramStr + ", @id";

            string sqlStatement = "UPDATE [Custom_Items] SET " +
                                  preparedUpdate +
                                  " WHERE id=@id";

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr,
                                       new object[]
                                           {name, caching, header, footer, item, altItem, separator, usingClause, code, id});

            // The key is not a parameter of this method, and the update leaves the guid column
            // untouched, so reading it back yields the key the files were created under.
            string guid = GetItemsGuid(id);

            // The old files are removed first, then regenerated under the same key with the new
            // content.
            DeleteControl(guid);
            CreateControl(name, caching, header, footer, item, altItem, separator, usingClause, code, guid);
        }

        public static void DeleteCustomItems(int id)
        {
            // The key must be read before the row is deleted, because afterwards the lookup would
            // find nothing.
            string guid = GetItemsGuid(id);

            SqlInvoker.ExecuteNonQuery("DELETE FROM [Custom_Items] WHERE id=@id", "@id", id);

            DeleteControl(guid);
        }
    }
}
