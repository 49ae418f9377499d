/*
 * Plain serializable record of a skin's descriptive details. Every property is an unchecked
 * get/set over a backing field, so strings stay null and the date keeps its default until a caller
 * fills them.
 */
using System;

namespace BeldeRia.Service.Mvc
{
	[Serializable]
	public class SkinEntity
	{
		#region properties
		/// <summary>
		/// 皮肤路径
		/// </summary>
		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}

		/// <summary>
		/// 皮肤名称
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// 皮肤设计者
		/// </summary>
		public string Designer
		{
			get { return _designer; }
			set { _designer = value; }
		}

		/// <summary>
		/// 皮肤主页
		/// </summary>
		public string Url
		{
			get { return _url; }
			set { _url = value; }
		}

		/// <summary>
		/// 邮箱
		/// </summary>
		public string Mail
		{
			get { return _mail; }
			set { _mail = value; }
		}

		/// <summary>
		/// 发布日期
		/// </summary>
		public DateTime PublicDate
		{
			get { return _publicDate; }
			set { _publicDate = value; }
		}

		/// <summary>
		/// 图片名
		/// </summary>
		public string Image
		{
			get { return _image; }
			set { _image = value; }
		}

		#endregion

		#region member fields

		/// <summary>
		/// The string fields start as null.
		/// </summary>
		private string _path,_name,_designer,_url,_mail,_image;
		private DateTime _publicDate;

		#endregion
	}
}
