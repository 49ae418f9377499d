/*
 * Web-service form of a user type. It carries the competence string both raw as Code and parsed as
 * an Authority. The two are kept in step only when callers use the conversion methods.
 */
using System;
using BeldeRia.Entity;
using BeldeRia.Service.User;

namespace BeldeRia.Service.WebService.Entities
{
	[Serializable]
	public class Role
	{
		#region properties
		/// <summary>
		/// 角色唯一编号
		/// </summary>
		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// 角色名称
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// 角色简介
		/// </summary>
		public string Intro
		{
			get { return _intro; }
			set { _intro = value; }
		}

		/// <summary>
		/// 代码(权限串行字符串)
		/// </summary>
		public string Code
		{
			get { return _code; }
			set { _code = value; }
		}

		public Authority authority
		{
			get { return _authority; }
			set { _authority = value; }
		}

		#endregion

		#region ctors

		public Role()
		{ }

		#endregion

		/// <summary>
		/// Sets both forms from the stored entity and always replaces authority with a freshly
		/// parsed one.
		/// </summary>
		public virtual void FillWithDbEntity( lb_usertype type )
		{
			ID = type.id;
			Name = type.name;
			Intro = type.intro;
			Code = type.competence;
			authority = new Authority();
			authority.Fill( type.competence );
		}

		/// <summary>
		/// Parses Code into authority and creates one first if none exists.
		/// </summary>
		public void ConvertCodeToAuthorty()
		{
			if( authority == null )
				authority = new Authority();
			authority.Fill( Code );
		}

		/// <summary>
		/// Requires authority to be set and serialises it back into Code.
		/// </summary>
		public void ConvertAuthortyToCode()
		{
			if( authority == null )
				throw new ArgumentNullException( "authortity" );
			Code = authority.ToCode();
		}

		/// <summary>
		/// Copies Code, not authority, so call ConvertAuthortyToCode first if the authority has
		/// changed.
		/// </summary>
		public lb_usertype ToEntity()
		{
			return new lb_usertype { id = ID , intro = Intro , name = Name , competence = Code };
		}

		#region member fields
		private int _id;
		private string _name;
		private string _intro;
		private string _code;
		private Authority _authority;
		#endregion
	}
}
