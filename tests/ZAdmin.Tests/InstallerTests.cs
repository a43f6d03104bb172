/*
 * Checks the installer against a real SQL Server reached through the ZADMIN_TEST_SQL environment
 * variable. The first test installs into a new uniquely named catalog, then checks the admin role
 * and user, the configuration values, the default theme, the seed row counts per table and the
 * changes made to web.config. The second points the installer at a port where nothing listens and
 * checks that web.config is left byte for byte as it was. The third runs outside the hosted
 * application, since it needs neither HttpContext nor a database.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.Configuration;
using DataUtils;
using Xunit;

namespace ZAdmin.Tests
{
    public class InstallerTests
    {
        /// <summary>
        /// Counts the rows of a table. Only table names written in this file are passed in, wrapped
        /// in brackets.
        /// </summary>
        private static int Count(string table)
        {
            return (int)SqlInvoker.ExecuteScalar("SELECT COUNT(*) FROM [" + table + "]", "");
        }

        [Fact]
        public void InstallZadmin_creates_the_database_with_its_default_data()
        {
            if (Site.Outside(this)) return;
            // A new catalog named "i" plus a GUID, so repeated runs never install into an existing
            // database.
            string connection = Environment.GetEnvironmentVariable("ZADMIN_TEST_SQL") + ";Initial Catalog=i" + Guid.NewGuid().ToString("N");
            // The test expects the connection string to be accepted before InstallZadmin has
            // created the catalog it names.
            Assert.True(Installer.CheckConnectionString(connection));

            Installer.InstallZadmin(connection, "admin", "secret", "Ada", "Lovelace");

            DataRow role = SqlInvoker.ExecuteReader("SELECT * FROM [User_Roles]", true, "").Rows[0];
            // Reads back the user created from the "admin" argument, passing the parameter name
            // and value after the SQL.
            DataRow user = SqlInvoker.ExecuteReader("SELECT * FROM [Users] WHERE username=@username", true, "@username", "admin").Rows[0];
            Assert.Equal("Administrator", role["name"]);
            Assert.Equal(role["ID"], user["role"]);
            Assert.Equal("Lovelace", user["last"]);
            Assert.Equal("Plain Clean", SqlInvoker.ExecuteScalar("SELECT value FROM [Configuration] WHERE name=@name", "@name", "app_theme"));
            Assert.Equal("Z-Admin", SqlInvoker.ExecuteScalar("SELECT value FROM [Configuration] WHERE name=@name", "@name", "site_name"));
            Assert.Contains("font-family", (string)SqlInvoker.ExecuteScalar("SELECT css FROM [Themes] WHERE name=@name", "@name", "Plain Clean"));
            // Expected seed rows per table, matched by position: 2 columns, 2 pages, 2 theme
            // parts, 1 contact category, 1 contacts list, 1 contact, 1 gallery, 2 news, 2 articles
            // and 1 articles list.
            Assert.Equal(new[] { 2, 2, 2, 1, 1, 1, 1, 2, 2, 1 }, new[] { "Columns", "Pages", "Theme_Parts", "Contacts_Categories", "Contacts_Lists", "Contacts", "Galleries", "News", "Articles", "Articles_List" }.Select(Count));
            int category = (int)Contacts.GetCategories().Rows[0]["id"];
            // The seeded contact must point at the seeded category, so the install links rows by
            // the generated id.
            Assert.Equal(category, Contacts.GetContacts().Rows[0]["category"]);
            Assert.Single(Articles.GetArticles(true).Rows);

            var settings = WebConfigurationManager.OpenWebConfiguration("~").AppSettings.Settings;
            Assert.Equal("false", settings["RequireInstall"].Value);
            // The install is expected to replace the placeholder pass phrase with some other
            // value.
            Assert.NotEqual("change-on-install", settings["EncryptionPassPhrase"].Value);
        }

        [Fact]
        public void InstallZadmin_that_cannot_create_the_database_leaves_the_configuration_as_it_was()
        {
            if (Site.Outside(this)) return;
            // Saves the exact text of web.config so it can be compared after the failed install.
            string webConfig = HttpContext.Current.Server.MapPath("~/web.config"), before = File.ReadAllText(webConfig);
            // Port 1 with a five-second timeout makes the connection fail quickly with a
            // SqlException.
            Assert.ThrowsAny<SqlException>(() => Installer.InstallZadmin("Data Source=localhost,1;User ID=sa;Password=test;Connect Timeout=5", "admin", "secret", "Ada", "Lovelace"));
            Assert.Equal(before, File.ReadAllText(webConfig));
        }

        [Fact]
        public void CheckConnectionString_is_false_where_no_server_listens()
        {
            // Needs no host or database: with nothing listening on port 1, the check must return
            // false rather than throw.
            Assert.False(Installer.CheckConnectionString("Data Source=localhost,1;User ID=sa;Password=test;Connect Timeout=5"));
        }
    }
}
