/*
 * Sets up a new database and starter site from nothing, and reports whether that setup is still
 * pending. ExecuteNonQueryBatch splits a SQL script on GO lines and runs each piece in order on
 * one connection; CheckConnectionString uses it as a probe and maps any failure to false.
 * NeedInstall reads the RequireInstall app setting. InstallZadmin writes the connection string
 * file, edits web.config app settings in memory, runs Database.sql, then seeds a role, an admin
 * user, configuration keys, a theme and the tab-separated files under App_Data/dummy_data through
 * other classes. It saves web.config only as its last step, and it resolves every path with
 * HttpContext.Current, so it must run inside a web request.
 */
using System;
using System.Linq;
using System.Web;
using MethodExtensions;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.Configuration;

namespace ZAdmin
{
    /// <summary>
    /// This involves functions to create a database from scratch.
    /// </summary>
    public class Installer
    {
        /// <summary>
        /// Executes a batch of non-query SQL statements against a SQL Server database. The difference between this function and SqlInvoker's ExecuteNonQueryBatch is that this is independent and seperate from SqlInvoker class. It was created for the purpose of creating and installing an empty database and not for Z-Aamdin Application's normal operations.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="sqlStatements"></param>
        protected static void ExecuteNonQueryBatch(string connectionString, string sqlStatements)
        {
            // Both arguments are checked before any connection is opened, so a null input fails
            // fast with ArgumentNullException rather than a SQL error.
            if (sqlStatements == null)
            {
                throw new ArgumentNullException("sqlStatements");
            }
            if (connectionString == null)
            {
                throw new ArgumentNullException("connectionString");
            }
            using (System.Data.SqlClient.SqlConnection connection = new System.Data.SqlClient.SqlConnection(connectionString))
            {
                connection.Open();
                // Multiline lets ^ match at the start of every line, and IgnoreCase matches GO and
                // go. A line matches when it starts with optional whitespace, then go, then a word
                // boundary; .* removes the rest of that line. So "go;" splits the script, but
                // "goto" does not.
                System.Text.RegularExpressions.Regex commandSplitter = new System.Text.RegularExpressions.Regex(@"^(\s|\t)*go\b.*", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline);
                //split each batch
                foreach (string sqlCommandBatch in commandSplitter.Split(sqlStatements))
                {
                    // For the probe script in CheckConnectionString, the split gives three pieces:
                    // the IF EXISTS ... DROP part, the CREATE TABLE part and the final DROP TABLE.
                    // Trimming removes the newlines and spaces left around each GO line.
                    string commandBatch = sqlCommandBatch.Trim();
                    // Empty pieces appear when two GO lines follow each other, or when the script
                    // begins or ends with GO. They are skipped so that no command runs with empty
                    // text.
                    if (!string.IsNullOrEmpty(commandBatch))
                    {
                        using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(commandBatch, connection))
                        {
                            command.CommandType = System.Data.CommandType.Text;
                            // Batches run one after another with no transaction. An exception
                            // stops the remaining batches and reaches the caller, and batches that
                            // already ran stay applied.
                            command.ExecuteNonQuery();
                        }
                    }
                }
                connection.Close();
            }
        }
        /// <summary>
        /// Checks if a database connection string is valid. Returns true if string is valid and able to connect to SQL Database. Returns false if not.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static bool CheckConnectionString(string connectionString)
        {
            // The probe drops z_dummy if it exists, creates it and drops it again. Success shows
            // that the server can be reached and that this login can create and drop a table, not
            // just connect.
            string command = "IF  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[z_dummy]') AND type in (N'U')) DROP TABLE [z_dummy] \n GO \n CREATE TABLE [z_dummy](test bit) \n GO \n DROP TABLE [z_dummy]";
            try
            {
                ExecuteNonQueryBatch(connectionString, command);
                return true;
            }
            catch
            {
                // Every exception gives false, including a malformed or null connection string, a
                // refused login or a lack of table permission.
                return false;
            }
        }
        /// <summary>
        /// Determines if the Z-Admin application needs to be install.
        /// </summary>
        /// <returns>Boolean</returns>
        public static bool NeedInstall()
        {
            // The setting is lower-cased before the comparison, so "True" and "TRUE" both mean an
            // install is needed. Any other value returns false.
            if (ConfigurationManager.AppSettings["RequireInstall"].NullToEmptyString().ToLower() == "true")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Installs the Z-Admin framework in a new database. Will create database tables and sets default data in it. This cannot be performed in an existing database that already contains Z-Admin data because it will reset the configuration file and create an empty database.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="adminUsername"></param>
        /// <param name="adminPassword"></param>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        public static void InstallZadmin(string connectionString, string adminUsername, string adminPassword, string firstName, string lastName)
        {
            //modify the configuration to tell the app to not require install
            System.Configuration.Configuration configuration = WebConfigurationManager.OpenWebConfiguration("~");
            // This file is written at once and overwrites any existing one. The web.config edits
            // below stay in memory until the Save at the end, so a failure later on leaves
            // RequireInstall unchanged on disk.
            System.IO.File.WriteAllText(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/cnnstring.config"), connectionString, System.Text.Encoding.UTF8);

            // The RequireInstall, EncryptionPassPhrase and EncryptionSaltKey keys must already
            // exist in web.config. The Settings indexer gives null for a missing key, and reading
            // .Value on it would throw.
            AppSettingsSection appSettings = configuration.GetSection("appSettings") as AppSettingsSection;
            appSettings.Settings["RequireInstall"].Value = "false";

            //encryption keys
            appSettings.Settings["EncryptionPassPhrase"].Value = Guid.NewGuid().ToString().Replace("-", "").Trim().ToLower();
            // Each value is a new GUID with its four hyphens removed, which leaves 32 hex
            // characters. Security.Encrypt and Decrypt take their pass phrase and salt from these
            // settings. Text encrypted under earlier keys will then fail to decrypt, and Decrypt
            // returns an empty string for it.
            appSettings.Settings["EncryptionSaltKey"].Value = Guid.NewGuid().ToString().Replace("-", "").Trim().ToLower();

            //create database from scratch
            string command = System.IO.File.ReadAllText(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/Database.sql"));
            // The schema script must succeed before the inserts below, because they write into the
            // tables it creates.
            ExecuteNonQueryBatch(connectionString, command);


            //create basic roles
            string roleLogins = "theme;pagelayout;home;pages;xmlcontent;polls;news;columns;articles;gallery;modules;downloadmanager;filemanager;configuration;css;email;roleslogins;userpage;comments;youtube;htmlsnippet;wrappers;randomimages;weblinks;tweets;rss;customitems;dynamictext;errorpages;maintenance;extenders;extender;webusers;articleslist;contacts;contactlist";
            // The Administrator role gets every module name as a semicolon-separated allow list,
            // with can_delete set to false.
            string roleSql = "INSERT INTO [User_Roles] (name, allow, can_delete) VALUES (@name, @allow, @can_delete)";
            DataUtils.SqlInvoker.ExecuteNonQuery(roleSql, "@name, @allow, @can_delete", new object[] { "Administrator", roleLogins, false });
            // The role ID is read back by name after the insert, so that the admin user row below
            // points at this role.
            int adminRoleID = DataUtils.SqlInvoker.ExecuteScalar("SELECT ID FROM [User_Roles] WHERE name = @name", "@name", new object[] { "Administrator" }).NullToZero();
            //create administrator login
            string userSql = "INSERT INTO [Users] (username, password, role, disabled, locked, first, last, avatar) VALUES (@username, @password, @role, @disabled, @locked, @first, @last, @avatar)";
            // The values follow the column list in order: the role ID goes into role, disabled is
            // false, locked is true and avatar is empty. The password is stored exactly as the
            // caller passed it.
            DataUtils.SqlInvoker.ExecuteNonQuery(userSql, "@username, @password, @role, @disabled, @locked, @first, @last, @avatar", new object[] { adminUsername, adminPassword, adminRoleID, false, true, firstName, lastName, "" });

            //create configurationset
            Configuration.UpdateKey("startpage_title", "Welcome to z-admin CMS !", true);
            // The start page text and the user CSS come from files under App_Data/dummy_data.
            // These keys are created with true as the third argument.
            Configuration.UpdateKey("startpage_text", System.IO.File.ReadAllText(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/pages/home.txt"), System.Text.Encoding.UTF8), true);
            Configuration.UpdateKey("banner_1", "", true);
            Configuration.UpdateKey("banner_2", "", true);
            Configuration.UpdateKey("user_css", System.IO.File.ReadAllText(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/css_override.txt"), System.Text.Encoding.UTF8), true);
            Configuration.UpdateKey("meta_author", "", true);
            Configuration.UpdateKey("meta_keywords", "", true);
            Configuration.UpdateKey("mail_server", "", true);
            Configuration.UpdateKey("mail_user", "", true);
            Configuration.UpdateKey("mail_password", "", true);
            Configuration.UpdateKey("mail_addr", "", true);
            Configuration.UpdateKey("admin_pass", "", true);
            Configuration.UpdateKey("admin_user", "", true);
            Configuration.UpdateKey("meta_desc", "", true);
            Configuration.UpdateKey("meta_refresh", "", true);
            Configuration.UpdateKey("include_scripts", "", true);
            Configuration.UpdateKey("include_styles", "", true);
            Configuration.UpdateKey("disable_script_cache", "", true);
            Configuration.UpdateKey("disable_style_cache", "", true);
            Configuration.UpdateKey("embed_script", "", true);
            Configuration.UpdateKey("app_theme", "", true);
            Configuration.UpdateKey("app_default_template", "", true);
            Configuration.UpdateKey("title_prefix", "", true);
            Configuration.UpdateKey("startpage_showtitle", "", true);
            Configuration.UpdateKey("minimize_viewstate", "", true);
            Configuration.UpdateKey("custom_error_enable", "", true);
            Configuration.UpdateKey("maintenance_enable", "", true);
            Configuration.UpdateKey("maintenance_content", "", true);
            Configuration.UpdateKey("maintenance_css", "", true);

            //modify the configuration for the theme
            //create theme
            MasterPageManager.CreateTheme("Plain Clean", false, System.IO.File.ReadAllText(System.Web.HttpContext.Current.Server.MapPath("~/Themes/text_templates/zadmin.css"), System.Text.Encoding.UTF8));
            // Runs after CreateTheme has made "Plain Clean". app_theme and app_default_template
            // were created empty above, and these calls fill them in, this time with false as the
            // third argument.
            Configuration.UpdateKey("app_theme", "Plain Clean", false);
            Configuration.UpdateKey("app_default_template", "page", false);

            // All dummy data files are read before any rows are inserted. A missing file therefore
            // throws before the columns loop starts, although the role, the user and the
            // configuration keys above already exist.
            string[] columns = System.IO.File.ReadAllLines(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/Columns.txt"), System.Text.Encoding.UTF8);
            string[] config = System.IO.File.ReadAllLines(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/Configuration.txt"), System.Text.Encoding.UTF8);
            string[] pages = System.IO.File.ReadAllLines(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/Pages.txt"), System.Text.Encoding.UTF8);
            string[] themeParts = System.IO.File.ReadAllLines(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/ThemeParts.txt"), System.Text.Encoding.UTF8);
            string[] contactCat = System.IO.File.ReadAllLines(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/ContactCategories.txt"), System.Text.Encoding.UTF8);
            string[] contactLists = System.IO.File.ReadAllLines(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/ContactLists.txt"), System.Text.Encoding.UTF8);
            string[] contacts = System.IO.File.ReadAllLines(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/Contacts.txt"), System.Text.Encoding.UTF8);
            string[] galleries = System.IO.File.ReadAllLines(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/Galleries.txt"), System.Text.Encoding.UTF8);
            string[] news = System.IO.File.ReadAllLines(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/News.txt"), System.Text.Encoding.UTF8);
            // Unlike the other files, Articles.txt is read with no explicit encoding, so
            // ReadAllLines uses its default detection.
            string[] articles = System.IO.File.ReadAllLines(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/Articles.txt"));
            string[] artlists = System.IO.File.ReadAllLines(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/dummy_data/ArticlesLists.txt"), System.Text.Encoding.UTF8);

            //create default columns
            foreach (string s in columns)
            {
                // Each line is split on tabs and each field is trimmed. Every line, including a
                // trailing blank one, needs at least three fields here, or indexing throws
                // IndexOutOfRangeException. The -1 is passed as customOrder.
                string[] parts = s.Split("\t".ToCharArray());
                //AddColumn(int columnID, string name, int gridSize, int customOrder)
                Columns.AddColumn(parts[0].Trim().ToInt32(), parts[1].Trim(), parts[2].Trim().ToInt32(), -1);
            }

            //create configuration
            foreach (string c in config)
            {
                string[] parts = c.Split("\t".ToCharArray());
                // Each line needs at least two fields, a key and a value. These keys are written
                // after the defaults set above.
                Configuration.UpdateKey(parts[0].Trim(), parts[1].Trim(), true);
            }

            //create pages
            foreach (string p in pages)
            {
                // Each line needs 11 fields. Fields 4 and 5 are passed in reverse order: by the
                // AddPage signature, field 5 is the url and field 4 is the permissions.
                string[] parts = p.Split("\t".ToCharArray());
                //AddPage(string id, string description, string title, int display, string url, string permissions, string metaHeadTitle, bool indexPage, int visible, bool viewstate, string backup)
                Pages.AddPage(parts[0].Trim(),
                              parts[1].Trim(),
                              parts[2].Trim(),
                              parts[3].Trim().ToInt32(),
                              parts[5].Trim(),
                              parts[4].Trim(),
                              parts[6].Trim(),
                              parts[7].Trim().NullToTrueValue(),
                              parts[8].Trim().ToInt32(),
                              parts[9].Trim().NullToFalseValue(),
                              parts[10].Trim());
            }


            //create theme parts
            foreach (string tp in themeParts)
            {
                string[] parts = tp.Split("\t".ToCharArray());
                // Each line needs four fields, passed to AddModuleToTemplatePart in file order.
                ThemesManager.AddModuleToTemplatePart(parts[0].Trim(), parts[1].Trim(), parts[2].Trim(), parts[3].Trim());
            }

            //create contact cats
            foreach (string c in contactCat)
            {
                string[] parts = c.Split("\t".ToCharArray());
                // Each line needs 12 fields. Fields 4 and 3 are passed in that order, and fields 2
                // and 11 go through NullToTrueValue.
                Contacts.AddCategory(parts[0].Trim(), parts[1].Trim(), parts[2].Trim().NullToTrueValue(), parts[4].Trim(), parts[3].Trim(), parts[5].Trim(), parts[6].Trim(), parts[7].Trim(), parts[8].Trim(), parts[9].Trim(), parts[10].Trim(), parts[11].Trim().NullToTrueValue());
            }

            //get cat id
            System.Data.DataTable cats = Contacts.GetCategories();
            // The ID in the first row of the categories table is used for every contact list and
            // contact below. At least one category must exist, or Rows[0] throws.
            int cid = cats.Rows[0]["id"].NullToZero();

            //create contact lists
            foreach (string c in contactLists)
            {
                string[] parts = c.Split("\t".ToCharArray());
                // Each line needs 13 fields, indices 0 to 12. The category is always cid rather
                // than a value read from the file.
                Contacts_Lists.AddContactsList(parts[0].Trim(), cid, parts[1].Trim().ToInt32(), parts[6].Trim().NullToTrueValue(), parts[2].Trim().NullToTrueValue(), parts[3].Trim().ToInt32(), parts[8].Trim().ToInt32(), parts[4].Trim().NullToTrueValue(), parts[5].Trim(), parts[9].Trim(), parts[10].Trim().NullToTrueValue(), parts[11].Trim().ToInt32(), parts[12].Trim().ToInt32());

            }

            //create contact
            foreach (string c in contacts)
            {
                string[] parts = c.Split("\t".ToCharArray());
                // Each line needs 27 fields, indices 0 to 26. cid takes the third argument in
                // place of field 2, and field 15 is not read.
                Contacts.AddContact(parts[0].Trim(),
                                    parts[1].Trim(),
                                    cid,
                                    parts[3].Trim().NullToTrueValue(),
                                    parts[4].Trim(),
                                    parts[5].Trim(),
                                    parts[6].Trim(),
                                    parts[7].Trim(),
                                    parts[8].Trim(),
                                    parts[9].Trim(),
                                    parts[10].Trim(),
                                    parts[11].Trim(),
                                    parts[12].Trim(),
                                    parts[13].Trim(),
                                    parts[14].Trim(),
                                    parts[16].Trim(),
                                    parts[17].Trim().NullToTrueValue(),
                                    parts[18].Trim(),
                                    parts[19].Trim(),
                                    parts[20].Trim(),
                                    parts[21].Trim().ToDateTime(),
                                    parts[22].Trim().NullToFalseValue(),
                                    parts[23].Trim(),
                                    parts[24].Trim(),
                                    parts[25].Trim(),
                                    parts[26].Trim());
            }

            //create galleries
            foreach (string g in galleries)
            {
                // Each line needs two fields: an id and a name.
                string[] parts = g.Split("\t".ToCharArray());
                //	id	name
                Galleries.AddGallery(parts[0].Trim(), parts[1].Trim());

            }

            //create news
            foreach (string n in news)
            {
                string[] parts = n.Split("\t".ToCharArray());
                // The date comes from field 2, and field 1 becomes the third argument.
                News.AddNews(parts[0].Trim(), parts[2].Trim().ToDateTime(), parts[1].Trim());

            }

            //create articles
            foreach (string a in articles)
            {
                string[] parts = a.Split("\t".ToCharArray());
                // Each line needs 27 fields. The arguments with no matching field are passed as
                // empty strings.
                Articles.AddArticle(parts[0].Trim().ToInt32(), parts[1].Trim(), parts[5].Trim().ToDateTime(), "", "", parts[2].Trim(), "", "", "", "", "", "", "", "", "", "", parts[17].Trim(), "", parts[20].Trim().NullToTrueValue(), parts[19].Trim(), parts[21].Trim().NullToTrueValue(), parts[22].Trim().NullToTrueValue(), parts[23].Trim().NullToTrueValue(), parts[24].Trim().NullToTrueValue(), parts[25].Trim(), parts[26].Trim());

            }

            //create article list
            foreach (string a in artlists)
            {
                // Each line needs 17 fields. Field 16 fills the ticker argument right after
                // scroller (field 7), so fields 8 to 15 go to the parameters from showLinkImage
                // onward.
                string[] parts = a.Split("\t".ToCharArray());
                //AddList(string title, string fields, int columns, int archives, int topstories, int maxarticles, string imagethumb, bool scroller, bool ticker, bool showLinkImage, bool allowcomments, bool allowrating, bool showdate, bool datepicker, string theme, bool showSplash, string template) 
                ArticlesList.AddList(parts[0].Trim(), parts[1].Trim(), parts[2].Trim().ToInt32(), parts[3].Trim().ToInt32(), parts[4].Trim().ToInt32(), parts[5].Trim().ToInt32(), parts[6].Trim(), parts[7].Trim().NullToTrueValue(), parts[16].Trim().NullToTrueValue(), parts[8].Trim().NullToTrueValue(), parts[9].Trim().NullToTrueValue(), parts[10].Trim().NullToTrueValue(), parts[11].Trim().NullToTrueValue(), parts[12].Trim().NullToTrueValue(), parts[13].Trim(), parts[14].Trim().NullToTrueValue(), parts[15].Trim());

            }

            //the install is done: save the configuration that tells the app so
            configuration.Save(ConfigurationSaveMode.Full);
        }

    }
}
