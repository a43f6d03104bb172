/*
 * Keeps named dynamic-text code blocks in the Dynamic_Text table and mirrors each one as a
 * generated user-control pair under ~/widgets/DynamicText/. A new record gets a 32-digit hex key
 * stored in its guid column, and that key names DT_<key>.ascx and DT_<key>.ascx.cs, which are
 * filled from the DT.txt and DT_code.txt templates. Saving reads the key back, then deletes and
 * recreates the files; deleting reads the key before removing the row. A preview writes to fixed
 * DT_preview files without touching the table.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using DataUtils;

namespace ZAdmin
{
    public class DynamicText
    {
        public static DataTable GetDynamicText()
        {
            // Returns the newest entries first, by descending id.
            return SqlInvoker.ExecuteReader("SELECT * FROM [Dynamic_Text] ORDER BY id DESC");
        }

        public static DataTable GetDynamicTextByName(string name)
        {
            return SqlInvoker.ExecuteReader("SELECT * FROM [Dynamic_Text] WHERE name=@name", true, "@name", name);
        }

        private static string GetItemsGuid(int id)
        {
            // Trim removes surrounding whitespace from the stored key so the built file names
            // match the ones CreateControl wrote.
            return SqlInvoker.ExecuteScalar("SELECT guid FROM [Dynamic_Text] WHERE id=@id",
                                            "@id", id).ToString().Trim();
        }

        private static void CreateControl(string name, int caching, string code, string guid)
        {
            string template = HttpContext.Current.Server.MapPath("~/widgets/DynamicText/z_template/");
            string modulesPath = HttpContext.Current.Server.MapPath("~/widgets/DynamicText/");

            string custItems = File.ReadAllText(template + "DT.txt");
            string custItemsCode = File.ReadAllText(template + "DT_code.txt");


            string cache = string.Empty;

            // A positive caching value adds an OutputCache directive; for example, 120 gives
            // Duration="120". Zero or less emits none.
            if (caching > 0)
            {
                cache = "<%@ OutputCache VaryByParam=\"None\" Duration=\"" + caching.ToString() + "\" %>";
            }

            // DT.txt takes {0} as the key and {1} as the cache directive; DT_code.txt takes {0} as
            // the key and {1} as the code. Literal braces in the templates must be doubled for
            // string.Format.
            string modCompiledAscx = string.Format(custItems, guid, cache);

            string modAscxCode = string.Format(custItemsCode, guid, code);

            File.WriteAllText(modulesPath + "DT_" + guid + ".ascx", modCompiledAscx);
            File.WriteAllText(modulesPath + "DT_" + guid + ".ascx.cs", modAscxCode);
        }

        private static void DeleteControl(string guid)
        {
            string modulesPath = HttpContext.Current.Server.MapPath("~/widgets/DynamicText/");

            // Exceptions are swallowed; if the first delete throws, the second file is not
            // attempted.
            try
            {
                File.Delete(modulesPath + "DT_" + guid + ".ascx");
                File.Delete(modulesPath + "DT_" + guid + ".ascx.cs");
            }
            catch
            {
            }
        }

        public static void SaveDynamicText(int id, string name, int cache, string code)
        {
            // The column is caching even though the argument is named cache. This list puts @code
            // last while AddDynamicText puts it second, and each value array follows its own list.
            string paramStr = "@name, @caching, @code";

            string preparedUpdate = SqlGenerator.GenerateUpdateCommandPart(paramStr);

            // @id is appended after the SET part is generated, so it appears only in WHERE.
            paramStr = paramStr + ", @id";

            string sqlStatement = "UPDATE [Dynamic_Text] SET " +
                                  preparedUpdate +
                                  " WHERE id=@id";

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr, new object[] {name, cache, code, id});

            // The update does not change the guid column, so this reads the key the existing files
            // carry.
            string guid = GetItemsGuid(id);

            // The stale files are removed before regeneration under the same key.
            DeleteControl(guid);
            CreateControl(name, cache, code, guid);
        }

        public static void AddDynamicText(string name, int caching, string code)
        {
            // Stripping the four dashes from the Guid text leaves 32 lowercase hex digits for the
            // row and the file names.
            string guid = Guid.NewGuid().ToString().Replace("-", "").ToLower();

            string paramStr = "@name, @code, @caching, @guid";

            string sqlStatement = "INSERT INTO [Dynamic_Text] (" +
                                  paramStr.Replace("@", "") +
                                  ") VALUES (" +
                                  paramStr +
                                  ")";

            // The row is stored first, then the files are generated from the same arguments.
            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr, new object[] {name, code, caching, guid});

            CreateControl(name, caching, code, guid);
        }

        public static void DeleteDynamicText(int id)
        {
            // The key must be fetched while the row still exists.
            string guid = GetItemsGuid(id);

            SqlInvoker.ExecuteNonQuery("DELETE FROM [Dynamic_Text] WHERE id=@id", "@id", id);

            DeleteControl(guid);
        }

        public static void SavePreviewControl(string code)
        {
            string template = HttpContext.Current.Server.MapPath("~/widgets/DynamicText/z_template/");
            string modulesPath = HttpContext.Current.Server.MapPath("~/widgets/DynamicText/");

            string custItems = File.ReadAllText(template + "DT.txt");
            string custItemsCode = File.ReadAllText(template + "DT_code.txt");

            string cache = string.Empty;

            // The fixed key "preview" and an empty cache make every call overwrite the one shared
            // preview pair.
            string modCompiledAscx = string.Format(custItems, "preview", cache);

            string modAscxCode = string.Format(custItemsCode, "preview", code);

            try
            {
                File.Delete(modulesPath + "DT_preview.ascx");
                File.Delete(modulesPath + "DT_preview.ascx.cs");
            }
            catch
            {
            }

            File.WriteAllText(modulesPath + "DT_preview.ascx", modCompiledAscx);
            File.WriteAllText(modulesPath + "DT_preview.ascx.cs", modAscxCode);
        }
    }
}
