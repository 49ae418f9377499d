/*
 * Exposes the blog's read and write operations as a WCF service, with a new instance for each
 * call. Each operation runs inside Call, which disposes the service as soon as the lambda finishes
 * or throws. Reads go straight to the Blog, Comment, Archive, Category and FriendLink helpers,
 * paging by the configured blogpage size. Writes first turn a login token into a user with
 * CheckToken, check that user's permissions, change the data and then clear the affected cache
 * entries by regex. Login issues those tokens after the same MD5 password check the web login
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

using BeldeRia.Core.Cache;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Service;
using BeldeRia.Core.User;
using BeldeRia.Core.Utils;
using BeldeRia.WcfService;

namespace BeldeRia.Core.WcfService
{
    /// <summary>
    /// 博客WCF服务: 读取博文, 评论, 归档与配置; 凭登录令牌发表和删除博文与评论.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class BlogService : BaseService, IBlogService
    {
        #region 获取博文

        public int CountBlog(int? categoryId, BlogState? state)
        {
            return Call(() =>
            {
                // A null state counts shown blogs; a category id narrows the count to that
                // category.
                if (categoryId.HasValue)
                    return Blog.Count(this.Provider, categoryId.Value, state ?? BlogState.Show);
                return Blog.Count(this.Provider, state ?? BlogState.Show);
            });
        }

        public int CountBlogByDateTime(DateTime? startTime, DateTime? endTime, BlogState state)
        {
            // Null bounds widen to DateTime.MinValue and MaxValue, so passing both as null counts
            // the whole range for that state.
            return Call(() => Blog.CountFromDateTime(this.Provider, startTime ?? DateTime.MinValue, endTime ?? DateTime.MaxValue, state));
        }

        public int CountBlogByTag(string tag, BlogState state)
        {
            return Call(() => Blog.CountFromSearchTags(this.Provider, tag, state));
        }

        public int CountBlogByTitle(string s, BlogState state)
        {
            return Call(() => Blog.CountFromSearchTitle(this.Provider, s, state));
        }

        public List<lb_blog> GetBlogList(int? categoryId, int page, BlogState state)
        {
            return Call(() =>
            {
                // Page size always comes from Config.blogpage; page selects which block of that
                // size is returned.
                if (categoryId.HasValue)
                    return Blog.Get(this.Provider, categoryId.Value, this.Config.blogpage, page, state).ToList();
                return Blog.Get(this.Provider, this.Config.blogpage, page, state).ToList();
            });
        }

        public List<lb_blog> GetBlogListByDateTime(DateTime? startTime, DateTime? endTime, int page, BlogState state)
        {
            return Call(() => Blog.Get(this.Provider, startTime ?? DateTime.MinValue, endTime ?? DateTime.MaxValue, this.Config.blogpage, page, state).ToList());
        }

        public List<lb_blog> SearchBlogListByTitle(string s, int page, BlogState state)
        {
            return Call(() => Blog.SearchTitle(this.Provider, s, this.Config.blogpage, page, state).ToList());
        }

        public List<lb_blog> SearchBlogListByTag(string tag, int page, BlogState state)
        {
            return Call(() => Blog.SearchTags(this.Provider, tag, this.Config.blogpage, page, state).ToList());
        }

        public lb_blog GetBlog(int id)
        {
            return Call(() =>
            {
                lb_blog blog = Blog.Get(this.Provider, id);
                // A hidden blog is returned as null, the same as a missing one.
                return blog != null && blog.isshow ? blog : null;
            });
        }

        public Pair<lb_blog, lb_blog> GetAboutBlog(int id)
        {
            return Call(() => Blog.GetAbout(this.Provider, id));
        }

        public int[] GetBlogWriteDays(int year, int month)
        {
            return Call(() => Blog.GetWriteDays(this.Provider, year, month).ToArray());
        }

        public List<lb_blog> GetTopBlogList(int num)
        {
            // Reads page 1 with page size num, i.e. the first num shown blogs in the order
            // Blog.Get returns them.
            return Call(() => Blog.Get(this.Provider, num, 1, BlogState.Show).ToList());
        }

        #endregion

        #region 评论与归档

        public List<lb_comment> GetTopCommentList(int num)
        {
            // Same paging trick as GetTopBlogList: page 1 with page size num, shown comments only.
            return Call(() => Comment.Get(this.Provider, num, 1, CommentState.Show).ToList());
        }

        public List<lb_archive> GetArchive()
        {
            // Archive entries with no blogs are dropped.
            return Call(() => Archive.Get(this.Provider).Where(a => a.num > 0).ToList());
        }

        #endregion

        #region 用户操作

        public string Login(string username, string password)
        {
            return Call(() =>
            {
                lb_user user = BlogUser.Get(this.Provider, username.SqlEncode());
                // An unknown name and a wrong password raise the same fault.
                if (user == null || user.password != Text.ToMD5(password))
                    throw new FaultException("用户名或者密码错误.");
                // The token carries only id, name, postnum and typeid with an empty password, the
                // same cut-down record the web cookie stores.
                return EncryptUserToken(new lb_user { id = user.id, name = user.name, password = string.Empty, postnum = user.postnum, typeid = user.typeid });
            });
        }

        public lb_user GetCurrentUser(string token)
        {
            // Returns the current database row for the token's id, not the values stored inside
            // the token.
            return Call(() => BlogUser.Get(this.Provider, CheckToken(token).id));
        }

        #endregion

        #region 添加信息方法

        public void AddBlog(string token, lb_blog blog)
        {
            Call(() =>
            {
                lb_user user = CheckToken(token);
                // Requires the Post permission of the token user's type.
                if (!GetAuthority(user).Post)
                    throw new FaultException("您无权发表博文.");
                blog.postuser = user.name;
                // The author's id followed by '|', e.g. user 7 gives "7|".
                blog.mails = user.id + "|";
                Blog.Insert(this.Provider, blog);
                // Clears every cached object whose key contains "blog", and also the calendar
                // cache for the month of posttime.
                ObjectCache.RegexRemove(".*blog.*");
                CalendarCache.Delete(blog.posttime.Year, blog.posttime.Month);
            });
        }

        public void AddComment(string token, lb_comment comment)
        {
            Call(() =>
            {
                lb_user user = CheckToken(token);
                Authority authority = GetAuthority(user);
                lb_blog blog = Blog.Get(this.Provider, comment.blogid);
                // Commenting needs the Comment permission and an existing, unlocked blog; all
                // three failures share one fault.
                if (!authority.Comment || blog == null || blog.islock)
                    throw new FaultException("您无法评论该博文.");
                // Author, user id and time are set on the server, overriding whatever the client
                // sent.
                comment.user = user.name;
                comment.userid = user.id;
                comment.posttime = DateTime.Now;
                // Comments from a user type that needs verification are stored hidden.
                comment.isshow = !authority.CommentNeedVerify;
                Comment.Insert(this.Provider, comment);
                ObjectCache.RegexRemove(".*blog.*");
                ObjectCache.RegexRemove(".*comment.*");
            });
        }

        public void UpdateUser(string token, lb_user user)
        {
            Call(() =>
            {
                lb_user current = BlogUser.Get(this.Provider, CheckToken(token).id);
                // The token's user may change only their own record; the incoming user must carry
                // the same id.
                if (current == null || current.id != user.id)
                    throw new FaultException("只能修改自己的资料.");
                // Only the password is taken from the input, hashed with ToMD5; all other fields
                // of the incoming user are ignored.
                current.password = Text.ToMD5(user.password);
                current.userinfo = null;
                BlogUser.Update(this.Provider, current);
            });
        }

        public void UpdateUserInfo(string token, lb_userinfo info)
        {
            Call(() =>
            {
                lb_user current = BlogUser.Get(this.Provider, CheckToken(token).id);
                // Identity and registration fields are copied from the stored record, so the
                // caller cannot change them; every other info field comes from the caller.
                info.id = current.userinfo.id;
                info.userid = current.id;
                info.regtime = current.userinfo.regtime;
                info.regip = current.userinfo.regip;
                current.userinfo = info;
                BlogUser.Update(this.Provider, current);
            });
        }

        public void DeleteBlog(string token, int id)
        {
            Call(() =>
            {
                lb_user user = CheckToken(token);
                Authority authority = GetAuthority(user);
                lb_blog blog = Blog.Get(this.Provider, id);
                // Deleting needs the Delete permission and, unless the user is Super, authorship,
                // checked by comparing the user name with postuser.
                if (blog == null || !authority.Delete || (!authority.Super && blog.postuser != user.name))
                    throw new FaultException("您无权删除该博文.");
                Blog.Delete(this.Provider, id);
                ObjectCache.RegexRemove(".*blog.*");
                // Besides blog keys, keys containing "cate" and "comment" are cleared too.
                ObjectCache.RegexRemove(".*cate.*");
                ObjectCache.RegexRemove(".*comment.*");
            });
        }

        public void DeleteComment(string token, int id)
        {
            Call(() =>
            {
                // Needs ManageComment; a comment id that does not exist gets the same fault as a
                // missing permission.
                if (!GetAuthority(CheckToken(token)).ManageComment || Comment.Get(this.Provider, id) == null)
                    throw new FaultException("您无权删除该评论.");
                Comment.Delete(this.Provider, id);
                ObjectCache.RegexRemove(".*blog.*");
                ObjectCache.RegexRemove(".*comment.*");
            });
        }

        #endregion

        #region 网站配置

        public lb_config GetConfig()
        {
            return Call(() => this.Config);
        }

        public lb_state GetState()
        {
            return Call(() => this.State);
        }

        public List<lb_category> GetCategories()
        {
            return Call(() => Category.Get(this.Provider).ToList());
        }

        public List<lb_friendlink> GetIndexLinkList()
        {
            // Index links must be both visible and marked for the index page.
            return Call(() => FriendLink.Get(this.Provider).Where(f => f.isshow && f.isindex).ToList());
        }

        public List<lb_friendlink> GetLinkList()
        {
            return Call(() => FriendLink.Get(this.Provider).Where(f => f.isshow).ToList());
        }

        #endregion

        /// <summary>
        /// 执行一个操作后关闭数据库连接. Mono 的 WCF 不会在回复后及时释放每次调用的实例,
        /// 所以连接由每个操作自己关闭.
        /// </summary>
        private T Call<T>(Func<T> operation)
        {
            try
            {
                return operation();
            }
            finally
            {
                // Runs on success and on exceptions, including FaultExceptions thrown by the
                // operations, so every path disposes the instance.
                this.Dispose();
            }
        }

        private void Call(Action operation)
        {
            // Adapts a void operation to the generic Call by returning null.
            Call<object>(() => { operation(); return null; });
        }

        /// <summary>
        /// 解析登录令牌, 无效时拒绝请求.
        /// </summary>
        private lb_user CheckToken(string token)
        {
            lb_user user;
            // Rejects tokens that fail to decrypt, decode to null, or carry an id below 1.
            if (!TryDecryptUserToken(token, out user) || user == null || user.id < 1)
                throw new FaultException("登录令牌无效.");
            return user;
        }
    }
}
