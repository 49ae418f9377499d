/*
 * Exercises the XML-RPC editor endpoints of the shared activity site. The theory runs one sequence
 * against two endpoint paths: list blogs and categories, create a published post and a draft,
 * read, edit, upload a file and embed it, then delete. The media blog id is passed as a string to
 * one endpoint and as an int to the other. Results are checked both in XML-RPC replies and in
 * pages fetched with new browsers. A second test checks that a wrong password or a user without
 * the right gets a refusal value rather than a fault.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace BeldeRia.Tests.Http
{
    [Collection("activity")]
    public class MetaWeblogTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own editor
        /// browser on the shared site.
        /// </summary>
        readonly ActivityFixture site;
        readonly Browser editor;

        public MetaWeblogTests(ActivityFixture site)
        {
            this.site = site;
            editor = site.Site.NewBrowser();
        }

        /// <summary>
        /// Builds the struct a metaWeblog post call takes: a title, an HTML description and a
        /// one-item category list naming the default category.
        /// </summary>
        static Dictionary<string, object> Post(string title, string description)
        {
            return new Dictionary<string, object> { { "title", title }, { "description", description }, { "categories", new object[] { "默认分类" } } };
        }

        [Theory]
        [InlineData("/metablog.ashx", "1")]
        [InlineData("/metablog2k7.ashx", 1)]
        public void EditorWritesReadsEditsUploadsAndDeletes(string endpoint, object mediaBlogId)
        {
            XElement blogs = XmlRpc.Call(editor, endpoint, "blogger.getUsersBlogs", "", "admin", "admin123");
            Assert.Equal("BeldeRia", XmlRpc.Member(blogs, "blogName"));
            XElement categories = XmlRpc.Call(editor, endpoint, "metaWeblog.getCategories", "1", "admin", "admin123");
            Assert.Contains("默认分类", XmlRpc.Members(categories, "title"));

            // Both theory cases share one site, so the endpoint path length makes their titles
            // differ: "/metablog.ashx" has 14 characters and gives "编辑器日志14", "/metablog2k7.ashx"
            // gives 17.
            string title = "编辑器日志" + endpoint.Length;
            // A pinned post is written first; the new post must still show up among the index
            // titles below.
            site.Write("置顶" + title, "pinned" + endpoint.Length, "istop", "true");
            // The final true is the publish flag; the reply value is the new post's id as text,
            // used in the page routes below.
            string id = XmlRpc.Call(editor, endpoint, "metaWeblog.newPost", "1", "admin", "admin123", Post(title, "<p>编辑器正文</p>"), true).Value;
            Assert.Contains("<h2>" + title + "</h2>", site.Site.NewBrowser().Get("/blog/view/" + id).Text);
            Assert.Contains(title, site.Site.NewBrowser().Get("/blog/index").Titles);
            Assert.Contains(title, XmlRpc.Members(XmlRpc.Call(editor, endpoint, "metaWeblog.getRecentPosts", "1", "admin", "admin123", 5), "title"));
            Assert.Equal("<p>编辑器正文</p>", XmlRpc.Member(XmlRpc.Call(editor, endpoint, "metaWeblog.getPost", id, "admin", "admin123"), "description"));
            // publish false keeps the post as a draft: stored under its own id, not listed
            string draft = XmlRpc.Call(editor, endpoint, "metaWeblog.newPost", "1", "admin", "admin123", Post("草稿" + title, "<p>草稿正文</p>"), false).Value;
            Assert.Equal("<p>草稿正文</p>", XmlRpc.Member(XmlRpc.Call(editor, endpoint, "metaWeblog.getPost", draft, "admin", "admin123"), "description"));
            Assert.DoesNotContain("草稿" + title, site.Site.NewBrowser().Get("/blog/index").Titles);

            // editPost answers "1" on success, and the changed title and body then show on the
            // public pages.
            Assert.Equal("1", XmlRpc.Call(editor, endpoint, "metaWeblog.editPost", id, "admin", "admin123", Post(title + "改", "改后的正文"), true).Value);
            Assert.Contains("改后的正文", site.Site.NewBrowser().Get("/blog/view/" + id).Text);
            Assert.Contains(title + "改", site.Site.NewBrowser().Get("/blog/index").Titles);

            var file = new Dictionary<string, object> { { "name", "images/pic.png" }, { "type", "image/png" }, { "bits", new byte[] { 1, 2, 3, 4 } } };
            // newMediaObject answers with a struct whose url member is absolute; only its path is
            // fetched, and the four bytes must come back unchanged.
            string url = XmlRpc.Member(XmlRpc.Call(editor, endpoint, "metaWeblog.newMediaObject", mediaBlogId, "admin", "admin123", file), "url");
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, site.Site.NewBrowser().Get(new Uri(url).AbsolutePath).Bytes);
            // the file's address, as the editor got it, is stored relative and read back once prefixed; no category keeps the old one
            string picture = "<img src=\"" + url + "\" />";
            var edit = Post(title, picture);
            // An empty category list is sent so the edit runs with no category at all.
            edit["categories"] = new object[0];
            Assert.Equal("1", XmlRpc.Call(editor, endpoint, "metaWeblog.editPost", id, "admin", "admin123", edit, true).Value);
            Assert.Equal(picture, XmlRpc.Member(XmlRpc.Call(editor, endpoint, "metaWeblog.getPost", id, "admin", "admin123"), "description"));

            // blogger.deletePost takes an app key first, then the post id, the credentials and a
            // publish flag.
            Assert.Equal("1", XmlRpc.Call(editor, endpoint, "blogger.deletePost", "", id, "admin", "admin123", true).Value);
            // Once deleted, the view route gives the post-data error message.
            Assert.Equal("获取日志数据错误", site.Site.NewBrowser().Get("/blog/view/" + id).Message);
            Assert.DoesNotContain(title + "改", site.Site.NewBrowser().Get("/blog/index").Titles);
        }

        [Fact]
        public void WrongPasswordOrNoRightIsRefused()
        {
            // Registers a user who, as the refusals below show, may not post or delete.
            site.Register("rpcreader", "pw1234");
            // Refusals come back as "0": for the admin with a wrong password and for the
            // registered user, on both endpoints.
            Assert.Equal("0", XmlRpc.Call(editor, "/metablog.ashx", "metaWeblog.newPost", "1", "admin", "wrong", Post("x", "y"), true).Value);
            Assert.Equal("0", XmlRpc.Call(editor, "/metablog.ashx", "metaWeblog.newPost", "1", "rpcreader", "pw1234", Post("x", "y"), true).Value);
            Assert.Equal("0", XmlRpc.Call(editor, "/metablog2k7.ashx", "blogger.deletePost", "", "1", "rpcreader", "pw1234", true).Value);
            // getUsersBlogs with a wrong password yields an empty value instead of a blog list.
            Assert.Equal(string.Empty, XmlRpc.Call(editor, "/metablog.ashx", "blogger.getUsersBlogs", "", "admin", "wrong").Value);
        }
    }
}
