/*
 * Integration tests for the custom-item, dynamic-text and module widgets. Each test resets the
 * database, then creates a widget and checks the generated control files and the HTML it renders.
 * It then updates, previews and deletes the widget, checking files and rows after each step. The
 * helpers resolve virtual paths through HttpContext.Current, so they need a live request context.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Xunit;

namespace ZAdmin.Tests
{
    public class WidgetsTests
    {
        /// <summary>
        /// Reads a generated file by mapping its virtual path to a physical one through the current
        /// request's server.
        /// </summary>
        private static string Read(string path)
        {
            return File.ReadAllText(HttpContext.Current.Server.MapPath(path));
        }

        private static bool Exists(string path)
        {
            return File.Exists(HttpContext.Current.Server.MapPath(path));
        }

        /// <summary>
        /// Renders Default.aspx with the control at the given path added to the page form, so the
        /// assertions see its real output.
        /// </summary>
        private static string RenderControl(string path)
        {
            return Site.RenderPage("Default.aspx", "", p => p.Form.Controls.Add(p.LoadControl(path)));
        }

        [Fact]
        public void CustomItems_write_their_controls_from_the_templates_and_render()
        {
            // Returns without asserting when Site.Outside reports true.
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            // Cache duration 60 with item, alternating and separator templates: the test expects
            // "abc" to render as a, b and c, with b in the alternating template and "|" between
            // items.
            CustomItems.AddCustomItems("letters", 60, "<ul>", "</ul>", "<li><%# Container.DataItem %></li>", "<li class='alt'><%# Container.DataItem %></li>", "|", "using System.Linq;", "object GetData() { return \"abc\".Select(c => c.ToString()); }");
            DataRow row = CustomItems.GetCustomItemsByName("letters").Rows[0];
            // Generated controls are named CI_ plus the row's guid, with the code-behind at the
            // same path plus ".cs".
            string control = "~/widgets/CustomItems/CI_" + row["guid"] + ".ascx";
            Assert.Contains("<%@ OutputCache VaryByParam=\"None\" Duration=\"60\" %>", Read(control));
            Assert.Contains("<ul><li>a</li>|<li class='alt'>b</li>|<li>c</li></ul>", RenderControl(control));

            // Saving with caching 0 must drop the OutputCache directive while rewriting the
            // header, templates and code-behind in place.
            CustomItems.SaveCustomItems((int)row["id"], "letters", 0, "<ol>", "</ol>", "<li>x</li>", "<li>y</li>", "", "", "object GetData() { return new[] { 1 }; }");
            Assert.DoesNotContain("OutputCache", Read(control));
            Assert.Contains("<HeaderTemplate><ol></HeaderTemplate>", Read(control));
            Assert.Contains("return new[] { 1 };", Read(control + ".cs"));
            Assert.Equal("<ol>", CustomItems.GetCustomItems().Rows[0]["header"]);

            // The preview always goes to the fixed CI_preview.ascx; with an empty separator the
            // two items render with nothing between them.
            CustomItems.SavePreviewControl("<p>", "</p>", "<b>i</b>", "<i>a</i>", "", "", "object GetData() { return new[] { 1, 2 }; }");
            Assert.Contains("<p><b>i</b><i>a</i></p>", RenderControl("~/widgets/CustomItems/CI_preview.ascx"));

            // Deleting must remove both the .ascx and its .cs file as well as the database row.
            CustomItems.DeleteCustomItems((int)row["id"]);
            Assert.False(Exists(control) || Exists(control + ".cs"));
            Assert.Empty(CustomItems.GetCustomItems().Rows);
        }

        [Fact]
        public void DynamicText_writes_its_controls_from_the_templates_and_renders()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            // The stored text is a method body; it evaluates 2000 + 26, so the rendered output is
            // "Year 2026".
            DynamicText.AddDynamicText("year", 0, "return \"Year \" + (2000 + 26);");
            DataRow row = DynamicText.GetDynamicTextByName("year").Rows[0];
            string control = "~/widgets/DynamicText/DT_" + row["guid"] + ".ascx";
            Assert.Contains("Year 2026", RenderControl(control));

            // Renaming to "years" with caching 30 keeps the same guid-based file names, so the old
            // control path still applies.
            DynamicText.SaveDynamicText((int)row["id"], "years", 30, "return \"changed\";");
            Assert.Contains("<%@ OutputCache VaryByParam=\"None\" Duration=\"30\" %>", Read(control));
            Assert.Contains("return \"changed\";", Read(control + ".cs"));
            Assert.Equal(30, DynamicText.GetDynamicTextByName("years").Rows[0]["caching"]);

            DynamicText.SavePreviewControl("return \"preview\";");
            Assert.Contains("preview", RenderControl("~/widgets/DynamicText/DT_preview.ascx"));

            DynamicText.DeleteDynamicText((int)row["id"]);
            Assert.False(Exists(control) || Exists(control + ".cs"));
            Assert.Empty(DynamicText.GetDynamicText().Rows);
        }

        [Fact]
        public void Modules_load_with_their_stored_properties_or_an_error()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            // Writes a control whose Name and Times properties decide the output, so the test can
            // check that stored property values reach it.
            File.WriteAllText(HttpContext.Current.Server.MapPath("~/Widgets/custom/Greeting.ascx"),
                "<%@ Control Language=\"C#\" %><script runat=\"server\">public string Name { get; set; } public int Times { get; set; }</script>" +
                "<%= string.Join(\"-\", System.Linq.Enumerable.Repeat(\"Hello \" + Name, Times)) %>");
            Site.RenderPage("Default.aspx", "", p => Modules.GetCompiledControl("greet", p));
            Modules.AddModule("greet", "Greets", "Greeting", "Name\u0001Ann\u0002Times\u00012");
            // The target control file does not exist, so rendering this module must show "Module
            // Load Error" instead of failing the page.
            Modules.AddModule("broken", "No such file", "Missing", "");
            Modules.AddModule("old", "", "Old", "");
            // GetModules sorts by name, so after adding broken, greet and old, the third row is
            // "old".
            int old = (int)Modules.GetModules().Rows[2]["id"];
            Modules.UpdateModule(old, "older", "Changed", "Older", "");
            Assert.Equal(new object[] { "broken", "greet", "older" }, Modules.GetModules().Rows.Cast<DataRow>().Select(r => r["name"]).ToArray());
            Modules.DeleteModule(old);
            Assert.Equal(2, Modules.GetModules().Rows.Count);
            Assert.Contains("Greeting", Modules.GetASCXFiles());

            string html = Site.RenderPage("Default.aspx", "", p =>
            {
                p.Form.Controls.Add(Modules.GetCompiledControl("greet", p));
                p.Form.Controls.Add(Modules.GetCompiledControl("broken", p));
            });
            Assert.Contains("Hello Ann-Hello Ann", html);
            Assert.Contains("Module Load Error", html);
        }
    }
}
