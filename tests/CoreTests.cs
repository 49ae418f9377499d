/*
 * These tests drive the core services through SiteHost: they insert a user and a post, read them
 * back through list, count, tag, category and site state, delete a user and filter friend links. A
 * last test checks how the SQL Server helper types parameters and converts values. Each scenario
 * is a static method that SiteHost.Create().Run executes, and its database work happens inside
 * SiteHost.WithProvider lambdas. The scenario joins what it read into one '|'-separated string,
 * and the test compares that string with a literal.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Service;
using BeldeRia.Core.Utils;
using BeldeRia.Data.SqlServer;
using Xunit;

namespace BeldeRia.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// The password is stored as Text.ToMD5 of the plain text, and the profile mail is built as
        /// name@localhost. The user returned is the one BlogUser.Get reads back by name, and
        /// DeleteUserAndFilterLinks takes the id it deletes from this returned object.
        /// </summary>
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
            // The insert and this read run in separate WithProvider calls. The read uses the first
            // post of page 1 (10 per page) in the Show state.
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
            // Traced: one post is listed and one is counted as shown. The title and tags come back
            // as written, and category 1 is named 默认分类. Tag "sqlite", category 1 and the site's
            // post total each count 1.
            Assert.Equal("1|1|第一篇|默认分类|mono,sqlite|1|1|1", SiteHost.Create().Run(PostAndRead));
        }

        static string DeleteUserAndFilterLinks()
        {
            lb_user user = AddUser("leaver", "secret", 2);
            return SiteHost.WithProvider(p =>
            {
                BlogUser.Delete(p, user.id);
                FriendLink.Insert(p, new lb_friendlink { name = "友站", url = "http://friend.example/", image = "", isshow = true });
                // Expected "True|1|1": the profile is gone once the user is deleted. The new link
                // has an empty image and isshow set, so it passes the Show|NoImage filter, and the
                // None query also returns one link.
                return string.Join("|", ProviderManager.Factory.UserInfo.GetFromUserID(p, user.id) == null,
                    FriendLink.GetFromDatabase(p, FriendLinkState.Show | FriendLinkState.NoImage).Count, FriendLink.GetFromDatabase(p, FriendLinkState.None).Count);
            });
        }

        [Fact]
        public void DeletedUserTakesItsProfileAndLinksFilterByState()
        {
            Assert.Equal("True|1|1", SiteHost.Create().Run(DeleteUserAndFilterLinks));
        }

        [Fact]
        public void SqlServerProviderTypesSmallIntegersAndReadsNullables()
        {
            SqlHelper helper = SqlHelper.Instance;
            // DataType.Int16 must become SqlDbType.SmallInt. The value 300 fits that range.
            Assert.Equal(SqlDbType.SmallInt, ((SqlParameter)helper.CreateParameter("@view", DataType.Int16, 300)).SqlDbType);
            // A long read from the database, such as 5L, must convert to the nullable int 5.
            Assert.Equal(5, helper.ConvertValue<int?>(typeof(int?), 5L));
        }
    }
}
