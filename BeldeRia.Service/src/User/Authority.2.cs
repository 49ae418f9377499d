using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Linq;
using System.Web;

namespace BeldeRia.Service.User
{
	#region Authority
	/// <summary>
	/// 表示权限
	/// </summary>
	[Serializable]
	public class Authority : IAuthority
	{
		#region DataMembers
		//属性信息静态字段
		private static PropertyInfo[] properties;
		#endregion

		#region Properties

		#region Common
		/// <summary>
		/// 获取或设置是否允许发表日志
		/// </summary>
		public bool Post { get; set; }
		/// <summary>
		/// 获取或设置是否允许编辑自己的日志
		/// </summary>
		public bool Edit { get; set; }
		/// <summary>
		/// 获取或设置是否允许删除自己的日志
		/// </summary>
		public bool Delete { get; set; }
		/// <summary>
		/// 获取或设置是否允许留言
		/// </summary>
		public bool Comment { get; set; }
		/// <summary>
		/// 获取或设置留言是否需要验证
		/// </summary>
		public bool CommentNeedVerify { get; set; }
		/// <summary>
		/// 获取或设置是否允许引用查看入口
		/// </summary>
		public bool Track { get; set; }
		/// <summary>
		/// 获取或设置是否允许直接输入HTML代码
		/// </summary>
		public bool PostHtml { get; set; }
		/// <summary>
		/// 获取或设置是否允许上传
		/// </summary>
		public bool Upload { get; set; }
		/// <summary>
		/// 获取或设置上传大小限制
		/// </summary>
		public int UploadSize { get; set; }
		/// <summary>
		/// 获取或设置留言长度
		/// </summary>
		public int CommentLength { get; set; }
		#endregion

		#region Manager
		/// <summary>
		/// 获取或设置是否允许管理后台
		/// </summary>
		public bool AdminLink { get; set; }
		/// <summary>
		/// 获取或设置是否允许设置站点参数
		/// </summary>
		public bool Config { get; set; }
		/// <summary>
		/// 获取或设置是否允许管理分类
		/// </summary>
		public bool Category { get; set; }
		/// <summary>
		/// 获取或设置是否允许管理留言
		/// </summary>
		public bool ManageComment { get; set; }
		/// <summary>
		/// 获取或设置是否允许管理引用
		/// </summary>
		public bool ManageTrack { get; set; }
		/// <summary>
		/// 获取或设置是否允许管理文件
		/// </summary>
		public bool File { get; set; }
		/// <summary>
		/// 获取或设置是否允许管理图片
		/// </summary>
		public bool Image { get; set; }
		/// <summary>
		/// 获取或设置是否允许管理日志
		/// </summary>
		public bool Log { get; set; }
		/// <summary>
		/// 获取或设置是否允许管理用户
		/// </summary>
		public bool User { get; set; }
		/// <summary>
		/// 获取或设置是否允许管理用户类型
		/// </summary>
		public bool UserType { get; set; }
		/// <summary>
		/// 获取或设置是否允许管理员
		/// </summary>
		public bool Super { get; set; }
		/// <summary>
		/// 获取或设置是否允许访问日志
		/// </summary>
		public bool Visiter { get; set; }
		#endregion

		#endregion

		#region Constructor
		/// <summary>
		/// 构造Authority新实例
		/// </summary>
		public Authority()
		{
			AdminLink = false;
			Category = false;
			Comment = true;
			Config = false;
			Delete = false;
			Edit = false;
			File = false;
			Image = false;
			Log = false;
			ManageComment = false;
			ManageTrack = false;
			Post = false;
			PostHtml = false;
			Super = false;
			Track = false;
			Upload = false;
			User = false;
			UserType = false;
			Visiter = false;
			UploadSize = 1024;
			CommentLength = 500;
			CommentNeedVerify = false;
		}
		#endregion

		#region Methods

		#region GetProperties
		/// <summary>
		/// 获取属性集合
		/// </summary>
		/// <returns></returns>
		protected virtual PropertyInfo[] GetProperties()
		{
			if (properties == null)
			{
				properties = this.GetType().GetProperties();
			}
			return properties;
		}
		#endregion

		#region ToCode()
		/// <summary>
		/// 转换为Code字符串
		/// </summary>
		/// <returns></returns>
		public virtual string ToCode()
		{
			StringBuilder strb = new StringBuilder();
			foreach (PropertyInfo property in GetProperties())
			{
				strb.AppendFormat("{0}={1}|", property.Name, property.GetValue(this, null));
			}
			strb.Remove(strb.Length - 1, 1);
			return strb.ToString();
		}
		#endregion

		#region Fill(string code)
		/// <summary>
		/// 填充权限信息
		/// </summary>
		/// <param name="code">权限Code</param>
		public virtual void Fill(string code)
		{
			string[] tags = code.Split('|');
			PropertyInfo info;
			foreach(string tag in tags)
			{
				string[] subTag = tag.Split('=');
				if(subTag.Length != 2)
					throw new Exception("错误的Code信息");
				info = GetProperties().Single<PropertyInfo>(gp => gp.Name == subTag[0]);
				info.SetValue(this, Convert.ChangeType(subTag[1], info.PropertyType), null);
			}
		}
		#endregion

		#region FillWithWebRequest()
		/// <summary>
		/// 用提供的请求信息填充权限
		/// </summary>
		/// <param name="request">HTTP请求</param>
		public virtual void FillWithWebRequest(HttpRequestBase request)
		{
			PropertyInfo[] infos = GetProperties();
			string value;
			foreach (PropertyInfo info in infos)
			{
				value = request.Form[info.Name];
				if (!string.IsNullOrEmpty(value))
				{
					info.SetValue(this, Convert.ChangeType(value, info.PropertyType), null);
				}
				else if (info.PropertyType == typeof(bool))
				{
					info.SetValue(this, false, null);
				}
			}
		}
		#endregion

		#endregion
	}
	#endregion
}
