/*
 * Handles blog comments and keeps each blog's comment count, the site comment count and the blog's
 * notification list in step with the comment rows. The notification list lives in blog.mails as
 * user ids joined by '|', for example "3|7|12". Insert adds or removes the commenter's id
 * depending on ismailnew, and Delete removes it. After a committed insert, when SMTP is enabled,
 * the listed ids are turned into addresses and a notification is sent; send errors are swallowed.
 * The cached state is cleared after the counters change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Utils;

namespace BeldeRia.Core.Service
{
    public static class Comment
    {
        /// <summary>
        /// Site-wide count of comments in the given state, taken straight from the provider.
        /// </summary>
        public static int Count(IDbProvider provider, CommentState state)
        {
            int comments = ProviderManager.Factory.Comment.Count(provider, state);
            return comments;
        }

        public static int Count(IDbProvider provider, int blogid, CommentState state)
        {
            int comments = ProviderManager.Factory.Comment.Count(provider, blogid, state);
            return comments;
        }

        #region 添加操作
        public static void Insert(IDbProvider provider, lb_comment comment)
        {
            //写入评论
            provider.BeginTransaction();
            // The final mails list is copied out of the transaction so it can be used for mailing
            // after the commit.
            string toMails = string.Empty;
            lb_blog blog;
            try
            {
                // The comment row is written first. The blog is then re-read so its counter and
                // mails are updated from current data.
                ProviderManager.Factory.Comment.Insert(provider, comment);

                //更新日志信息
                blog = ProviderManager.Factory.Blog.Get(provider, comment.blogid);
                blog.commentnum++;

                // Subscribes the commenter only when ismailnew is set and userid is positive.
                if (comment.ismailnew && comment.userid > 0)
                {
                    if (string.IsNullOrEmpty(blog.mails))
                    {
                        blog.mails = comment.userid.ToString();
                    }
                    else
                    {
                        // Checks for the id in the middle, at the start and at the end. For
                        // example, with mails "3|7" and user 7, EndsWith("|7") matches, so nothing
                        // is appended.
                        if (blog.mails.IndexOf("|" + comment.userid + "|") < 0 &&
                            !blog.mails.StartsWith(comment.userid + "|") &&
                            !blog.mails.EndsWith("|" + comment.userid))
                        {
                            // Handles a list holding just this one id, which none of the three
                            // pattern checks above catch.
                            if (blog.mails.Trim() != comment.userid.ToString())
                            {
                                // Adds a separator only if one is missing. For example, "3|7" plus
                                // user 12 becomes "3|7|12".
                                if (!blog.mails.EndsWith("|"))
                                {
                                    blog.mails += "|";
                                }
                                blog.mails += comment.userid;
                            }
                        }
                    }
                }

                // A comment without ismailnew unsubscribes that user from the blog's list.
                if (!comment.ismailnew && comment.userid > 0 && !string.IsNullOrEmpty(blog.mails))
                {
                    if (blog.mails.Trim() == comment.userid.ToString())
                    {
                        blog.mails = string.Empty;
                    }
                    else
                    {
                        // A middle entry collapses to one separator, for example "3|7|12" minus 7
                        // becomes "3|12".
                        blog.mails = blog.mails.Replace("|" + comment.userid + "|", "|");
                        if (blog.mails.StartsWith(comment.userid.ToString() + "|"))
                        {
                            // A leading entry is cut with its separator, for example "7|12"
                            // becomes "12".
                            blog.mails = blog.mails.Substring(comment.userid.ToString().Length + 1);
                        }
                        if (blog.mails.EndsWith("|" + comment.userid))
                        {
                            // A trailing entry is cut with its separator, for example "3|7"
                            // becomes "3".
                            blog.mails = blog.mails.Substring(0, blog.mails.Length - comment.userid.ToString().Length - 1);
                        }
                    }
                }

                // The commenter's own id stays in this list when they subscribed, so they are
                // among the recipients too.
                toMails = blog.mails;

                ProviderManager.Factory.Blog.Update(provider, blog);

                //更新博客状态信息
                lb_state state = State.Get(provider);
                state.commentnum++;
                State.Update(provider, state);
                // The comment row, the blog's counter and mails, and the site comment count commit
                // together.
                provider.Commit();
            }
            catch (Exception ex)
            {
                //回滚事务
                provider.Rollback();
                throw new Exception("添加新的评论错误", ex);
            }

            //读取配置信息
            lb_config conf = Config.Get(provider);
            // Mail is sent only after the commit, so a mail failure cannot undo the stored
            // comment.
            if (conf.issmtp)
            {
                List<int> emails = new List<int>();
                // Pieces that do not parse as integers, such as empty strings from a blank list,
                // are skipped.
                string[] emailStrs = toMails.Split('|');
                int emailInt = -1;
                foreach (string emailStr in emailStrs)
                {
                    if (int.TryParse(emailStr, out emailInt))
                    {
                        emails.Add(emailInt);
                    }
                }

                MailSender ms = new MailSender();
                ms.SmtpHost = conf.smtpserver;
                ms.SmtpUser = conf.smtpuser;
                ms.SmtpPassword = conf.smtppassword;
                ms.FromMail = conf.smtpsender;
                // User ids are mapped to addresses by the provider. Empty addresses are skipped,
                // and any address that Add rejects is ignored.
                foreach (string mailstr in ProviderManager.Factory.User.GetMail(provider, emails.ToArray()))
                {
                    if (mailstr.Length > 0)
                    {
                        try
                        {
                            ms.ToMails.Add(mailstr);
                        }
                        catch
                        {

                        }
                    }
                }
                MailEntity me = new MailEntity();
                // The title and body both name the commenter and the blog title. The body also
                // includes the comment content and the configured site URL.
                me.Title = string.Format("{0}在日志{1}发布新评论.", comment.user, blog.title);

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}在日志{1}发布新评论.<br /><br />", comment.user, blog.title);
                sb.AppendLine(comment.content);

                sb.AppendLine();
                sb.AppendLine("<br /><br />更多信息请参阅:<a href=\"" + conf.url + "\" title=\"首页\">" + conf.url + "</a>");

                me.Content = sb.ToString();
                ms.Mail = me;

                // Sends only if at least one address was added. Any exception from Send is
                // swallowed.
                if (ms.ToMails.Count > 0)
                {
                    try
                    {
                        ms.Send();
                    }
                    catch
                    {

                    }
                }
            }

            // Clears the cached state record after the counter change.
            State.Remove();
        }
        #endregion 添加操作

        #region 更新操作

        /// <summary>
        /// Updates only the comment row. The blog and site counters are not touched.
        /// </summary>
        public static void Update(IDbProvider provider, lb_comment comment)
        {
            ProviderManager.Factory.Comment.Update(provider, comment);
        }

        #endregion 更新操作

        #region 删除操作

        /// <summary>
        /// Reverses Insert: unsubscribes the commenter if they were subscribed, then decrements
        /// both counters and removes the row, all in one transaction.
        /// </summary>
        public static void Delete(IDbProvider provider, int id)
        {
            provider.BeginTransaction();

            try
            {
                //删除操作
                lb_comment comment = ProviderManager.Factory.Comment.Get(provider, id);
                lb_blog blog = ProviderManager.Factory.Blog.Get(provider, comment.blogid);

                //更新日志信息
                if (comment.ismailnew && comment.userid > 0)
                {
                    //删除预定的邮件
                    string mails = blog.mails.Trim() == comment.userid.ToString() ? string.Empty : blog.mails.Replace("|" + comment.userid + "|", "|");
                    // The same start and end trimming as in Insert. For example, "7|12" with user
                    // 7 becomes "12".
                    if (mails.StartsWith(comment.userid + "|"))
                    {
                        mails = mails.Substring(comment.userid.ToString().Length + 1);
                    }
                    if (mails.EndsWith("|" + comment.userid))
                    {
                        mails = mails.Substring(0, mails.Length - comment.userid.ToString().Length - 1);
                    }
                    blog.mails = mails;
                }
                // The blog's comment count drops by one whatever the comment's state.
                blog.commentnum--;
                ProviderManager.Factory.Blog.Update(provider, blog);

                //更新博客状态信息
                lb_state state = State.Get(provider);
                state.commentnum--;
                State.Update(provider, state);

                // The comment row is deleted last, but still inside the transaction, so a failure
                // restores the counters as well.
                ProviderManager.Factory.Comment.Delete(provider, id);
                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();
                throw new Exception("无法删除该评论.", ex);
            }
            // Reached only after a successful commit.
            State.Remove();
        }

        #endregion 删除操作

        #region 读取操作

        public static lb_comment Get(IDbProvider provider, int id)
        {
            return ProviderManager.Factory.Comment.Get(provider, id);
        }

        public static IList<lb_comment> Get(IDbProvider provider, int blogid, int pageSize, int currentPage,
                                            CommentState state)
        {
            // Comments for one blog, paged and filtered by state.
            return ProviderManager.Factory.Comment.GetFromBlogID(provider, blogid, pageSize, currentPage, state);
        }

        public static IList<lb_comment> Get(IDbProvider provider, int pagesize, int currentPage, CommentState state)
        {
            // Comments across all blogs, paged and filtered by state.
            return ProviderManager.Factory.Comment.Get(provider, pagesize, currentPage, state);
        }
        #endregion 读取操作
    }
}
