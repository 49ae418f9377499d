/*
 * A serializable message record with a title, content and an about URL.
 */
using System;

namespace BeldeRia.Service.WebService.Entities {
    [Serializable]
    public sealed class Message {
        public string Title { get; set; }
        public string Content { get; set; }

        public string AboutUrl { get; set; }

        /// <summary>
        /// Starts each property empty rather than null, though the setters can still assign null.
        /// </summary>
        public Message() {
            this.Title = string.Empty;
            this.Content = string.Empty;
            this.AboutUrl = string.Empty;
        }
    }
}
