using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using BeldeRia.Utility;

namespace BeldeRia.Service.Mvc
{
	#region MessageEntity
	/// <summary>
	/// 表示消息实体
	/// </summary>
	public class MessageEntity
	{
		#region Properties
		/// <summary>
		/// 消息标题
		/// </summary>
		public string Title { get; set; }
		/// <summary>
		/// 消息内容
		/// </summary>
		public string Content { get; set; }
		/// <summary>
		/// 跳转页面
		/// </summary>
		public string JumpUrl { get; set; }
		/// <summary>
		/// 跳转路由
		/// </summary>
		public RouteValueDictionary JumpRoute { get; set; }
		/// <summary>
		/// 是否自动跳转
		/// </summary>
		public bool IsAuto { get; set; }
		/// <summary>
		/// 消息图标
		/// </summary>
		public MessageIcon Icon { get; set; }
		#endregion

		#region Constructors
		/// <summary>
		/// 构造MessageEntity类实例
		/// </summary>
		public MessageEntity()
		{
			Title = string.Empty;
			Content = string.Empty;
			JumpUrl = string.Empty;
			JumpRoute = null;
			IsAuto = false;
			Icon = MessageIcon.Message;
		} 
		#endregion
	} 
	#endregion
}
