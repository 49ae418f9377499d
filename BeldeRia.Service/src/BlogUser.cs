/*
 * Exposes user data to the service layer: counts, single and paged lookups, a guest account, and
 * transactional insert, update and delete. Single lookups attach the user type and the profile,
 * while paged lookups attach only the user type. Lookups by name and all searches pass their text
 * through Text.SqlEncode first. Insert and Delete keep State.usernum in step inside the same
 * transaction, and on any exception the work is rolled back and a new Exception carrying the
 * original as InnerException is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Entity;
using BeldeRia.Data;
using BeldeRia.Utility;

namespace BeldeRia.Service
{
    public static class BlogUser
    {
        /// <summary>
        /// 用户总数
        /// </summary>
        public static int Count(IDbProvider provider)
        {
            return ProviderManager.Factory.User.Count(provider);
        }

        /// <summary>
        /// 指定类型的用户总数
        /// </summary>
        public static int Count(IDbProvider provider, int typeid)
        {
            return ProviderManager.Factory.User.CountForTypeID(provider, typeid);
        }

        /// <summary>
        /// 符合搜索条件的用户总数
        /// </summary>
        public static int Count(IDbProvider provider, string searchName)
        {
            // Encodes searchName exactly as Search and SearchAll do.
            return ProviderManager.Factory.User.CountForSearch(provider, Text.SqlEncode(searchName));
        }

        /// <summary>
        /// 得填ID号得到用户
        /// </summary>
        /// <param name="id">id号</param>
        public static lb_user Get(IDbProvider provider, int id)
        {
            lb_user user = ProviderManager.Factory.User.Get(provider, id);
            // No row for id gives null; the type and profile are fetched only for a found user.
            if (user == null)
                return null;
            user.usertype = UserType.Get(provider, user.typeid);
            user.userinfo = ProviderManager.Factory.UserInfo.GetFromUserID(provider, user.id);
            return user;
        }

        /// <summary>
        /// 得到指定名称的用户
        /// </summary>
        public static lb_user Get(IDbProvider provider, string name)
        {
            // The encoded name drives the lookup, and the profile is then fetched by the loaded
            // user's id.
            lb_user user = ProviderManager.Factory.User.Get(provider, Text.SqlEncode(name));
            if (user == null)
                return null;
            user.usertype = UserType.Get(provider, user.typeid);
            user.userinfo = ProviderManager.Factory.UserInfo.GetFromUserID(provider, user.id);
            return user;
        }

        /// <summary>
        /// 得到系统默认的用户
        /// </summary>
        public static lb_user Default(IDbProvider provider)
        {
            // Built fresh on each call and never saved: id -1 and typeid 1, an empty lb_userinfo
            // so userinfo is an object rather than null, and usertype loaded for type 1.
            lb_user defaultUser = new lb_user();
            defaultUser.id = -1;
            defaultUser.name = "游客";
            defaultUser.password = string.Empty;
            defaultUser.postnum = 0;
            defaultUser.typeid = 1;
            defaultUser.userinfo = new lb_userinfo();
            defaultUser.usertype = UserType.Get(provider, defaultUser.typeid);

            return defaultUser;
        }

        /// <summary>
        /// 得到指定数目的用户
        /// </summary>
        /// <param name="pageSize">返回数量</param>
        /// <param name="currentPage">页码</param>
        public static IList<lb_user> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // pageSize and currentPage pass through unchanged, so paging is done by the data
            // layer.
            IList<lb_user> userList = ProviderManager.Factory.User.Get(provider, pageSize, currentPage);
            foreach (lb_user user in userList)
            {
                // Each row triggers its own UserType.Get call; userinfo stays as the data layer
                // returned it.
                user.usertype = UserType.Get(provider, user.typeid);
            }
            return userList;
        }

        public static IList<lb_user> GetAll(IDbProvider provider, int pageSize, int currentPage)
        {
            // Same type enrichment as the paged Get; which rows GetAll returns is decided in the
            // data layer.
            IList<lb_user> userList = ProviderManager.Factory.User.GetAll(provider, pageSize, currentPage);
            foreach (lb_user user in userList)
            {
                user.usertype = UserType.Get(provider, user.typeid);
            }
            return userList;
        }

        /// <summary>
        /// 得到指定类型的用户
        /// </summary>
        public static IList<lb_user> Get(IDbProvider provider, int typeid, int pageSize, int currentPage)
        {
            IList<lb_user> userList = ProviderManager.Factory.User.Get(provider, typeid, pageSize, currentPage);
            foreach (lb_user user in userList)
            {
                user.usertype = UserType.Get(provider, user.typeid);
            }
            return userList;
        }

        /// <summary>
        /// 得到指定数目与搜索条件的成员
        /// </summary>
        public static IList<lb_user> Search(IDbProvider provider, string searchName, int pageSize, int currentPage)
        {
            IList<lb_user> userList = ProviderManager.Factory.User.Search(provider, Text.SqlEncode(searchName), pageSize, currentPage);
            foreach (lb_user user in userList)
            {
                user.usertype = UserType.Get(provider, user.typeid);
            }
            return userList;
        }

        public static IList<lb_user> SearchAll(IDbProvider provider, string searchName, int pageSize, int currentPage)
        {
            // Differs from Search only in the data-layer method it calls.
            IList<lb_user> userList = ProviderManager.Factory.User.SearchAll(provider, Text.SqlEncode(searchName), pageSize, currentPage);
            foreach (lb_user user in userList)
            {
                user.usertype = UserType.Get(provider, user.typeid);
            }
            return userList;
        }

        /// <summary>
        /// 插入用户
        /// </summary>
        public static void Insert(IDbProvider provider, lb_user user)
        {
            provider.BeginTransaction();
            try
            {
                // User.Insert returns the new row's id, which links the profile row inserted next.
                int userID = ProviderManager.Factory.User.Insert(provider, user);

                // Needs a non-null user.userinfo; otherwise this line throws and the catch rolls
                // back the user row.
                user.userinfo.userid = userID;
                //插入用户信息
                ProviderManager.Factory.UserInfo.Insert(provider, user.userinfo);

                //增加统计
                lb_state state = State.Get(provider);
                // usernum is written in the same transaction as the user and profile rows, so both
                // commit or roll back together.
                state.usernum += 1;
                State.Update(provider, state);

                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();
                // The wrapper's InnerException holds the original error.
                throw new Exception("添加新用户失败.", ex);
            }
        }

        /// <summary>
        /// 修改用户
        /// </summary>
        public static void Update(IDbProvider provider, lb_user user)
        {
            provider.BeginTransaction();
            try
            {
                //更新user
                ProviderManager.Factory.User.Update(provider, user);

                // A null userinfo leaves the profile row untouched.
                if (user.userinfo != null)
                {
                    //更新userinfo
                    ProviderManager.Factory.UserInfo.Update(provider, user.userinfo);
                }
                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();
                throw new Exception("修改用户资料失败.", ex);
            }
        }

        public static void Delete(IDbProvider provider, int id)
        {
            provider.BeginTransaction();
            try
            {
                // The user and profile rows are both removed before the count is lowered, all in
                // one transaction.
                ProviderManager.Factory.User.Delete(provider, id);
                ProviderManager.Factory.UserInfo.DeleteFromUserID(provider, id);

                lb_state state = State.Get(provider);
                // usernum drops by one on each call.
                state.usernum -= 1;
                State.Update(provider, state);

                provider.Commit();
            }
            catch (Exception ex)
            {
                provider.Rollback();
                throw new Exception("删除用户错误.", ex);
            }
        }
    }
}
