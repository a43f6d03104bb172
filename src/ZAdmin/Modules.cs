/*
 * Manages the Modules registry table and turns a registered module name into a live control for a
 * page. GetCompiledControl keeps the whole table in the application-wide "AppModules" slot and
 * reuses it across requests. Add, Update and Delete each remove that slot after writing, so the
 * next lookup reloads fresh rows. Each module row names an .ascx file under ~/Widgets/custom/ and
 * carries packed property settings, which are applied to the loaded control by name.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using DataUtils;

namespace ZAdmin
{
    public class Modules
    {
        public static DataTable GetModules()
        {
            // Returns all modules sorted by name, the table that GetCompiledControl caches.
            return SqlInvoker.ExecuteReader("SELECT * FROM [Modules] ORDER BY [name] ASC");
        }

        public static void UpdateModule(int id, string name, string description, string filename, string properties)
        {
            string sqlStatement =
                "UPDATE Modules SET name=@name, description=@description, filename=@filename, properties=@properties WHERE id=@id";

            string paramStr = "@name, @description, @filename, @properties, @id";

            SqlInvoker.ExecuteNonQuery(sqlStatement, paramStr, new object[] {name, description, filename, properties, id});
            HttpContext.Current.Application.Remove("AppModules");
        }

        public static void AddModule(string name, string description, string filename, string properties)
        {
            SqlInvoker.ExecuteNonQuery(
                "INSERT INTO Modules (name, description, filename, properties) VALUES (@name, @description, @filename, @properties)",
                "@name, @description, @filename, @properties", new object[] {name, description, filename, properties});
            HttpContext.Current.Application.Remove("AppModules");
        }

        public static Control GetCompiledControl(string customControlName, Page pageRef)
        {
            // The table is loaded on first use, or again after any write has removed it.
            if (HttpContext.Current.Application["AppModules"] == null)
            {
                HttpContext.Current.Application["AppModules"] = GetModules();
            }

            DataTable modules = HttpContext.Current.Application["AppModules"] as DataTable;

            string customControlFilename = string.Empty;
            string customControlProperties = string.Empty;

            foreach (DataRow row in modules.Rows)
            {
                // Only the stored name is trimmed, at its end. The comparison with
                // customControlName is exact and case-sensitive, and the first matching row wins.
                string name = row["name"].ToString().TrimEnd();

                if (name == customControlName)
                {
                    customControlFilename = row["filename"].ToString().Trim();
                    customControlProperties = row["properties"].ToString().TrimEnd();
                    break;
                }
            }

            // If no row matched, both strings are still empty and the load path becomes
            // ~/Widgets/custom/.ascx.
            Control control = null;

            try
            {
                control = pageRef.LoadControl("~/Widgets/custom/" + customControlFilename + ".ascx");

                ReflectionEase.Agent controlAgent = new ReflectionEase.Agent(control);

                if (customControlProperties.Length > 0)
                {
                    // Properties are packed as records separated by the character with code 2, and
                    // each record holds a name and a value separated by code 1. For example,
                    // Title<1>Hi<2>Rows<1>5 sets Title to "Hi" and Rows to "5", and empty records
                    // are dropped.
                    string[] propertyLines = customControlProperties.Split(Convert.ToChar(2).ToString().ToCharArray(),
                                                                           StringSplitOptions.RemoveEmptyEntries);

                    foreach (string line in propertyLines)
                    {
                        string[] parts = line.Split(Convert.ToChar(1));

                        // A record with no code-1 separator is skipped, and anything after a
                        // second separator is ignored.
                        if (parts.Length > 1)
                        {
                            string propName = parts[0];
                            string propValue = parts[1];

                            controlAgent.SetObjectProperty(propName, propValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from loading the control or setting its properties replaces the
                // control with a red, dashed-border box showing the exception message, so the
                // caller still receives a control to add.
                control =
                    new LiteralControl(
                        "<span style='display:inline-block; font-weight:bold; color:red; border:1px maroon dashed; padding:5px;'>Module Load Error: " +
                        ex.Message + "</span>");
            }

            return control;
        }

        public static void DeleteModule(int id)
        {
            SqlInvoker.ExecuteNonQuery("DELETE FROM Modules WHERE id=@id", "@id", id);
            HttpContext.Current.Application.Remove("AppModules");
        }

        public static string[] GetASCXFiles()
        {
            string dir = HttpContext.Current.Server.MapPath("~/Widgets/custom/");

            // Only .ascx files directly in the folder are listed, in the order Directory.GetFiles
            // returns them.
            string[] files = Directory.GetFiles(dir, "*.ascx");

            string[] modules = new string[files.Length];

            int i = 0;

            foreach (string file in files)
            {
                // Removing the extension turns ...\custom\News.ascx into News, which matches how
                // GetCompiledControl appends .ascx to the filename column.
                modules[i] = Path.GetFileNameWithoutExtension(file);

                i++;
            }

            return modules;
        }
    }
}
