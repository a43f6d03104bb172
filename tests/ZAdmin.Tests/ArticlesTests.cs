/*
 * xUnit tests drive the Articles methods against a fresh database after adding one column,
 * creating articles through a local helper. The first test follows one article through adding,
 * listing, updating, reading, counting a read and deleting. The second checks the published
 * filter, the alias shown as author, search, the popular list and the title of a missing id. Each
 * test returns at once when Site.Outside gives true.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace ZAdmin.Tests
{
    public class ArticlesTests
    {
        /// <summary>
        /// Files every article under column 1, which each test adds first, and leaves the unused
        /// text fields empty.
        /// </summary>
        private static void Add(string title, DateTime date, string author, string alias, bool published, string text = "text")
        {
            Articles.AddArticle(1, title, date, "", "", text, "", "", "", "", "", "", "", "", "", "", author, alias, published, "summary", true, true, true, true, "More", "heading");
        }

        [Fact]
        public void Articles_are_added_changed_read_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            Columns.AddColumn(1, "General", 12, -1);
            Add("First", new DateTime(2026, 1, 1), "Ann", "", true);
            Add("Second", new DateTime(2026, 2, 1), "Bob", "", true);
            DataTable all = Articles.GetArticles(false);
            // Second, dated a month after First, is expected first, so Rows[1] below is the
            // article First.
            Assert.Equal(new object[] { "Second", "First" }, Site.Column(all, "title"));
            int id = (int)all.Rows[1]["ID"];

            Articles.UpdateArticle(id, 1, "First & best", new DateTime(2026, 3, 1), "t.png", "i.png", "new text", "k1", "", "", "", "", "v1", "", "", "", "", "Ann", "", true, "new summary", false, true, false, true, "Read on", "news");
            DataRow row = Articles.GetArticleByID(id, false).Rows[0];
            Assert.Equal("new text", row["text"]);
            Assert.Equal(new DateTime(2026, 3, 1), row["date"]);
            Assert.Equal(false, row["show_author"]);
            // GetArticleTitle is expected to give the title HTML-encoded, while the column list
            // below keeps the raw ampersand.
            Assert.Equal("First &amp; best", Articles.GetArticleTitle(id));
            Assert.Equal(new object[] { "First & best", "Second" }, Site.Column(Articles.GetArticlesForColumn(1, true), "title"));
            Assert.Equal(new object[] { "Second" }, Site.Column(Articles.GetArticles("author='Bob'", "title"), "title"));

            Articles.UpdateArticleReadCount(id);
            Assert.Equal(1, Articles.GetArticleByID(id, true).Rows[0]["read_count"]);
            Articles.DeleteArticle(id);
            Assert.Equal(new object[] { "Second" }, Site.Column(Articles.GetArticles(false), "title"));
        }

        [Fact]
        public void Articles_rules_published_check_alias_search_popular_and_missing_title()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            Columns.AddColumn(1, "General", 12, -1);
            Add("Shown", new DateTime(2026, 1, 1), "Ann", "", true, "about 50% off");
            Add("Hidden", new DateTime(2026, 2, 1), "Bob", "Bobby", false);
            Add("Read", new DateTime(2026, 3, 1), "Cy", "", true);

            Assert.Equal(new object[] { "Read", "Hidden", "Shown" }, Site.Column(Articles.GetArticles(false), "title"));
            // Bob's alias Bobby is expected to stand in for his name, while an empty alias keeps
            // the author's name.
            Assert.Equal(new object[] { "Cy", "Bobby", "Ann" }, Site.Column(Articles.GetArticles(false), "display_author"));
            Assert.Equal(new object[] { "Read", "Shown" }, Site.Column(Articles.GetArticles(true), "title"));
            Assert.Empty(Articles.GetArticleByID((int)Articles.GetArticles(false).Rows[1]["ID"], true).Rows);

            // Search text with surrounding blanks and percent signs is still expected to find only
            // Shown, whose text holds 50%.
            Assert.Equal(new object[] { "Shown" }, Site.Column(Articles.SearchArticles(" %50%% "), "title"));
            Assert.Equal("General", Articles.SearchArticles("50").Rows[0]["Description"]);

            int read = (int)Articles.GetArticles(false).Rows[0]["ID"];
            Articles.UpdateArticleReadCount(read);
            Articles.UpdateArticleReadCount(read);
            DataTable popular = Articles.GetPopularArticles(2);
            // Read, with two reads, is expected ahead of Shown, and the list holds the two asked
            // for.
            Assert.Equal(new object[] { "Read", "Shown" }, Site.Column(popular, "title"));
            Assert.Equal("General", popular.Rows[0]["Header"]);

            // An id with no article is expected to give an empty title rather than null.
            Assert.Equal("", Articles.GetArticleTitle(999));
        }
    }
}
