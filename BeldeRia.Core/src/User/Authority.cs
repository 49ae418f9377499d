/*
 * Holds one user type's permission flags and limits, and converts them to and from a flat text
 * code of Name=Value pairs joined by '|'. Both directions work by reflection over the public
 * properties. ToCode writes every property, Fill parses such a code back, and FillWithWebRequest
 * reads the same names from posted form fields. The property list is reflected once and kept in a
 * static field shared by all instances, so all three methods see the same names. Fill leaves any
 * property the code omits at its current value, so the constructor's defaults survive for unlisted
 * names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Reflection;
using System.Linq;

namespace BeldeRia.Core.User
{
	/// <summary>
	/// 用户权限
	/// </summary>
	[Serializable]
	public class Authority:IAuthority
	{
		/// <summary>
		/// Backing fields for the properties below; reflection works on the properties, not on
		/// these fields, so renaming a property changes the keys in every stored code and form
		/// field.
		/// </summary>
		private bool post;
		private bool edit;
		private bool delete;
		private bool comment;
		private bool commentneedverify;
		private bool track;
		private bool posthtml;
		private bool upload;
		private int uploadsize;
		private int commentlength;
		private bool adminlink;
		private bool config;
		private bool category;
		private bool managecomment;
		private bool managetrack;
		private bool file;
		private bool image;
		private bool log;
		private bool user;
		private bool usertype;
		private bool super;
		private bool visiter;

		/// <summary>
		/// 添加
		/// </summary>
		public bool Post
		{
			get { return post; }
			set { post = value; }
		}

		/// <summary>
		/// 编辑
		/// </summary>
		public bool Edit
		{
			get { return edit; }
			set { edit = value; }
		}

		/// <summary>
		/// 删除
		/// </summary>
		public bool Delete
		{
			get { return delete; }
			set { delete = value; }
		}

		/// <summary>
		/// 回复
		/// </summary>
		public bool Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		/// <summary>
		/// 评论需要审核
		/// </summary>
		public bool CommentNeedVerify
		{
			get { return commentneedverify; }
			set { commentneedverify = value; }
		}

		/// <summary>
		/// 引用
		/// </summary>
		public bool Track
		{
			get { return track; }
			set { track = value; }
		}

		/// <summary>
		/// 发表HTML文章
		/// </summary>
		public bool PostHtml
		{
			get { return posthtml; }
			set { posthtml = value; }
		}

		/// <summary>
		/// 上传文件
		/// </summary>
		public bool Upload
		{
			get { return upload; }
			set { upload = value; }
		}

		/// <summary>
		/// 上传文件最大大小(KB)
		/// </summary>
		public int UploadSize
		{
			get { return uploadsize; }
			set { uploadsize = value; }
		}

		/// <summary>
		/// 评论最大长度
		/// </summary>
		public int CommentLength
		{
			get { return commentlength; }
			set { commentlength = value; }
		}

		/// <summary>
		/// 网站分类连接管理
		/// </summary>
		public bool AdminLink
		{
			get { return adminlink; }
			set { adminlink = value; }
		}

		/// <summary>
		/// 配置管理
		/// </summary>
		public bool Config
		{
			get { return config; }
			set { config = value; }
		}

		/// <summary>
		/// 文章类型管理
		/// </summary>
		public bool Category
		{
			get { return category; }
			set { category = value; }
		}

		/// <summary>
		/// 评论管理
		/// </summary>
		public bool ManageComment
		{
			get { return managecomment; }
			set { managecomment = value; }
		}

		/// <summary>
		/// 引用管理
		/// </summary>
		public bool ManageTrack
		{
			get { return managetrack; }
			set { managetrack = value; }
		}

		/// <summary>
		/// 文件管理
		/// </summary>
		public bool File
		{
			get { return file; }
			set { file = value; }
		}

		/// <summary>
		/// 图片管理
		/// </summary>
		public bool Image
		{
			get { return image; }
			set { image = value; }
		}

		/// <summary>
		/// 操作日志
		/// </summary>
		public bool Log
		{
			get { return log; }
			set { log = value; }
		}

		/// <summary>
		/// 用户数据管理
		/// </summary>
		public bool User
		{
			get { return user; }
			set { user = value; }
		}

		/// <summary>
		/// 用户类型管理
		/// </summary>
		public bool UserType
		{
			get { return usertype; }
			set { usertype = value; }
		}

		/// <summary>
		/// 超级用户
		/// </summary>
		public bool Super
		{
			get { return super; }
			set { super = value; }
		}

		/// <summary>
		/// 游客
		/// </summary>
		public bool Visiter
		{
			get { return visiter; }
			set { visiter = value; }
		}

		/// <summary>
		/// Every flag starts false except Comment, so a fresh instance can only comment, with an
		/// upload cap of 1024 and a comment length limit of 500 until Fill or FillWithWebRequest
		/// overwrite them.
		/// </summary>
		public Authority()
		{
			AdminLink = false;
			this.Category = false;
			this.Comment = true;
			this.Config = false;
			Delete = false;
			Edit = false;
			this.File = false;
			this.Image = false;
			this.Log = false;
			ManageComment = false;
			ManageTrack = false;
			Post = false;
			PostHtml = false;
			Super = false;
			this.Track = false;
			Upload = false;
			this.User = false;
			this.UserType = false;
			this.Visiter = false;
			UploadSize = 1024;
			CommentLength = 500;
			CommentNeedVerify = false;
		}

		/// <summary>
		/// Static cache for the reflected properties; null until the first GetProperties call.
		/// </summary>
		private static PropertyInfo[] properties = null;

		protected virtual PropertyInfo[] GetProperties()
		{
			// Reflects on the runtime type of whichever instance calls first; every later call,
			// from any instance, returns that same array.
			if (properties == null) properties = this.GetType().GetProperties();
			return properties;
		}

		public virtual string ToCode()
		{
			StringBuilder code = new StringBuilder();
			foreach (PropertyInfo pro in GetProperties())
			{
				// Each pair uses the value's ToString, so bools come out as True or False and ints
				// as digits, e.g. Post=False|Edit=False|...; these are forms Convert.ChangeType in
				// Fill can read back.
				code.AppendFormat("{0}={1}|", pro.Name, pro.GetValue(this, null));
			}
			// Drops the trailing '|' left after the last pair.
			code.Remove(code.Length - 1, 1);
			return code.ToString();
		}

		public virtual void Fill(string code)
		{
			// Example: "Post=True|UploadSize=2048" sets Post to true and UploadSize to 2048 and
			// leaves every other property unchanged.
			string[] codes = code.Split('|');
			foreach (string s in codes)
			{
				string[] tags = s.Split('=');
				// A segment with no '=' or with more than one aborts here, including the single
				// empty segment produced by an empty code or a doubled '|'; properties set by
				// earlier segments keep their new values.
				if (tags.Length != 2) throw new Exception("错误的Code信息");
				// Single throws when the name matches no property, so an unknown key also aborts
				// the fill part-way.
				PropertyInfo pro = GetProperties().Single(q => q.Name == tags[0]);
				// Convert.ChangeType throws on text that does not parse as the property's type,
				// e.g. "abc" for UploadSize.
				pro.SetValue(this, Convert.ChangeType(tags[1], pro.PropertyType), null);
			}
		}

		public virtual void FillWithWebRequest(HttpRequestBase request)
		{
			PropertyInfo[] properties = GetProperties();
			foreach (PropertyInfo pro in properties)
			{
				// Form field names must equal the property names exactly.
				string data = request.Form[pro.Name];
				object value;
				if (!string.IsNullOrEmpty(data))
				{
					value = Convert.ChangeType(data, pro.PropertyType);
					pro.SetValue(this, value, null);
				}
				else
				{
					// An empty or absent field means false for a bool, matching an unchecked
					// checkbox that the browser does not post; int properties such as UploadSize
					// keep their current value instead.
					value = false;
					if (pro.PropertyType == typeof(bool)) pro.SetValue(this, value, null);
				}
			}
		}
	}
}
