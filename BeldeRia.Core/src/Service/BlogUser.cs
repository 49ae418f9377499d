/*
 * Wraps the user data provider to count, fetch, page, search, insert, update and delete blog
 * users, and fills in related objects that the raw rows do not carry. Single-user lookups attach
 * both the user group and the user-info row. List methods attach only the group, which comes from
 * UserType's cached list. Insert and Delete run in one provider transaction that also adjusts the
 * site-wide user count in the state record, so the rows and the counter change together or not at
 * all. String filters pass through SqlEncode before they reach the provider.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Utils;

namespace BeldeRia.Core.Service
{
    /// <summary>
    /// 封装了用户相关的扩展操作.
    /// </summary>
    public static class BlogUser
    {
        /// <summary>
        /// 获取指定条件下的博客用户的数量.
        /// </summary>
        /// <param name="provider">数据驱动接口.</param>
        /// <returns>数据库符合条件的总数量.</returns>
        public static int Count(IDbProvider provider)
        {
            // Unfiltered total, passed straight through to the user provider.
            return ProviderManager.Factory.User.Count(provider);
        }

        /// <summary>
        /// 获取指定条件下的博客用户的数量.
        /// </summary>
        /// <param name="provider">数据驱动接口.</param>
        /// <param name="typeid">用户组的ID.</param>
        /// <returns>数据库符合条件的总数量.</returns>
        public static int Count(IDbProvider provider, int typeid)
        {
            // Counts only users whose typeid equals the given group id.
            return ProviderManager.Factory.User.CountForTypeID(provider, typeid);
        }

        /// <summary>
        /// 获取指定条件下的博客用户的数量.
        /// </summary>
        /// <param name="provider">数据驱动接口.</param>
        /// <param name="searchName">内容查询条件.</param>
        /// <returns>数据库符合条件的总数量.</returns>
        public static int Count(IDbProvider provider, string searchName)
        {
            // The search text is run through SqlEncode before it is passed on, as in every other
            // string lookup in this class.
            return ProviderManager.Factory.User.CountForSearch(provider, searchName.SqlEncode());
        }

        /// <summary>
        /// 获取指定ID的用户.
        /// </summary>
        /// <param name="provider">数据驱动接口.</param>
        /// <param name="id">User ID.</param>
        /// <returns>是lb_user的实例.</returns>
        public static lb_user Get(IDbProvider provider, int id)
        {
            lb_user user = ProviderManager.Factory.User.Get(provider, id);
            // An unknown id returns null with nothing attached, so callers must check before
            // reading usertype or userinfo.
            if (user == null)
                return null;
            // The group is read from UserType's cached list, so this costs no query once that list
            // is loaded. A typeid with no matching group leaves usertype null.
            user.usertype = UserType.Get(provider, user.typeid);
            // Only the single-user Get methods load userinfo. The paged list methods below leave
            // it as the provider returned it.
            user.userinfo = ProviderManager.Factory.UserInfo.GetFromUserID(provider, user.id);
            return user;
        }

        /// <summary>
        /// 获取指定名字的用户.
        /// </summary>
        /// <param name="provider">数据驱动接口.</param>
        /// <param name="name">User ID.</param>
        /// <returns>是lb_user的实例.</returns>
        public static lb_user Get(IDbProvider provider, string name)
        {
            // Same enrichment as the id overload, but the lookup is by encoded name.
            lb_user user = ProviderManager.Factory.User.Get(provider, name.SqlEncode());
            if (user == null)
                return null;
            user.usertype = UserType.Get(provider, user.typeid);
            user.userinfo = ProviderManager.Factory.UserInfo.GetFromUserID(provider, user.id);
            return user;
        }

        /// <summary>
        /// 未登陆的默认用户.
        /// </summary>
        /// <param name="provider">数据库驱动接口.</param>
        /// <returns>默认用户.</returns>
        public static lb_user Default(IDbProvider provider)
        {
            // Builds an in-memory guest user. Nothing is read from or written to the user table.
            lb_user user = new lb_user();
            // The guest uses id -1 and group 1. Group 1 is also the group UserType.GetDefault
            // returns.
            user.id = -1;
            user.name = "游客";
            user.password = string.Empty;
            user.postnum = 0;
            user.typeid = 1;
            // An empty userinfo object is supplied so code that reads user.userinfo gets an object
            // rather than null.
            user.userinfo = new lb_userinfo();
            user.usertype = UserType.Get(provider, user.typeid);
            return user;
        }

        /// <summary>
        /// 获取指定条件下的博客用户的列表.
        /// </summary>
        /// <param name="provider">数据驱动接口.</param>
        /// <param name="pageSize">每页大小.</param>
        /// <param name="currentPage">当前页码.</param>
        /// <returns>数据列表.</returns>
        public static IList<lb_user> Get(IDbProvider provider, int pageSize, int currentPage)
        {
            // Page of users from the provider. Only usertype is attached afterwards; userinfo is
            // not loaded per user.
            IList<lb_user> list = ProviderManager.Factory.User.Get(provider, pageSize, currentPage);
            foreach (lb_user current in list)
            {
                // Each lookup is an in-memory search of UserType's cached list, so a page of N
                // users adds no N extra group queries.
                current.usertype = UserType.Get(provider, current.typeid);
            }
            return list;
        }

        /// <summary>
        /// 获取指定条件下的博客用户的列表.
        /// </summary>
        /// <param name="provider">数据驱动接口.</param>
        /// <param name="pageSize">每页大小.</param>
        /// <param name="currentPage">当前页码.</param>
        /// <returns>数据列表.</returns>
        public static IList<lb_user> GetAll(IDbProvider provider, int pageSize, int currentPage)
        {
            // Same enrichment as Get; the only difference is which provider method chooses the
            // rows.
            IList<lb_user> list = ProviderManager.Factory.User.GetAll(provider, pageSize, currentPage);
            foreach (lb_user current in list)
            {
                current.usertype = UserType.Get(provider, current.typeid);
            }
            return list;
        }

        /// <summary>
        /// 根据用户组ID取出相应的用户.
        /// </summary>
        /// <param name="provider">数据驱动接口.</param>
        /// <param name="typeid">用户组的ID.</param>
        /// <param name="pageSize">页大小.</param>
        /// <param name="currentPage">当前页.</param>
        /// <returns>集合列表.</returns>
        public static IList<lb_user> Get(IDbProvider provider, int typeid, int pageSize, int currentPage)
        {
            // Rows are filtered by group id and then paged by the provider.
            IList<lb_user> list = ProviderManager.Factory.User.Get(provider, typeid, pageSize, currentPage);
            foreach (lb_user current in list)
            {
                current.usertype = UserType.Get(provider, current.typeid);
            }
            return list;
        }

        /// <summary>
        /// 根据查询条件搜索用户.
        /// </summary>
        /// <param name="provider">数据驱动接口.</param>
        /// <param name="searchName">内容查询条件.</param>
        /// <param name="pageSize">每页大小.</param>
        /// <param name="currentPage">当前页码.</param>
        /// <returns>数据列表.</returns>
        public static IList<lb_user> Search(IDbProvider provider, string searchName, int pageSize, int currentPage)
        {
            // Encoded search text, paged, with each result given its group.
            IList<lb_user> list = ProviderManager.Factory.User.Search(provider, searchName.SqlEncode(), pageSize, currentPage);
            foreach (lb_user current in list)
            {
                current.usertype = UserType.Get(provider, current.typeid);
            }
            return list;
        }

        /// <summary>
        /// 根据查询条件搜索用户,无论其是否在审查中.
        /// </summary>
        /// <param name="provider">数据驱动接口.</param>
        /// <param name="searchName">内容查询条件.</param>
        /// <param name="pageSize">每页大小.</param>
        /// <param name="currentPage">当前页码.</param>
        /// <returns>数据列表.</returns>
        public static IList<lb_user> SearchAll(IDbProvider provider, string searchName, int pageSize, int currentPage)
        {
            // Per its summary, this includes users under review. The filtering difference lives in
            // the provider's SearchAll.
            IList<lb_user> list = ProviderManager.Factory.User.SearchAll(provider, searchName.SqlEncode(), pageSize, currentPage);
            foreach (lb_user current in list)
            {
                current.usertype = UserType.Get(provider, current.typeid);
            }
            return list;
        }

        /// <summary>
        /// 添加新用户.
        /// </summary>
        /// <param name="provider">数据库驱动接口.</param>
        /// <param name="user">要添加的lb_user实例.</param>
        public static void Insert(IDbProvider provider, lb_user user)
        {
            // The transaction opens before any write, so the user row, its info row and the
            // usernum counter commit or roll back as one unit.
            provider.BeginTransaction();
            try
            {
                // The id returned by the user insert is copied into userinfo.userid, linking the
                // info row to the new user. user.userinfo must be non-null here; otherwise the
                // exception rolls everything back.
                int newid = ProviderManager.Factory.User.Insert(provider, user);
                user.userinfo.userid = newid;
                ProviderManager.Factory.UserInfo.Insert(provider, user.userinfo);
                // Read-modify-write of the shared state record inside the same transaction.
                // usernum goes up by exactly one per inserted user.
                lb_state state = BeldeRia.Core.Service.State.Get(provider);
                state.usernum++;
                BeldeRia.Core.Service.State.Update(provider, state);
                provider.Commit();
            }
            catch (Exception e)
            {
                // Rolls back first, then rethrows with the original exception kept as
                // InnerException.
                provider.Rollback();
                throw new Exception("添加新用户失败.", e);
            }
        }

        /// <summary>
        /// 更新用户资料.
        /// </summary>
        /// <param name="provider">数据库驱动接口.</param>
        /// <param name="user">要更新的lb_user实例.</param>
        public static void Update(IDbProvider provider, lb_user user)
        {
            // The user row and the info row are updated in one transaction.
            provider.BeginTransaction();
            try
            {
                ProviderManager.Factory.User.Update(provider, user);
                // When userinfo is null, only the user row is written. Callers can use this to
                // change the user row alone.
                if (user.userinfo != null)
                    ProviderManager.Factory.UserInfo.Update(provider, user.userinfo);
                provider.Commit();
            }
            catch (Exception e)
            {
                provider.Rollback();
                throw new Exception("修改用户资料失败.", e);
            }
        }

        /// <summary>
        /// 删除指定用户.
        /// </summary>
        /// <param name="provider">数据库驱动接口.</param>
        /// <param name="id">要删除的用户ID.</param>
        public static void Delete(IDbProvider provider, int id)
        {
            provider.BeginTransaction();
            try
            {
                // Removes the user row, then the info row with that user id, then lowers usernum
                // by one. All three steps are inside the transaction.
                ProviderManager.Factory.User.Delete(provider, id);
                ProviderManager.Factory.UserInfo.DeleteFromUserID(provider, id);
                lb_state state = BeldeRia.Core.Service.State.Get(provider);
                state.usernum--;
                BeldeRia.Core.Service.State.Update(provider, state);
                provider.Commit();
            }
            catch (Exception e)
            {
                // On any failure, none of the three changes persist.
                provider.Rollback();
                throw new Exception("删除用户错误.", e);
            }
        }
    }
}
