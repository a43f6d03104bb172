/*
 * Tests the stores behind the site widgets, each in a fresh database inside the hosted
 * application. Each test adds two rows, checks the listing order, changes one row by name or id,
 * reads the new values back and deletes the row. Most listings are sorted by name. The tweet
 * widget listing is not alphabetical, and the web links listing sorts by click count or by order
 * depending on its flag.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace ZAdmin.Tests
{
    public class WidgetDataTests
    {
        [Fact]
        public void DownloadPaths_are_added_renamed_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            DownloadPaths.AddDownloadPath("media", "~/media", ".mp3", true, true, false, false, true);
            DownloadPaths.AddDownloadPath("docs", "~/docs", ".pdf", true, false, true, true, false);
            // Download paths are listed by path_name, so "docs" comes before "media".
            Assert.Equal(new object[] { "docs", "media" }, Site.Column(DownloadPaths.GetDownloadPaths(), "path_name"));
            // The first argument is the current name and the fourth the new one, so "docs" is
            // renamed "files" along with its other values.
            DownloadPaths.ChangeDownloadPath("docs", "~/files", ".pdf;.doc", "files", false, true, false, true, true);
            DataRow row = DownloadPaths.GetDownloadPath("files").Rows[0];
            Assert.Equal(new object[] { "~/files", ".pdf;.doc", false, true, false, true, true }, new[] { row["location"], row["extensions"], row["render_header"], row["render_type"], row["render_size"], row["render_date"], row["render_icon"] });
            DownloadPaths.DeleteDownloadPath("files");
            Assert.Empty(DownloadPaths.GetDownloadPath("files").Rows);
            Assert.Single(DownloadPaths.GetDownloadPaths().Rows);
        }

        [Fact]
        public void Galleries_are_added_renamed_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            Galleries.AddGallery("Trips", "a.jpg");
            Galleries.AddGallery("Family", "b.jpg");
            // Renames "Trips" to "Travel" and replaces its image list. Sorting by name then places
            // "Travel" after "Family", at Rows[1].
            Galleries.UpdateGallery("Trips", "Travel", "a.jpg;c.jpg");
            Assert.Equal(new object[] { "Family", "Travel" }, Site.Column(Galleries.GetGalleries(), "name"));
            Assert.Equal("a.jpg;c.jpg", Galleries.GetGalleries().Rows[1]["images"]);
            Galleries.DeleteGallery("Family");
            Assert.Equal(new object[] { "Travel" }, Site.Column(Galleries.GetGalleries(), "name"));
        }

        [Fact]
        public void HtmlSnippets_are_added_updated_read_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            // The stored HTML has spaces around it, and the lookup on the next lines returns it
            // trimmed.
            HtmlSnippets.AddSnippet("footer", " <p>foot</p> ");
            HtmlSnippets.AddSnippet("banner", "<p>ban</p>");
            Assert.Equal(new object[] { "banner", "footer" }, Site.Column(HtmlSnippets.GetAllSnippets(), "name"));
            Assert.Equal("<p>foot</p>", HtmlSnippets.GetSnippetHtml("footer"));
            int id = (int)HtmlSnippets.GetAllSnippets().Rows[1]["ID"];
            HtmlSnippets.UpdateSnippet(id, "bottom", "<p>bottom</p>");
            Assert.Equal("<p>bottom</p>", HtmlSnippets.GetSnippetHtml("bottom"));
            // After the rename, the old name returns an empty string rather than null.
            Assert.Equal("", HtmlSnippets.GetSnippetHtml("footer"));
            HtmlSnippets.DeleteSnippet(id);
            Assert.Single(HtmlSnippets.GetAllSnippets().Rows);
        }

        [Fact]
        public void RssFeeds_are_added_updated_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            RSSManager.AddRssFeed("tech", "http://example.com/tech.rss", 5);
            RSSManager.AddRssFeed("news", "http://example.com/news.rss", 10);
            Assert.Equal(new object[] { "news", "tech" }, Site.Column(RSSManager.GetAllRssFeeds(), "name"));
            // Feeds are looked up by name; the id found here is what updates and deletes use.
            int id = (int)RSSManager.GetRssFeedInfo("tech").Rows[0]["id"];
            RSSManager.UpdateRssFeed(id, "science", "http://example.com/science.rss", 7);
            DataRow row = RSSManager.GetRssFeedInfo("science").Rows[0];
            Assert.Equal(new object[] { "http://example.com/science.rss", 7 }, new[] { row["url"], row["maxitems"] });
            RSSManager.DeleteRssFeed(id);
            Assert.Empty(RSSManager.GetRssFeedInfo("science").Rows);
        }

        [Fact]
        public void RandomImages_are_added_updated_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            RandomImages.AddRandomImage("top", "jpg", "~/img/top", "", 200, 100);
            RandomImages.AddRandomImage("side", "png", "~/img/side", "/", 100, 50);
            // Random image sets are listed by name, so "side" comes first.
            Assert.Equal(new object[] { "side", "top" }, Site.Column(RandomImages.GetAllRandomImages(), "name"));
            int id = (int)RandomImages.GetRandomImageByName("top").Rows[0]["id"];
            RandomImages.UpdateRandomImage(id, "header", "jpg;gif", "~/img/header", "/home", 300, 120);
            DataRow row = RandomImages.GetRandomImageByName("header").Rows[0];
            Assert.Equal(new object[] { "jpg;gif", "~/img/header", "/home", 300, 120 }, new[] { row["image_types"], row["folder"], row["link"], row["max_width"], row["max_height"] });
            RandomImages.DeleteRandomImage(id);
            Assert.Single(RandomImages.GetAllRandomImages().Rows);
        }

        [Fact]
        public void Tweets_widgets_are_added_updated_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            Tweets.AddWidget("home", "zadmin", true, 5, true, false, true, "#fff", "#000", "#eee", "#111", "#00f", 300, 400, false, 1, "", "Home", "Latest", false);
            Tweets.AddWidget("news", "zadmin", false, 3, false, false, false, "#fff", "#000", "#eee", "#111", "#00f", 200, 300, true, 2, "#news", "News", "Tagged", true);
            // The expected order is "news" before "home", which is not alphabetical, so this
            // listing does not sort by name.
            Assert.Equal(new object[] { "news", "home" }, Site.Column(Tweets.GetAllWidgets(), "name"));
            int id = (int)Tweets.GetWidgetByName("home").Rows[0]["ID"];
            Tweets.UpdateWidget(id, "front", "zadmin_cms", false, 8, true, true, true, "#ccc", "#333", "#ddd", "#222", "#0f0", 320, 480, true, 3, "cms", "Front", "Everything", true);
            DataRow row = Tweets.GetWidgetByName("front").Rows[0];
            Assert.Equal(new object[] { "zadmin_cms", 8, "#ccc", 480, 3, "cms", true }, new[] { row["username"], row["tweets"], row["shellbkgnd"], row["height"], row["tweet_type"], row["search"], row["toptweets"] });
            Tweets.DeleteWidget(id);
            Assert.Single(Tweets.GetAllWidgets().Rows);
        }

        [Fact]
        public void WebLinks_are_added_updated_clicked_ordered_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            WebLinks.AddWebLink("First", "http://one.example", true, 1, "one", "1.png");
            WebLinks.AddWebLink("Second", "http://two.example", true, 2, "two", "2.png");
            // Rows[0] and Rows[1] of the false listing are the links added with order 1 and 2,
            // "First" and "Second".
            int first = (int)WebLinks.GetWebLinks(false).Rows[0]["id"];
            int second = (int)WebLinks.GetWebLinks(false).Rows[1]["id"];
            WebLinks.ClickWebLink(second);
            WebLinks.ClickWebLink(second);
            // After two clicks on "Second", the true listing puts the most clicked link first,
            // with counts 2 and 0.
            Assert.Equal(new object[] { "Second", "First" }, Site.Column(WebLinks.GetWebLinks(true), "title"));
            Assert.Equal(new object[] { 2, 0 }, Site.Column(WebLinks.GetWebLinks(true), "ccount"));
            WebLinks.SetWebLinkClickCount(first, 5);
            WebLinks.UpdateWebLink(first, "One", "http://1.example", false, 3, "uno", "u.png");
            // Sorted by clicks, "One" with the count of 5 set above now leads. The false listing
            // sorts by the order value instead, 2 before 3, so "Second" stays first.
            Assert.Equal(new object[] { "One", "Second" }, Site.Column(WebLinks.GetWebLinks(true), "title"));
            Assert.Equal(new object[] { "Second", "One" }, Site.Column(WebLinks.GetWebLinks(false), "title"));
            DataRow row = WebLinks.GetWebLinks(true).Rows[0];
            // The link deactivated by the update still appears in the true listing, so that flag
            // chooses the sort, not a filter for active links.
            Assert.Equal(new object[] { "http://1.example", false, 5, "uno" }, new[] { row["url"], row["active"], row["ccount"], row["description"] });
            WebLinks.DeleteWebLink(first);
            Assert.Single(WebLinks.GetWebLinks(false).Rows);
        }

        [Fact]
        public void Wrappers_are_added_updated_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            Wrappers.AddWrapper("map", "http://map.example", "100%", "400", "auto", true, false, "Map", "Our map");
            Wrappers.AddWrapper("form", "http://form.example", "600", "300", "no", false, true, "Form", "Sign up");
            // Wrappers are listed by name.
            Assert.Equal(new object[] { "form", "map" }, Site.Column(Wrappers.GetAllWrappers(), "name"));
            int id = (int)Wrappers.GetWrapperByName("map").Rows[0]["ID"];
            Wrappers.UpdateWrapper(id, "atlas", "http://atlas.example", "800", "600", "yes", false, true, "Atlas", "The atlas");
            DataRow row = Wrappers.GetWrapperByName("atlas").Rows[0];
            Assert.Equal(new object[] { "http://atlas.example", "800", "yes", false, true, "The atlas" }, new[] { row["url"], row["width"], row["scrollbars"], row["border"], row["lightbox"], row["window_title"] });
            Wrappers.DeleteWrapper(id);
            Assert.Single(Wrappers.GetAllWrappers().Rows);
        }

        [Fact]
        public void XmlContents_are_added_renamed_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            // The first entry uses local XML and XSLT files; the second reads its XML from a URL.
            XmlContent.AddXmlContent("menu", "menu.xml", "menu.xslt", "", false);
            XmlContent.AddXmlContent("feed", "", "feed.xslt", "http://example.com/feed.xml", true);
            Assert.Equal(new object[] { "feed", "menu" }, Site.Column(XmlContent.GetXmlContents(), "xml_name"));
            // The fourth argument is the current name "menu"; the first is the new name "nav",
            // which also switches the entry to a URL source.
            XmlContent.ChangeXmlContent("nav", "nav.xml", "nav.xslt", "menu", "http://example.com/nav.xml", true);
            DataRow row = XmlContent.GetXmlContent("nav").Rows[0];
            Assert.Equal(new object[] { "nav.xml", "nav.xslt", "http://example.com/nav.xml", true }, new[] { row["xmlfile"], row["xslfile"], row["xmlUrl"], row["isXmlUrl"] });
            XmlContent.DeleteXmlContent("nav");
            Assert.Empty(XmlContent.GetXmlContent("nav").Rows);
            Assert.Single(XmlContent.GetXmlContents().Rows);
        }

        [Fact]
        public void YouTube_playlists_are_added_updated_and_deleted()
        {
            if (Site.Outside(this)) return;
            Site.NewDatabase();
            YouTube.AddYouTubePlaylist("talks", 640, 360, "PL1", 5, "200px");
            YouTube.AddYouTubePlaylist("demos", 480, 270, "PL2", 10, "150px");
            // Playlists are listed by name, so "demos" comes first.
            Assert.Equal(new object[] { "demos", "talks" }, Site.Column(YouTube.GetYouTubePlaylists(), "name"));
            int id = (int)YouTube.GetYouTubePlaylist("talks").Rows[0]["ID"];
            YouTube.UpdateYouTubePlaylist(id, "lectures", 800, 450, "PL3", 8, "250px");
            DataRow row = YouTube.GetYouTubePlaylist("lectures").Rows[0];
            Assert.Equal(new object[] { 800, 450, "PL3", 8, "250px" }, new[] { row["width"], row["height"], row["playlist"], row["pagesize"], row["plwidth"] });
            YouTube.DeleteYouTubePlaylist(id);
            Assert.Single(YouTube.GetYouTubePlaylists().Rows);
        }
    }
}
