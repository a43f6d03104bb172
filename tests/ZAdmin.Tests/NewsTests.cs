/*
 * Adds two dated news items, checks that they are listed newest first, changes the older one and
 * deletes it, all in a fresh database inside the hosted application.
 */
using System;
using Xunit;

namespace ZAdmin.Tests
{
    public class NewsTests
    {
        [Fact]
        public void News_are_added_changed_read_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            News.AddNews("Old", new DateTime(2026, 1, 1, 8, 0, 0), "first");
            News.AddNews("New", new DateTime(2026, 2, 1, 8, 0, 0), "second");
            var all = News.GetAllNews();
            // GetAllNews orders by date, newest first, so Rows[1] is the "Old" item dated January.
            Assert.Equal(new[] { "New", "Old" }, new[] { all.Rows[0]["title"], all.Rows[1]["title"] });
            int id = (int)all.Rows[1]["ID"];
            // The new date has no time part, so the stored value read back is midnight on that
            // day.
            News.UpdateNews(id, "Older", new DateTime(2025, 12, 1), "changed");
            var row = News.GetNewsByID(id).Rows[0];
            Assert.Equal("Older", row["title"]);
            Assert.Equal(new DateTime(2025, 12, 1), row["date"]);
            // GetLatestNews limits the result to the number given, here one row.
            Assert.Single(News.GetLatestNews(1).Rows);
            News.DeleteNews(id);
            Assert.Single(News.GetAllNews().Rows);
        }
    }
}
