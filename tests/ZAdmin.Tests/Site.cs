/*
 * Runs xUnit tests inside a real ASP.NET application domain so that HttpContext, Server.MapPath
 * and web.config behave as they do on the site. The first test that calls Outside copies the web
 * folder and the test assemblies into a new temporary folder and creates one hosted application
 * there, kept in a static field for every later test. Outside then asks the Host in that domain to
 * create the same test class and run the same method by name; inside, Outside returns false and
 * the test body runs. Tests that need data call NewDatabase first, and RenderPage drives a page
 * through its life cycle to capture the HTML.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ZAdmin.Tests
{
    /// <summary>Runs a test inside an ASP.NET application made over a copy of web/, as the host makes it.</summary>
    public class Host : MarshalByRefObject
    {
        /// <summary>
        /// Returning null gives the remoting proxy no lease, so the Host held in the static field
        /// stays usable for every test in the run.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Each run gets a new HttpContext for Default.aspx, writing to a discarded StringWriter,
        /// and the context is cleared afterwards so no test sees another's request. A test failure
        /// comes back as the inner exception's text, because that string can be returned across the
        /// domain boundary; null means the test passed.
        /// </summary>
        public string Run(string type, string method)
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("Default.aspx", "", new StringWriter()));
            try
            {
                Type test = Type.GetType(type, true);
                test.GetMethod(method).Invoke(Activator.CreateInstance(test), null);
                return null;
            }
            catch (TargetInvocationException e)
            {
                return e.InnerException.ToString();
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }

    public static class Site
    {
        /// <summary>
        /// A page built in code: the test's callback runs at Load, after the form exists.
        /// </summary>
        private class ScriptPage : Page
        {
            public Action<Page> OnLoadDo;

            protected override void OnInit(EventArgs e)
            {
                base.OnInit(e);
                var form = new HtmlForm();
                // A ScriptManager must sit inside a server form, so the form is built first and
                // the manager added to it.
                form.Controls.Add(new ScriptManager());
                Controls.Add(form);
            }

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                OnLoadDo(this);
            }
        }

        /// <summary>Runs a page with a form and a ScriptManager through its life cycle; onLoad runs at its Load; gives the HTML.</summary>
        public static string RenderPage(string page, string query, Action<Page> onLoad)
        {
            var output = new StringWriter();
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest(page, query, output));
            new ScriptPage { OnLoadDo = onLoad }.ProcessRequest(HttpContext.Current);
            // Flushes the response so the buffered HTML reaches the StringWriter before it is
            // read.
            HttpContext.Current.Response.Flush();
            return output.ToString();
        }

        /// <summary>
        /// Created on first use by Outside and shared by all tests in the process.
        /// </summary>
        private static Host host;

        /// <summary>Outside the application, runs the calling test in it and returns true; inside, returns false.</summary>
        public static bool Outside(object test, [CallerMemberName] string method = null)
        {
            // Inside the hosted domain the test runs its own body; returning false lets it carry
            // on.
            if (HostingEnvironment.IsHosted)
            {
                return false;
            }
            if (host == null)
            {
                host = Start();
            }
            // The caller's name, filled in by CallerMemberName, is the test method rerun in the
            // hosted domain.
            string error = host.Run(test.GetType().AssemblyQualifiedName, method);
            if (error != null)
            {
                // Rethrows the hosted failure text in the outer domain so xUnit reports the test
                // as failed with that text.
                throw new Xunit.Sdk.XunitException(error);
            }
            return true;
        }

        private static Host Start()
        {
            string web = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder until it finds a parent holding web/web.config.
            // The trailing '/' is trimmed first so GetDirectoryName goes up one level instead of
            // returning the same folder.
            while (!File.Exists(Path.Combine(web, "web", "web.config")))
            {
                web = Path.GetDirectoryName(web.TrimEnd('/'));
            }
            // A new temporary folder per run, so the hosted site never shares files such as
            // cnnstring.config with another run.
            string root = Path.Combine(Path.GetTempPath(), "zadmin-site-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(web, "web"), root);
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                // Copies the test assemblies into the site's bin folder, overwriting older copies,
                // so the hosted domain can load the test classes by name.
                File.Copy(dll, Path.Combine(root, "bin", Path.GetFileName(dll)), true);
            }
            return (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);
        }

        /// <summary>
        /// Copies a folder tree recursively. The target is always a new folder, so no file copy
        /// needs to overwrite.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        /// <summary>The values of one column of a table, row by row.</summary>
        public static object[] Column(DataTable table, string name)
        {
            // The values come back as object[] so they can be compared directly with object arrays
            // in assertions.
            return table.Rows.Cast<DataRow>().Select(r => r[name]).ToArray();
        }

        /// <summary>A new database made from App_Data/Database.sql by Installer's batch runner; SqlInvoker then uses it.</summary>
        public static string NewDatabase()
        {
            // Each call makes a catalog named "t" plus a GUID, so every test starts with empty
            // tables from the schema script.
            string connection = Environment.GetEnvironmentVariable("ZADMIN_TEST_SQL") + ";Initial Catalog=t" + Guid.NewGuid().ToString("N");
            Schema.Create(connection);
            File.WriteAllText(HttpContext.Current.Server.MapPath("~/App_Data/cnnstring.config"), connection);
            return connection;
        }

        /// <summary>
        /// Derives from Installer only to reach its batch runner for the schema script.
        /// </summary>
        private class Schema : Installer
        {
            public static void Create(string connection)
            {
                ExecuteNonQueryBatch(connection, File.ReadAllText(HttpContext.Current.Server.MapPath("~/App_Data/Database.sql")));
            }
        }
    }
}
