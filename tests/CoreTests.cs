using System;
using System.Linq;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Service;
using BeldeRia.Core.User;
using BeldeRia.Core.Utils;
using Xunit;

namespace BeldeRia.Tests
{
    public class CoreTests
    {
        internal static lb_user AddUser(string name, string password, int typeid)
        {
            return SiteHost.WithProvider(p =>
            {
                lb_user user = new lb_user { name = name, password = Text.ToMD5(password), typeid = typeid };
                user.userinfo = new lb_userinfo { mail = name + "@localhost", regtime = DateTime.Now, lastlogintime = DateTime.Now, birthday = DateTime.Now };
                BlogUser.Insert(p, user);
                return BlogUser.Get(p, name);
            });
        }

        static string PostAndRead()
        {
            AddUser("writer", "secret", 3);
            SiteHost.WithProvider(p =>
            {
                lb_blog blog = new lb_blog { categoryid = 1, postuser = "writer", title = "第一篇", intro = "简介", content = "正文", tags = "mono,sqlite", keywords = "", description = "", url = "", posttime = DateTime.Now, edittime = DateTime.Now, isshow = true };
                Blog.Insert(p, blog);
                return true;
            });
            return SiteHost.WithProvider(p =>
            {
                var list = Blog.Get(p, 10, 1, BlogState.Show);
                lb_blog read = Blog.Get(p, list[0].id);
                return string.Join("|", list.Count, Blog.Count(p, BlogState.Show), read.title, read.Category.name, read.tags,
                    Tag.Get(p, "sqlite").num, Category.Get(p, 1).num, State.Get(p).blognum);
            });
        }

        [Fact]
        public void PostIsListedCountedAndReadWithCategoryAndTags()
        {
            Assert.Equal("1|1|第一篇|默认分类|mono,sqlite|1|1|1", SiteHost.Create().Run(PostAndRead));
        }

        static string CommentOnPost()
        {
            PostAndRead();
            return SiteHost.WithProvider(p =>
            {
                int id = Blog.Get(p, 10, 1, BlogState.Show)[0].id;
                Comment.Insert(p, new lb_comment { blogid = id, content = "好文", user = "游客", posttime = DateTime.Now, isshow = true });
                return string.Join("|", Blog.Get(p, id).commentnum, Comment.Count(p, id, CommentState.Show), State.Get(p).commentnum);
            });
        }

        [Fact]
        public void CommentRaisesThePostsCount()
        {
            Assert.Equal("1|1|1", SiteHost.Create().Run(CommentOnPost));
        }

        static string LogIn()
        {
            AddUser("reader", "right", 2);
            return SiteHost.WithProvider(p =>
            {
                UserMembership membership = new UserMembership(p);
                bool wrong = membership.Login("reader", "wrong");
                bool right = membership.Login("reader", "right");
                return string.Join("|", wrong, right, membership.User.name, membership.User.usertype.id,
                    System.Web.HttpContext.Current.Response.Cookies[UserMembership.cookieName] != null);
            });
        }

        [Fact]
        public void UserLogsInWithTheRightPasswordOnly()
        {
            Assert.Equal("False|True|reader|2|True", SiteHost.Create().Run(LogIn));
        }
    }
}
