/*
 * Caches all user groups in one static read-only list guarded by a lock. The list is loaded on
 * first Get, reloaded after Update and cleared after Insert and Delete. Lookups by id or name
 * search the cached list. Delete refuses groups 1 to 3, moves the deleted group's users to group 2
 * and then removes the group, all in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;

namespace BeldeRia.Core.Service
{
    public static class UserType
    {
        /// <summary>
        /// Null means not loaded yet. Get loads the list on demand.
        /// </summary>
        static IList<lb_usertype> usertypeList = null;

        /// <summary>
        /// Guards every read and replacement of usertypeList.
        /// </summary>
        static object lockObject = new object();
        
        /// <summary>
        /// 加载所有用户组记录并缓存
        /// </summary>
        public static void Load(IDbProvider provider)
        {
            lock (lockObject)
            {
                // AsReadOnly stops callers from adding or removing entries in the shared cached
                // list.
                usertypeList = (ProviderManager.Factory.UserType.Get(provider) as List<lb_usertype>).AsReadOnly();
            }
        }

        public static IList<lb_usertype> Get(IDbProvider provider)
        {
            lock (lockObject)
            {
                // Load takes the same lock. C# locks are re-entrant on the same thread, so the
                // nested lock does not block.
                if (usertypeList == null) Load(provider);
                return usertypeList;
            }
        }

        public static lb_usertype Get(IDbProvider provider, int id)
        {
            // Returns null when no group has that id.
            return Get(provider).FirstOrDefault(ut => ut.id == id);
        }

        public static lb_usertype Get(IDbProvider provider, string name)
        {
            return Get(provider).FirstOrDefault(ut => ut.name == name);
        }

        public static lb_usertype GetDefault(IDbProvider provider)
        {
            // Group 1 is the default group, the same one BlogUser.Default gives its guest user.
            return Get(provider, 1);
        }
        
        public static void Update(IDbProvider provder, lb_usertype usertype)
        {
            ProviderManager.Factory.UserType.Update(provder, usertype);
            // Reloads the list immediately, rather than clearing it like Insert and Delete.
            Load(provder);
        }

        public static void Delete(IDbProvider provider,int id)
        {
            // Groups 1, 2 and 3 can never be deleted. The check runs before any transaction is
            // opened.
            if (id == 1 || id == 2 || id == 3)
                throw new Exception("该用户组不允许删除.");

            provider.BeginTransaction();

            try
            {
                IList<lb_user> list=ProviderManager.Factory.User.GetFromTypeID(provider, id);
                foreach (var user in list)
                {
                    // Users are moved to group 2 before the group row is deleted, so no user is
                    // left pointing at a missing group.
                    user.typeid = 2;// 2-一般用户.
                    ProviderManager.Factory.User.Update(provider, user);
                }
                
                ProviderManager.Factory.UserType.Delete(provider, id);

                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();
                // The group name in the error message comes from the cache, and falls back to the
                // numeric id.
                var usertype = Get(provider, id);
                throw new Exception(string.Format("删除用户组{0}失败.", usertype != null ? usertype.name : id.ToString()), ex);
            }
            
            Remove();
        }

        public static void Insert(IDbProvider provider, lb_usertype usertype)
        {
            ProviderManager.Factory.UserType.Insert(provider, usertype);
            // Inserts the group, then clears the cached list. The next Get reloads it from the
            // database.
            Remove();
        }
        
        public static void Remove()
        { 
            lock (lockObject)
            {
                // Clearing to null makes the next Get reload from the database.
                usertypeList = null;
            }
        }
    }

}
