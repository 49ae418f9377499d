/*
 * Carries a message to show the user: a title, a body, a jump target given as a URL or as route
 * values, a flag for automatic jumping, and an icon.
 */
namespace BeldeRia.Core.Mvc
{
    using System.Web.Routing;

    public class MessageEntity
    {
        public string Title { get; set; }

        public string Content { get; set; }

        public string JumpUrl { get; set; }

        public RouteValueDictionary JumpRoute { get; set; }

        public bool IsAuto { get; set; }

        public MessageIcon Icon { get; set; }

        /// <summary>
        /// The defaults give empty strings rather than null, no route, no automatic jump and the
        /// Message icon.
        /// </summary>
        public MessageEntity()
        {
            this.Title = string.Empty;
            this.Content = string.Empty;
            this.JumpUrl = string.Empty;
            this.JumpRoute = null;
            this.IsAuto = false;
            this.Icon = MessageIcon.Message;
        }
    }
}
