/*
 * A serializable message with a title, body text and related link, each held as a plain string
 * property.
 */
using System;

namespace BeldeRia.Core.WebService.Entities
{
    [Serializable]
    public sealed class Message
    {
        string title;
        string content;
        string aboutURL;

        /// <summary>
        /// 获取或设置消息标题.
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 获取或设置消息内容.
        /// </summary>
        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// 获取或设置相关链接.
        /// </summary>
        public string AboutUrl
        {
            get { return aboutURL; }
            set { aboutURL = value; }
        }
        
        /// <summary>
        /// 构造Message实例.
        /// </summary>
        public Message()
        {
            // All three start as empty strings, so a new Message has no null fields unless a
            // caller later assigns null through a setter.
            Title = string.Empty;
            Content = string.Empty;
            AboutUrl = string.Empty;
        }
    }
}
