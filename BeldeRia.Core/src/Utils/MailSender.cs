/*
 * Sends one HTML mail through an SMTP server. The caller sets the host, sender, credentials,
 * recipients in ToMails and the Mail entity, then calls Send. Send builds a new SmtpClient and
 * MailMessage for each call and disposes both whether or not sending succeeds.
 */
using System.Text;
using System.Net.Mail;
using System.Net;

namespace BeldeRia.Core.Utils
{
    /// <summary>
    /// 邮件发送实体
    /// </summary>
    public sealed class MailSender
    {
        /// <summary>
        /// 给定的Smtp组件对象
        /// </summary>
        private SmtpClient smtpClient;

        /// <summary>
        /// 发件人
        /// </summary>
        public string FromMail { get; set; }

        /// <summary>
        /// Smtp服务器
        /// </summary>
        public string SmtpHost { get; set; }

        /// <summary>
        /// Smtp用户名
        /// </summary>
        public string SmtpUser { get; set; }

        /// <summary>
        /// Smtp密码
        /// </summary>
        public string SmtpPassword { get; set; }

        /// <summary>
        /// 收件人列表
        /// </summary>
        public MailAddressCollection ToMails { get; private set; }

        /// <summary>
        /// 邮件实体
        /// </summary>
        public MailEntity Mail { get; set; }

        /// <summary>
        /// 构建函数
        /// </summary>
        public MailSender()
        {
            // ToMails has a private setter, so callers add recipients to this collection rather
            // than replace it.
            this.ToMails = new MailAddressCollection();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="host">Smtp服务器</param>
        public MailSender(string host)
        {
            this.SmtpHost = host;
            this.ToMails = new MailAddressCollection();
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        public void Send()
        {
            // Credentials are attached on every send, even when SmtpUser and SmtpPassword are
            // null.
            NetworkCredential credentail = new NetworkCredential();
            credentail.UserName = this.SmtpUser;
            credentail.Password = this.SmtpPassword;

            this.smtpClient = new SmtpClient(this.SmtpHost);

            MailMessage message = new MailMessage();
            // MailAddress throws when FromMail is null or not a valid address, before anything is
            // sent.
            message.From = new MailAddress(this.FromMail);
            foreach (var to in ToMails)
            {
                message.To.Add(to);
            }
            // Mail must be set before Send; its Title and Content become the subject and the HTML
            // body.
            message.Subject = this.Mail.Title;
            message.Body = this.Mail.Content;
            message.IsBodyHtml = true;
            // Encoding.Default follows the server's default code page, so how non-ASCII text is
            // sent depends on that machine.
            message.SubjectEncoding = Encoding.Default;
            message.BodyEncoding = Encoding.Default;

            this.smtpClient.Credentials = credentail;
            try
            {
                // Errors from the server reach the caller after the finally block has disposed the
                // message and the client.
                this.smtpClient.Send(message);
            }
            finally
            {
                message.Dispose();
                this.smtpClient.Dispose();
            }
        }
    }
}
