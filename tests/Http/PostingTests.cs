/*
 * Tests writing, editing and deleting posts through the admin forms of the shared activity site.
 * Posts are made with the fixture's Write, which returns the new id. They are then checked as a
 * visitor on the index, post and tag pages, and as the admin in the draft box and the post count.
 * The last test registers a user and checks that each write route refuses them, while reading the
 * post stays open.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace BeldeRia.Tests.Http
{
    [Collection("activity")]
    public class PostingTests
    {
        readonly ActivityFixture site;

        public PostingTests(ActivityFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void WritePublishesWithItsFlagsAndDraftsStayInTheDraftBox()
        {
            // The write form posts to /blog/post.
            Assert.Contains("action=\"/blog/post\"", site.Admin.Get("/blog/write").Text);
            // The extra arguments pair a form field with its value: istop puts the pinned mark
            // before the title, islock turns comments off, and tags gives the post two tags.
            int id = site.Write("置顶的日志", "pinned-post", "istop", "true", "islock", "true", "tags", "置顶,flag");
            // istemp keeps the post as a draft: absent from the index, listed in the admin's draft
            // box.
            site.Write("草稿日志", "draft-post", "istemp", "true");
            Page home = site.Site.NewBrowser().Get("/blog/index");
            Assert.Contains("[置顶] <a href=\"/blog/urlview/pinned-post\">置顶的日志</a>", home.Text);
            Assert.DoesNotContain("草稿日志", home.Text);
            Assert.Contains("草稿日志", site.Admin.Get("/blog/draft").Text);
            // A draft's alias page refuses a visitor with a no-right message rather than reporting
            // the post missing.
            Assert.Equal("您无权查看该日志", site.Site.NewBrowser().Get("/blog/urlview/draft-post").Message);
            Page post = site.Site.NewBrowser().Get("/blog/view/" + id);
            Assert.Contains("<div class=\"content\"><p>正文 <b>HTML</b></p></div>", post.Text);
            Assert.Contains("该日志已禁止评论", post.Text);
            Assert.Contains("href=\"/blog/tag/flag\"", post.Text);
            // The alias check answers JSON, true for an alias already in use.
            Assert.Equal("{\"isexist\":true}", site.Admin.Post("/blog/blogurlisexist", "url", "pinned-post").Text);
            Assert.Equal("{\"isexist\":false}", site.Admin.Post("/blog/blogurlisexist", "url", "free-url").Text);
            // A new post that takes an alias already in use gets the generic data error, while an
            // alias with a space and a slash gets a format error shown in the page.
            Assert.Equal("您提交的数据错误", site.Admin.Post("/blog/post", "title", "重复", "intro", "i", "content", "c", "come", "c", "comeurl", "u", "category", "1", "url", "pinned-post").Message);
            Assert.Contains("日志别名格式错误", site.Admin.Post("/blog/post", "title", "坏别名", "intro", "i", "content", "c", "come", "c", "comeurl", "u", "category", "1", "url", "bad alias/x").Text);
        }

        [Fact]
        public void EditAndDeleteKeepTheCountsAndTags()
        {
            int id = site.Write("待编辑", "to-edit", "tags", "oldtag");
            Assert.Contains("action=\"/blog/editpost/" + id + "\"", site.Admin.Get("/blog/edit/" + id).Text);
            // The edit replaces the tag oldtag with newtag and keeps the same alias.
            Page page = site.Admin.Post("/blog/editpost/" + id, "title", "已编辑", "intro", "新简介", "content", "新正文", "tags", "newtag",
                "come", "原创", "comeurl", site.Site.Base, "category", "1", "url", "to-edit", "keywords", "k", "description", "d");
            Assert.Equal("修改Blog成功.", page.Message);
            Assert.Contains("<h2>已编辑</h2>", site.Site.NewBrowser().Get("/blog/urlview/to-edit").Text);
            // After the edit the old tag has no posts left, so its page shows the empty-tag text
            // inside the text div.
            Assert.Equal("没有与该Tag相关的日志.", Regex.Match(site.Site.NewBrowser().Get("/blog/tag/oldtag").Text, "<div class=\"text\">(.*?)</div>").Groups[1].Value);
            Assert.Equal(new[] { "已编辑" }, site.Site.NewBrowser().Get("/blog/tag/newtag").Titles);

            // Reads the admin post count before deleting; if it reads 7 before, it must read 6
            // after.
            int count = int.Parse(Regex.Match(site.Admin.Get("/blog/index").Text, "日志: (\\d+)").Groups[1].Value);
            Assert.Equal("删除Blog成功.", site.Admin.Get("/blog/delete/" + id).Message);
            Assert.Equal(count - 1, int.Parse(Regex.Match(site.Admin.Get("/blog/index").Text, "日志: (\\d+)").Groups[1].Value));
            // The deleted post is gone even for the admin.
            Assert.Equal("获取日志数据错误", site.Admin.Get("/blog/view/" + id).Message);
        }

        [Fact]
        public void AUserWithoutTheRightCannotPostEditOrDelete()
        {
            // A registered reader has no right to write, edit or delete; each route answers with
            // its own refusal message.
            Browser reader = site.Register("reader", "pw1234");
            int id = site.Write("别人的日志", "others-post");
            Assert.Equal("您无权进行该操作", reader.Get("/blog/write").Message);
            Assert.Equal("您无权进行该操作", reader.Post("/blog/post", "title", "t", "intro", "i", "content", "c", "come", "c", "comeurl", "u", "category", "1").Message);
            Assert.Equal("无权编辑该Blog", reader.Get("/blog/edit/" + id).Message);
            Assert.Equal("您无权进行该操作", reader.Get("/blog/delete/" + id).Message);
            // Reading another user's post still works for the same reader.
            Assert.Contains("<h2>别人的日志</h2>", reader.Get("/blog/view/" + id).Text);
        }
    }
}
