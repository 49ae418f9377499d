using System.Web.Routing;
namespace BeldeRia.Service.Mvc
{
    /// <summary>
    /// 消息实体
    /// </summary>
    public class MessageEntity
    {
        /// <summary>
        /// 提示信息的标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 提示信息的内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 提示信息跳转的URL地址或者标签
        /// </summary>
        public string JumpUrl { get; set; }
        /// <summary>
        /// 提示信息跳转的URL地址路由实体
        /// </summary>
        /// <remarks>若路由路径不为空则更具路由返回URL地址</remarks>
        public RouteValueDictionary JumpRoute { get; set; }
        /// <summary>
        /// 是否进行自动跳转
        /// </summary>
        public bool IsAuto { get; set; }
        /// <summary>
        /// 提示框的图标
        /// </summary>
        public MessageIcon Icon { get; set; }

        public MessageEntity()
        {
            Title = string.Empty;
            Content = string.Empty;
            JumpUrl = string.Empty;
            JumpRoute = null;
            IsAuto = false;
            Icon = MessageIcon.Message;
        }
    }
}
