/*
 * Comment service. Counts, reads and updates go straight to the data layer. Insert and Delete run
 * in a transaction that also maintains the parent blog's commentnum, the blog's mails subscriber
 * list and the site-wide commentnum held in State. The mails field is a pipe-separated list of
 * user ids such as "3|17|42". After a successful Insert, subscribers are emailed if SMTP is
 * enabled. Both writers finish by clearing the cached State, so the next reader reloads the
 * counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using BeldeRia.Data;
using BeldeRia.Entity;
using BeldeRia.Utility;

namespace BeldeRia.Service
{
    /// <summary>
    /// 互动管理
    /// </summary>
    public static class Comment
    {
        /// <summary>
        /// 获取互动总数
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="state">互动状态</param>
        /// <returns>互动总数</returns>
        public static int Count(IDbProvider provider, CommentState state)
        {
            return ProviderManager.Factory.Comment.Count(provider, state);
        }
        /// <summary>
        /// 获取指定日志的互动总数
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="blogid">日志id</param>
        /// <param name="state">状态</param>
        /// <returns>互动总数</returns>
        public static int Count(IDbProvider provider, int blogid, CommentState state)
        {
            return ProviderManager.Factory.Comment.Count(provider, blogid, state);
        }

        /// <summary>
        /// 添加新的互动
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="comment">互动信息</param>
        public static void Insert(IDbProvider provider, lb_comment comment)
        {
            // The transaction covers the comment insert, the blog update and the State update, so
            // they commit or roll back together.
            provider.BeginTransaction();
            // Holds the final subscriber list so the mail step, which runs after the commit, can
            // read it.
            string commentMails = string.Empty;
            lb_blog blog;
            try
            {
                ProviderManager.Factory.Comment.Insert(provider, comment);
                blog = ProviderManager.Factory.Blog.Get(provider, comment.blogid);
                blog.commentnum += 1;
                // Subscribes the commenter. The three tests look for the id in the middle
                // ("|17|"), at the start ("17|") and at the end ("|17"). For example, mails "3|17"
                // with user 42 becomes "3|17|42", while user 17 matches EndsWith and is left
                // alone.
                if (comment.ismailnew && comment.userid > 0)
                {
                    if (string.IsNullOrEmpty(blog.mails))
                    {
                        blog.mails = comment.userid.ToString();
                    }
                    else if (blog.mails.IndexOf("|" + comment.userid + "|") < 0 &&
                        !blog.mails.StartsWith(comment.userid + "|") &&
                        !blog.mails.EndsWith("|" + comment.userid))
                    {
                        // A list that is exactly the id, such as "17", passes all three pipe tests
                        // above, so this comparison stops it from becoming "17|17".
                        if(blog.mails.Trim() != comment.userid.ToString())
                        {
                            // Avoids producing "3||42" when the stored list already ends with a
                            // separator.
                            if(!blog.mails.EndsWith("|"))
                                blog.mails+="|";
                            blog.mails += comment.userid;
                        }
                    }
                }
                // Unsubscribes a commenter who cleared ismailnew. With "3|17|42": removing 17
                // replaces "|17|" with "|" to give "3|42"; removing 3 strips the leading "3|" to
                // give "17|42"; removing 42 cuts the trailing three characters "|42".
                if (!comment.ismailnew && comment.userid > 0 &&
                    !string.IsNullOrEmpty(blog.mails))
                {
                    if(blog.mails.Trim()== comment.userid.ToString())
                    {
                        blog.mails = string.Empty;
                    }
                    else {
                        blog.mails = blog.mails.Replace("|" + comment.userid + "|", "|");
                        if (blog.mails.StartsWith(comment.userid
                            + "|"))
                        {
                            blog.mails = blog.mails.Substring(comment.userid.ToString().Length + 1);
                        }
                        if (blog.mails.EndsWith("|" + comment.userid))
                        {
                            blog.mails = blog.mails.Substring(0, blog.mails.Length -
                                comment.userid.ToString().Length - 1);
                        }
                    }
                }
                // Read after the edits, so a commenter who just subscribed is among the
                // recipients.
                commentMails = blog.mails;
                ProviderManager.Factory.Blog.Update(provider, blog);
                // State.Get returns the shared cached instance, so this increment changes it in
                // place. State.Update then writes it to the database.
                lb_state state = State.Get(provider);
                state.commentnum += 1;
                State.Update(provider, state);
                provider.Commit();
            }
            catch (Exception ex)
            {
                // Any failure undoes the comment row and all counter changes. The error is
                // rethrown wrapped, with the original as the inner exception.
                State.Remove();
                provider.Rollback();
                throw new Exception("添加新的评论错误", ex);
            }
            // Runs after the commit, so mail problems can never undo the stored comment.
            lb_config config = Service.Config.Get(provider);
            if (config.issmtp)
            {
                List<int> userIDs = new List<int>();
                #region 获取用户邮件地址id
                // Ids are parsed leniently: empty pieces from an empty list or a trailing "|" fail
                // TryParse and are skipped.
                string[] subs = commentMails.Split('|');
                int id = -1;
                Array.ForEach<string>(subs, new Action<string>((s) =>
                {
                    if (int.TryParse(s, out id))
                    {
                        userIDs.Add(id);
                    }
                }));
                #endregion
                #region 发送邮件
                MailSender sender = new MailSender();
                sender.SmtpHost = config.smtpserver;
                sender.SmtpUser = config.smtpuser;
                sender.SmtpPassword = config.smtppassword;
                sender.FromMail = config.smtpsender;
                #region 获取收件人
                // Blank addresses are skipped, and an address that Add rejects is dropped silently
                // while the rest stay.
                var tomails = ProviderManager.Factory.User.GetMail(provider, userIDs.ToArray());
                foreach(string s in tomails)
                {
                    if (s.Length > 0)
                    {
                        try
                        {
                            sender.ToMails.Add(s);
                        }
                        catch { }
                    }
                }
                #endregion
                MailEntity mail = new MailEntity();
                mail.Title = String.Format("{0}在日志{1}发布新评论.", comment.user, blog.title);
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}在日志{1}发布新评论.<br /><br />", comment.user, blog.title);
                sb.AppendLine(comment.content);
                sb.AppendLine();
                sb.AppendLine("<br /><br />更多信息请参阅:<a href=\"" + config.url + "\" title=\"首页\">" + 
                    config.url + "</a>");
                mail.Content = sb.ToString();
                sender.Mail = mail;
                // Sends only when at least one recipient was collected. Send errors are swallowed,
                // so a mail outage never fails the request.
                if (sender.ToMails.Count > 0)
                {
                    try
                    {
                        sender.Send();
                    }
                    catch { }
                }
                #endregion
            }
            // Reached only on success. It clears the cached counters so the next State.Get reloads
            // them from the database.
            State.Remove();
        }

        /// <summary>
        /// 更新指定的互动
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="comment">互动信息</param>
        public static void Update(IDbProvider provider, lb_comment comment)
        {
            ProviderManager.Factory.Comment.Update(provider, comment);
        }

        /// <summary>
        /// In one transaction: reads the comment and its blog, removes the commenter's id from
        /// mails if the comment had subscribed, decrements both comment counters, and deletes the
        /// row last. A missing comment or blog throws and rolls everything back.
        /// </summary>
        public static void Delete(IDbProvider provider, int id)
        {
            provider.BeginTransaction();
            try
            {
                lb_comment cm = ProviderManager.Factory.Comment.Get(provider, id);
                lb_blog blog = ProviderManager.Factory.Blog.Get(provider, cm.blogid);
                if (cm.ismailnew && cm.userid > 0)
                {
                    // The same three-step id removal as in Insert, for the middle, start and end
                    // positions.
                    string mails = blog.mails.Replace("|" + cm.userid + "|", "|");
                    if (mails.Trim() == cm.userid.ToString())
                    {
                        mails = string.Empty;
                    }
                    if (mails.StartsWith(cm.userid+"|"))
                    {
                        mails = mails.Substring(cm.userid.ToString().Length + 1);
                    }
                    if (mails.EndsWith("|" + cm.userid))
                    {
                        mails = mails.Substring(0, mails.Length - cm.userid.ToString().Length - 1);
                    }
                    blog.mails = mails;
                }
                // Counters are decremented with no lower bound.
                blog.commentnum -= 1;
                ProviderManager.Factory.Blog.Update(provider, blog);
                lb_state state = State.Get(provider);
                state.commentnum -= 1;
                State.Update(provider, state);
                ProviderManager.Factory.Comment.Delete(provider, id);
                provider.Commit();
            }
            catch (Exception ex)
            {
                State.Remove();
                provider.Rollback();
                throw new Exception("无法删除该评论.", ex);
            }
            // Clears the cached State only after a successful commit.
            State.Remove();
        }
        /// <summary>
        /// 获取指定的互动
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="id">互动id</param>
        /// <returns>互动信息</returns>
        public static lb_comment Get(IDbProvider provider, int id)
        {
            return ProviderManager.Factory.Comment.Get(provider, id);
        }
        /// <summary>
        /// 获取指定分页大小及当前页的指定日志的互动清单
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="blogid">日志id</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="state">互动状态</param>
        /// <returns>互动清单</returns>
        public static IList<lb_comment> Get(IDbProvider provider,int blogid,int pageSize,int currentPage,CommentState state)
        {
            // Forwards to the data layer's GetFromBlogID with the blog id, paging and state filter
            // unchanged.
            return ProviderManager.Factory.Comment.GetFromBlogID(provider, blogid, pageSize, currentPage, state);
        }
        /// <summary>
        /// 获取指定状态的互动清单(可支持分页)
        /// </summary>
        /// <param name="provider">数据库驱动</param>
        /// <param name="pagesize">分页大小</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="state">互动状态</param>
        /// <returns>互动清单</returns>
        public static IList<lb_comment> Get(IDbProvider provider,int pagesize,int currentPage,CommentState state)
        {
            return ProviderManager.Factory.Comment.Get(provider, pagesize, currentPage, state);
        }
    }
}
