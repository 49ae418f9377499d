/*
 * Reads the pages of the shared blog fixture site as an anonymous visitor and checks what each
 * route returns. The asserts rest on the fixture's data as they use it. There are twelve numbered
 * posts listed newest first, ten to a page. The second post has a comment, a tag and a trackback.
 * Some titles and a tag contain an apostrophe. Every test only sends GET requests.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace BeldeRia.Tests.Http
{
    [Collection("blog")]
    public class ReadingTests
    {
        readonly BlogFixture blog;
        readonly Browser reader;

        public ReadingTests(BlogFixture blog)
        {
            this.blog = blog;
            // xUnit builds a new instance for each test, so each test reads with its own browser.
            reader = blog.Site.NewBrowser();
        }

        [Fact]
        public void HomeListsTheNewestPostsAndPages()
        {
            Page first = reader.Get("/");
            // The root redirects to the default blog index route.
            Assert.Equal(blog.Site.Base + "/blog/index", first.Url);
            Assert.Equal(10, first.Titles.Count);
            Assert.Equal("日志12", first.Titles[0]);
            Assert.Contains("href=\"/blog/index/2\"", first.Text);
            // Twelve posts at ten a page leave the two oldest for page 2.
            Assert.Equal(new[] { "日志2", "日志1" }, reader.Get("/blog/index/2").Titles);
        }

        [Fact]
        public void CategoryListsByIdAndByShowUrl()
        {
            Assert.Equal("日志12", reader.Get("/blog/list/1").Titles[0]);
            // The category's show URL with a page number lists the same two oldest posts.
            Assert.Equal(new[] { "日志2", "日志1" }, reader.Get("/blog/category/default/2").Titles);
        }

        [Fact]
        public void PostShowsItsCommentsTagsAndNeighbours()
        {
            Page post = reader.Get("/blog/view/" + blog.SecondPost);
            Assert.Contains("<h2>日志2</h2>", post.Text);
            Assert.Contains("正文2", post.Text);
            Assert.Contains("沙发", post.Text);
            Assert.Contains("href=\"/blog/tag/tag2\"", post.Text);
            // The fixture's ids are consecutive, so the previous and next links point to
            // SecondPost minus one and plus one, titled 日志1 and 日志3.
            Assert.Contains("class=\"prev\" href=\"/blog/view/" + (blog.SecondPost - 1) + "\">日志1</a>", post.Text);
            Assert.Contains("class=\"next\" href=\"/blog/view/" + (blog.SecondPost + 1) + "\">日志3</a>", post.Text);
        }

        [Fact]
        public void ArchiveListsByYearMonthAndDay()
        {
            DateTime now = DateTime.Now;
            // At least ten posts are dated today, so the year, month and day archives each fill a
            // first page of ten; a year with no posts gives the error message.
            Assert.Equal(10, reader.Get("/blog/archive/" + now.Year).Titles.Count);
            Assert.Equal(10, reader.Get(string.Format("/blog/archive/{0}/{1}", now.Year, now.Month)).Titles.Count);
            Assert.Equal(10, reader.Get(string.Format("/blog/archive/{0}/{1}/{2}", now.Year, now.Month, now.Day)).Titles.Count);
            Assert.Equal("获取日志数据错误", reader.Get("/blog/archive/2001/1").Message);
        }

        [Fact]
        public void SearchFindsTitlesAndAnEmptyResultGivesTheMessage()
        {
            // Title search matches substrings: "日志1" matches 日志12, 日志11, 日志10 and 日志1, listed
            // newest first.
            Assert.Equal(new[] { "日志12", "日志11", "日志10", "日志1" }, reader.Get("/blog/search?q=" + Uri.EscapeDataString("日志1")).Titles);
            // The apostrophe is sent percent-encoded in the query and comes back HTML-encoded as
            // &#39; in the title.
            Assert.Equal(new[] { "日志5 O&#39;Brien&#39;s day" }, reader.Get("/blog/search?q=" + Uri.EscapeDataString("O'Brien")).Titles);
            // A search in the path with no hits gives the query error, and an empty q gives the
            // empty-keyword message.
            Assert.Equal("查询错误", reader.Get("/blog/search/nothing").Message);
            Assert.Equal("关键字为空", reader.Get("/blog/search?q=").Message);
        }

        [Fact]
        public void TagsListTheirPostsAndFormTheCloud()
        {
            Assert.Equal(new[] { "日志7" }, reader.Get("/blog/tag/tag7").Titles);
            Assert.Contains("href=\"/blog/tag/mono\"", reader.Get("/blog/tags").Text);
            // The apostrophe tag is on at least ten posts, enough to fill a page.
            Assert.Equal(10, reader.Get("/blog/tag/" + Uri.EscapeDataString("O'Brien")).Titles.Count);
            Page hot = reader.Get("/blog/subtags/5");
            // The hot-tag list puts each tag's post count in its title attribute; both tags carry
            // 12.
            Assert.Contains("title=\"12\">mono</a>", hot.Text);
            Assert.Contains("title=\"12\">O&#39;Brien</a>", hot.Text);
        }

        [Fact]
        public void LatestCommentsAndLinksPagesShow()
        {
            Assert.Contains("沙发", reader.Get("/blog/comment").Text);
            Assert.Contains("action=\"/blog/linkpost\"", reader.Get("/blog/link").Text);
        }

        [Fact]
        public void RssAndAtomCarryThePosts()
        {
            XDocument rss = XDocument.Parse(reader.Get("/blog/rss").Text);
            // The RSS feed holds ten items, the newest post first.
            Assert.Equal(10, rss.Descendants("item").Count());
            Assert.Equal("日志12", rss.Descendants("item").First().Element("title").Value);
            XNamespace atom = "http://www.w3.org/2005/Atom";
            Assert.Equal(2, XDocument.Parse(reader.Get("/blog/atom/1/2").Text).Descendants(atom + "entry").Count());
        }

        [Fact]
        public void CaptchaAndFileDownloadAnswer()
        {
            Page code = reader.Get("/blog/code");
            Assert.StartsWith("image/", code.ContentType);
            // Fetching the captcha image sets the check-code cookie to a 32-character value.
            Assert.Equal(32, reader.Cookie("belderiaCheckCode").Length);
            Page logo = reader.Get("/blog/file/0");
            // File id 0 answers with bytes that start with the GIF signature.
            Assert.Equal("GIF", System.Text.Encoding.ASCII.GetString(logo.Bytes, 0, 3));
        }

        [Fact]
        public void TrackbacksListWithTheirStylesheet()
        {
            Page track = reader.Get("/blog/track/" + blog.SecondPost);
            // The trackback list is XML with error 0, the fixture's trackback title and a
            // stylesheet link to the trackbackxsl route, which points at the default skin's CSS.
            Assert.Contains("<error>0</error>", track.Text);
            Assert.Contains("引用标题", track.Text);
            Assert.Contains("href=\"/blog/trackbackxsl\"", track.Text);
            Assert.Contains("/skins/default/style.css", reader.Get("/blog/trackbackxsl").Text);
        }

        [Fact]
        public void JsActionFillsTheSkinPath()
        {
            Page js = reader.Get("/blog/js/common");
            // The charset parameter is cut off before comparing the media type.
            Assert.Equal("text/javascript", js.ContentType.Split(';')[0]);
            Assert.Contains("皮肤路径: /skins/default/", js.Text);
        }

        [Fact]
        public void MissingPostGivesTheMessagePage()
        {
            Assert.Equal("获取日志数据错误", reader.Get("/blog/view/9999").Message);
        }
    }
}
