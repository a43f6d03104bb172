/*
 * Tests page ordering, renaming and deletion for three page stores, each in a fresh database
 * inside the hosted application. Pages are keyed by a text id, and renaming a page is expected to
 * carry its new id into the parent column of its children. Custom pages are keyed by a numeric id
 * and ordered by an order value. Articles lists are saved by id, read by id or name, and give null
 * once deleted.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace ZAdmin.Tests
{
    public class PagesTests
    {
        [Fact]
        public void Pages_are_added_updated_ordered_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            // Arguments after the body include the order value (home 2, news 1) and the parent id;
            // "local" is the one page given a parent, "news".
            Pages.AddPage("home", "Home", "<p>home</p>", 2, "Home page", "page", "", true, 0, false, "");
            Pages.AddPage("news", "News", "<p>news</p>", 1, "All news", "page", "", true, 0, false, "");
            Pages.AddPage("local", "Local", "<p>local</p>", 1, "Local news", "page", "news", false, 2, true, "http://example.com");
            // Uses the shorter overload; SetParentToEmpty then clears any parent it was given.
            Pages.AddPage("sports", "Sports", "<p>sports</p>", 2, "Sports news", "wide");
            Pages.SetParentToEmpty("sports");
            // The expected order puts the top-level pages first by order value (news 1, home 2,
            // sports 2) and the child page "local" last, even though its order value is 1.
            Assert.Equal(new object[] { "news", "home", "sports", "local" }, Site.Column(Pages.GetPages(), "page_id"));

            // Renames "news" to "stories". The child "local" is expected to follow, with its
            // parent changed to "stories".
            Pages.UpdatePage("news", "stories", "Stories", "<p>stories</p>", "All stories", "wide", "", false, 1, false, "");
            Assert.Equal("stories", Pages.GetPageByID("local").Rows[0]["parent"]);
            DataRow stories = Pages.GetPageByID("stories").Rows[0];
            Assert.Equal(new object[] { "Stories", "All stories", false, 1 }, new[] { stories["title"], stories["long_title"], stories["enable_click"], stories["permission"] });

            Pages.UpdatePage("sports", "sport", "Sport", "<p>sport</p>", "Sport news", "page");
            Assert.Equal("Sport", Pages.GetPageByID("sport").Rows[0]["title"]);
            // Moving "home" to order 0 puts it ahead of "stories", whose order value is 1.
            Pages.ChangePageOrder("home", 0);
            Assert.Equal(new object[] { "home", "stories", "sport", "local" }, Site.Column(Pages.GetPages(), "page_id"));
            // Renaming back to "news" must again carry through to the child's parent column.
            Pages.UpdatePage("stories", "news", "News", "<p>news</p>", "All news", "page");
            Assert.Equal("news", Pages.GetPageByID("local").Rows[0]["parent"]);
            Pages.DeletePage("sport");
            Assert.Empty(Pages.GetPageByID("sport").Rows);
            Pages.DeleteAllPages();
            Assert.Empty(Pages.GetPages().Rows);
        }

        [Fact]
        public void CustomPages_are_added_updated_ordered_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            CustomPages.AddPage("contact", "Contact", "<p>c</p>", 2, "main", true, "page", 0);
            CustomPages.AddPage("about", "About", "<p>a</p>", 1, "main", true, "page", 0);
            // Custom pages are listed by their order value: "about" with 1 comes before "contact"
            // with 2.
            Assert.Equal(new object[] { "about", "contact" }, Site.Column(CustomPages.GetPages(), "alias"));
            int id = CustomPages.GetPageID("contact");
            CustomPages.UpdatePage(id, "contact-us", "Contact us", "<p>cu</p>", 3, "footer", false, "wide", 2);
            DataRow row = CustomPages.GetPageByID(id).Rows[0];
            Assert.Equal(new object[] { "contact-us", "Contact us", "footer", false, 2 }, new[] { row["alias"], row["title"], row["group_name"], row["show_title"], row["permission"] });
            // The update set the order to 3, which would put the page last; setting it to 0 puts
            // "contact-us" first.
            CustomPages.ChangePageOrder(id, 0);
            Assert.Equal(new object[] { "contact-us", "about" }, Site.Column(CustomPages.GetPages(), "alias"));
            CustomPages.DeletePage(id);
            // An unknown alias gives id 0.
            Assert.Equal(0, CustomPages.GetPageID("contact-us"));
        }

        [Fact]
        public void ArticlesLists_are_added_saved_read_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            ArticlesList.AddList("Front", "1,2", 1, 2, 2, 3, "date", true, true, true, true, true, true, false, "Hits", true, "More");
            ArticlesList.AddList("Archive", "3", 0, 0, 1, 10, "title", false, false, false, false, false, false, true, "Reads", false, "");
            Assert.Equal(new object[] { "Archive", "Front" }, Site.Column(ArticlesList.GetArticlesLists(), "name"));
            int id = (int)ArticlesList.GetArticlesListByName("Front")["id"];
            // Saves over the "Front" row by id, renaming it "Home" and changing its values.
            ArticlesList.SaveList(id, "Home", "2", 2, 4, 1, 5, "title", false, true, false, true, false, true, true, "Views", false, "Next");
            DataRow row = ArticlesList.GetArticlesListByID(id);
            Assert.Equal(new object[] { "Home", "2", 4, "title", true, "Views", "Next", false }, new[] { row["name"], row["categories"], row["intro"], row["ordering"], row["spaging_results"], row["hits_text"], row["readmore_text"], row["sreadmore"] });
            // The metadata call returns an empty table whose columns describe the list table, such
            // as readmore_text.
            DataTable meta = ArticlesList.GetArticlesListMetaData();
            Assert.Empty(meta.Rows);
            Assert.Contains("readmore_text", meta.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            ArticlesList.DeleteArticlesList(id);
            // Both the id and the name lookup return null for a deleted list rather than an empty
            // table.
            Assert.Null(ArticlesList.GetArticlesListByID(id));
            Assert.Null(ArticlesList.GetArticlesListByName("Home"));
        }
    }
}
