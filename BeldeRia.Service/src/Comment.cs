/*
 * Comment service: reads, counts and updates pass straight to the data layer. Insert and Delete
 * each run one transaction that writes the comment row, changes the parent blog's commentnum and
 * its mails field, and changes commentnum on the object from State.Get before saving it with
 * State.Update. mails is a pipe-separated list of subscriber user ids, such as "3|17|42". After
 * Insert commits and if SMTP is enabled, the subscribers' addresses are fetched and emailed. Both
 * writers call State.Remove only after success.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Text;

using BeldeRia.Data;
using BeldeRia.Utility;
using BeldeRia.Entity;
using BeldeRia.Service.Cache;

namespace BeldeRia.Service
{
    /// <summary>
    /// 评论信息库
    /// </summary>
    public static class Comment
    {
        /// <summary>
        /// 获取总评论数
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="state">评论的状态</param>
        public static int Count(IDbProvider provider,CommentState state)
        {
            return ProviderManager.Factory.Comment.Count(provider,state);
        }

        /// <summary>
        /// 获取总评论数
        /// </summary>
        /// <param name="provider">数据提供者实体</param>
        /// <param name="blogid">日志ID</param>
        /// <param name="state">评论的状态</param>
        public static int Count(IDbProvider provider, int blogid, CommentState state)
        {
            return ProviderManager.Factory.Comment.Count(provider, blogid, state);
        }

        /// <summary>
        /// 添加新评论
        /// </summary>
        /// <param name="provider">数据提供者提供者实体</param>
        /// <param name="comment">评论实体</param>
        /// <remarks>该方法中涉及blog表和state表操作，以保证数据正确性使用了数据事务</remarks>
        public static void Insert(IDbProvider provider,lb_comment comment)
        {
            //进行事务操作
            provider.BeginTransaction();
            // Set inside the transaction and read by the mail step after the commit.
            string mails = string.Empty;
            // Declared outside try so the mail text can use the blog title after the commit.
            lb_blog blog;
            lb_state state;
            try
            {
                //添加新评论
                ProviderManager.Factory.Comment.Insert(provider, comment);

                //更新blog信息
                blog = ProviderManager.Factory.Blog.Get(provider, comment.blogid);
                blog.commentnum += 1;

                //更新blog的mails字段
                if (comment.ismailnew && comment.userid > 0)//量更新备注前判断使用的userid是否正确,避免对于错误的userid的错误触发
                {
                    // A null or empty list becomes just the id. Otherwise the id is appended only
                    // if none of four tests finds it: in the middle ("|17|"), at the start
                    // ("17|"), at the end ("|17") or as the whole list ("17"). For example, "3|17"
                    // with user 42 becomes "3|17|42", while user 17 matches the end test and the
                    // list stays as it is.
                    if (string.IsNullOrEmpty(blog.mails)) blog.mails = comment.userid.ToString();
                    else if (blog.mails.IndexOf("|" + comment.userid + "|") < 0
                        && !blog.mails.StartsWith(comment.userid + "|")//判断是否已经为该新评论留言有了通知信息
                        && !blog.mails.EndsWith("|" + comment.userid)
                        && blog.mails.Trim() != comment.userid.ToString())
                    {
                        // Avoids producing "3||42": a list "3|" with user 42 becomes "3|42".
                        if (!blog.mails.EndsWith("|")) blog.mails += "|";
                        blog.mails += comment.userid;
                    }
                }
                // Unsubscribes a commenter who cleared ismailnew. A userid of 0 or less leaves
                // mails untouched.
                if (!comment.ismailnew && comment.userid > 0)//取消更新备注
                {
                    if (!string.IsNullOrEmpty(blog.mails))
                    {
                        // A list that is exactly this id, such as "17", is emptied.
                        if (blog.mails.Trim() == comment.userid.ToString()) blog.mails = string.Empty;
                        else
                        {
                            // Replace acts on every occurrence, so each middle entry goes:
                            // "3|17|42" without 17 becomes "3|42". The pipes on both sides stop
                            // user 7 from matching inside "17".
                            blog.mails = blog.mails.Replace("|" + comment.userid + "|", "|");
                            // Start entry: "17|42" without 17 drops its first three characters,
                            // giving "42".
                            if (blog.mails.StartsWith(comment.userid.ToString() + "|"))
                                blog.mails = blog.mails.Substring(comment.userid.ToString().Length + 1);
                            // End entry: "3|17" without 17 drops its last three characters, giving
                            // "3".
                            if (blog.mails.EndsWith("|" + comment.userid))
                                blog.mails = blog.mails.Substring(0, blog.mails.Length - comment.userid.ToString().Length - 1);
                        }
                    }
                }

                // A null list becomes empty so the Split in the mail step always has a string. An
                // empty string yields no ids.
                mails = blog.mails ?? string.Empty;//保证发送邮件顺利

                ProviderManager.Factory.Blog.Update(provider, blog);

                //更新state信息
                state = State.Get(provider);
                state.commentnum += 1;
                State.Update(provider, state);

                // The commit comes before any mail is sent, so a mail failure cannot undo the
                // stored comment.
                provider.Commit();//提交事务,防止重复添加留言
            }
            catch (Exception exc)
            {
                // The comment row and counter changes are undone, and the error is rethrown with
                // the original as the inner exception. Neither the mail step nor State.Remove
                // runs.
                provider.Rollback();
                throw new Exception("添加新的评论错误", exc);
            }

            #region 发送邮件通知
            //发送邮件
            lb_config config = Config.Get(provider);
            // Mail is attempted only when the config turns SMTP on. Otherwise the method goes
            // straight to State.Remove.
            if (config.issmtp)
            {
                List<int> ids = new List<int>();
                string[] arrs = mails.Split(new char[] { '|' });
                int tempid = -1;
                foreach (string strid in arrs)
                {
                    // Pieces that are not integers, such as the empty string produced by "", are
                    // skipped.
                    if (int.TryParse(strid, out tempid))
                    {
                        ids.Add(tempid);
                    }
                }
                MailSender mail = new MailSender();
                mail.SmtpHost = config.smtpserver;
                mail.SmtpUser = config.smtpuser;
                mail.SmtpPassword = config.smtppassword;
                mail.FromMail = config.smtpsender;
                IList<string> mails1 = ProviderManager.Factory.User.GetMail(provider, ids.ToArray());
                foreach (string item in mails1)
                {
                    string strid = item;
                    // Blank addresses are skipped. An address whose ToMails.Add throws is dropped,
                    // and the loop goes on with the rest.
                    if (strid.Length > 0)
                    {
                        try
                        {
                            mail.ToMails.Add(strid);
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
                MailEntity mailObj = new MailEntity();
                mailObj.Title = string.Format("{0}在日志{1}发布新评论.", comment.user, blog.title);
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}在日志{1}发布新评论.<br /><br />", comment.user, blog.title);
                // The comment content is placed as-is between the header line and the link line of
                // the body.
                sb.AppendLine(comment.content);
                sb.AppendLine();
                sb.AppendLine("<br /><br />更多信息请参阅:<a href=\"" + config.url + "\" title=\"首页\">" + config.url + "</a>");
                mailObj.Content = sb.ToString();
                mail.Mail = mailObj;
                
                // Sends only if at least one recipient was added. Send errors are caught and
                // ignored, so the request still succeeds.
                if (mail.ToMails.Count > 0)
                {
                    try
                    {
                        mail.Send();
                    }
                    catch
                    {
                    }
                }
            }
            #endregion

            // Reached only after a successful commit.
            State.Remove();
        }

        /// <summary>
        /// 更新评论
        /// </summary>
        /// <param name="provider">数据提供者提供者实体</param>
        /// <param name="comment">评论实体</param>
        public static void Update(IDbProvider provider, lb_comment comment)
        {
            ProviderManager.Factory.Comment.Update(provider, comment);
        }

        /// <summary>
        /// 删除评论
        /// </summary>
        /// <remarks>该方法中涉及blog表和state表操作，以保证数据正确性使用了数据事务</remarks>
        /// <param name="provider">数据提供者提供者实体</param>
        /// <param name="id">评论ID</param>
        public static void Delete(IDbProvider provider, int id)
        {
            // Reading, both counter updates and the row delete all share this transaction.
            provider.BeginTransaction();

            try
            {
                //删除评论
                lb_comment comment = ProviderManager.Factory.Comment.Get(provider, id);
                // Any exception from these reads, or from using what they return, is caught below
                // and rolls the transaction back.
                lb_blog blog = ProviderManager.Factory.Blog.Get(provider, comment.blogid);

                // The id is removed only if this comment had subscribed. The steps run in this
                // order: middle entry, start entry, end entry, then the whole list. For user 17,
                // "3|17|42" becomes "3|42". A list of just "17" passes the first three steps
                // unchanged and is emptied by the last.
                if (comment.ismailnew && comment.userid > 0)
                {
                    string mails = blog.mails.Replace("|" + comment.userid + "|", "|");
                    if (mails.StartsWith(comment.userid.ToString() + "|"))
                        mails = mails.Substring(comment.userid.ToString().Length + 1);
                    if (mails.EndsWith("|" + comment.userid))
                        mails = mails.Substring(0, mails.Length - comment.userid.ToString().Length - 1);
                    if (mails.Trim() == comment.userid.ToString()) mails = string.Empty;
                    blog.mails = mails;
                }

                // Both counters drop by one with no lower bound.
                blog.commentnum -= 1;//计算并更新
                ProviderManager.Factory.Blog.Update(provider, blog);

                //更新state信息
                lb_state state = State.Get(provider);
                state.commentnum -= 1;
                State.Update(provider, state);

                // The row is deleted last, after its fields were read above.
                ProviderManager.Factory.Comment.Delete(provider, id);

                provider.Commit();
            }
            catch (Exception exc)
            {
                provider.Rollback();
                // The original error is kept as the inner exception. State.Remove below is
                // skipped.
                throw new Exception("无法删除该评论.", exc);
            }

            // Reached only after a successful commit.
            State.Remove();
        }

        /// <summary>
        /// 获取指定ID的评论
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="id">评论ID</param>
        public static lb_comment Get(IDbProvider provider, int id)
        {
            return ProviderManager.Factory.Comment.Get(provider, id);
        }
        /// <summary>
        /// 获取指定日志下的评论
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="blogid">日志ID</param>
        /// <param name="pageSize">每页的记录数</param>
        /// <param name="currentPage">当前的页码</param>
        /// <param name="state">评论的状态</param>
        public static IList<lb_comment> Get(IDbProvider provider, int blogid, int pageSize, int currentPage, CommentState state)
        {
            // The blog id, page size, page number and state filter are passed unchanged to
            // GetFromBlogID.
            return ProviderManager.Factory.Comment.GetFromBlogID(provider, blogid, pageSize, currentPage, state);
        }
        /// <summary>
        /// 获取评论
        /// </summary>
        /// <param name="provider">数据提供者</param>
        /// <param name="pagesize">每页的记录数</param>
        /// <param name="currentPage">当前的页码</param>
        /// <param name="state">评论的状态</param>
        /// <returns></returns>
        public static IList<lb_comment> Get(IDbProvider provider, int pagesize, int currentPage, CommentState state)
        {
            return ProviderManager.Factory.Comment.Get(provider, pagesize, currentPage, state);
        }
    }
}
