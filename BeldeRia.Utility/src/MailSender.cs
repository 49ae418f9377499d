/*
 * Sends one HTML email over SMTP using what has been set on the instance: host, account
 * credentials, sender, the ToMails recipients and the title and content of Mail. Set all of these
 * before calling Send. Send builds a new client and message on each call and disposes both whether
 * sending succeeds or throws.
 */
using System.Web;
using System.Net.Mail;
using System.Net;
using System.Text;

namespace BeldeRia.Utility
{
    /// <summary>
    /// 邮件发送器
    /// </summary>
    public sealed class MailSender
    {
        /// <summary>
        /// Replaced on each Send and disposed at the end of that call, so it never carries state
        /// from one send to the next.
        /// </summary>
        private SmtpClient smtpClient;

        /// <summary>
        /// 来源
        /// </summary>
        public string FromMail { get; set; }

        /// <summary>
        /// SMTP服务器
        /// </summary>
        public string SmtpHost { get; set; }

        /// <summary>
        /// SMTP账户
        /// </summary>
        public string SmtpUser { get; set; }

        /// <summary>
        /// SMTP密码
        /// </summary>
        public string SmtpPassword { get; set; }

        /// <summary>
        /// 收件人
        /// </summary>
        public MailAddressCollection ToMails { get; private set; }

        /// <summary>
        /// 消息
        /// </summary>
        public MailEntity Mail { get; set; }

        /// <summary>
        /// Both constructors create ToMails so callers can add recipients at once; the private
        /// setter keeps the collection from being replaced.
        /// </summary>
        public MailSender()
        {
            ToMails = new MailAddressCollection();
        }

        public MailSender(string host)
        {
            SmtpHost = host;
            ToMails = new MailAddressCollection();
        }

        /// <summary>
        /// FromMail must be a valid address, or the MailAddress constructor throws before anything
        /// is sent. Mail must be set, and the credentials are attached even when the user and
        /// password are null.
        /// </summary>
        public void Send()
        {
            NetworkCredential nc = new NetworkCredential();
            nc.UserName = SmtpUser;
            nc.Password = SmtpPassword;

            smtpClient = new SmtpClient(SmtpHost);

            MailMessage objMsg = new MailMessage();
            objMsg.From = new MailAddress(FromMail);
            foreach (MailAddress mail in ToMails)
            {
                objMsg.To.Add(mail);
            }
            objMsg.Subject = Mail.Title;
            objMsg.Body = Mail.Content;
            objMsg.IsBodyHtml = true;
            // Encoding.Default is the system's active code page on .NET Framework, so subject and
            // body use that encoding rather than UTF-8.
            objMsg.SubjectEncoding = Encoding.Default;
            objMsg.BodyEncoding = Encoding.Default;

            smtpClient.Credentials = nc;
            // The finally block disposes the message and client even when Send throws, and the
            // exception still reaches the caller.
            try
            {
                smtpClient.Send(objMsg);
            }
            finally
            {
                objMsg.Dispose();
                smtpClient.Dispose();
            }
        }
    }
}
