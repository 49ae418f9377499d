using System.Web;
using System.Net.Mail;

namespace BeldeRia.Utility
{
    public sealed class MailEntity
    {
        /// <summary>
        /// 邮件标题
        /// </summary>
        public string Title{get;set;}

        /// <summary>
        /// 邮件内容
        /// </summary>
        public string Content{get;set;}
    }
}
