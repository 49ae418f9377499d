/*
 * Caches the list of user groups in a static read-only field. The list is loaded on first use from
 * the data factory and shared by every caller and request. Lookups by id or by name scan that
 * cached list. Writes go to the database first; Update then reloads the cache at once, while
 * Insert and Delete drop it so the next Get reloads it. One lock object guards loading and
 * clearing.
 */
using System.Collections.Generic;
using BeldeRia.Data;
using BeldeRia.Entity;
using System.Linq;

namespace BeldeRia.Service
{
	/// <summary>
	/// 用户组操作类
	/// </summary>
	public static class UserType
	{
		#region 数据及方法
		/// <summary>
		/// 用户组列表
		/// </summary>
		private static IList<lb_usertype> usertypeList = null;
		/// <summary>
		/// Guards both loading and clearing of usertypeList. Get takes this lock and then calls
		/// Load, which takes it again on the same thread, and Monitor allows that.
		/// </summary>
		private static object lockObject = new object();

		/// <summary>
		/// 加载数据
		/// </summary>
		public static void Load(IDbProvider provider)
		{
			lock (lockObject)
			{
				// The factory result must be a List<lb_usertype>; for any other type the as cast
				// gives null and AsReadOnly throws. The read-only wrapper keeps callers from
				// changing the shared cache.
				usertypeList = (ProviderManager.Factory.UserType.Get(provider) as List<lb_usertype>).AsReadOnly();
			}
		}

		/// <summary>
		/// 获取用户列表
		/// </summary>
		/// <returns></returns>
		public static IList<lb_usertype> Get(IDbProvider provider)
		{
			// The field is read once into a local, so a concurrent Remove cannot null it between
			// the check and the return. Only a null list takes the lock and reloads.
			IList<lb_usertype> list = usertypeList;
			if (list == null)
			{
				lock (lockObject)
				{
					Load(provider);
					list = usertypeList;
				}
			}
			return list;
		}

		/// <summary>
		/// 取得指定id的用户组信息
		/// </summary>
		/// <param name="provider"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public static lb_usertype Get(IDbProvider provider, int id)
		{
			// Returns null when no group has this id.
			return Get(provider).FirstOrDefault(ut => ut.id == id);
		}

		/// <summary>
		/// 获取指定名称的用户组信息
		/// </summary>
		/// <param name="provider"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static lb_usertype Get(IDbProvider provider, string name)
		{
			return Get(provider).FirstOrDefault(ut => ut.name == name);
		}

		/// <summary>
		/// 取得默认组
		/// </summary>
		public static lb_usertype GetDefault(IDbProvider provider)
		{
			// Group 1 is the default group, the same one Read uses for visitors without a cookie.
			return Get(provider,1);
		}
		#endregion

		#region 操作
		/// <summary>
		/// 修改用户组信息
		/// </summary>
		/// <param name="provder"></param>
		/// <param name="usertype"></param>
		public static void Update(IDbProvider provder, lb_usertype usertype)
		{
			ProviderManager.Factory.UserType.Update(provder, usertype);
			// Reloads at once so the very next lookup sees the change.
			Load(provder);
		}

		/// <summary>
		/// 删除指定用户组
		/// </summary>
		/// <param name="provider"></param>
		/// <param name="id"></param>
		public static void Delete(IDbProvider provider, int id)
		{
			// Groups 1, 2 and 3 cannot be deleted. Group 2 is also where members of a deleted
			// group are moved below.
			if (id == 1 || id == 2 || id == 3)
			{
				throw new System.Exception("该用户组不允许删除.");
			}
			provider.BeginTransaction();
			try
			{
				// Moving the members to group 2 and removing the group happen in one transaction,
				// so a failure rolls both back.
				IList<lb_user> userlist = ProviderManager.Factory.User.GetFromTypeID(provider, id);
				foreach (lb_user user in userlist)
				{
					user.typeid = 2;
					ProviderManager.Factory.User.Update(provider, user);
				}
				ProviderManager.Factory.UserType.Delete(provider, id);
				provider.Commit();
			}
			catch (System.Exception ex)
			{
				provider.Rollback();
				// The group name in the message comes from the cache, which still holds the group
				// because Remove runs only after a successful commit.
				throw new System.Exception(string.Format("删除用户组{0}失败.",Get(provider, id).name), ex);
			}
			// Clears the cache only after the commit, so the next Get reloads the list without the
			// deleted group.
			Remove();
		}

		/// <summary>
		/// 添加用户组
		/// </summary>
		/// <param name="provider"></param>
		/// <param name="usertype"></param>
		public static void Insert(IDbProvider provider, lb_usertype usertype)
		{
			ProviderManager.Factory.UserType.Insert(provider, usertype);
			// Dropping the cache rather than reloading it leaves the query to the next Get.
			Remove();
		}

		/// <summary>
		/// 删除缓存
		/// </summary>
		public static void Remove()
		{
			lock (lockObject)
			{
				usertypeList = null;
			}
		}
		#endregion
	}
}
