/*
 * Provides user operations over the data layer: counts, lookups that attach the user type and
 * profile, an in-memory guest account, paged lists with the user type attached, and insert, update
 * and delete. Name and search text pass through Text.SqlEncode before reaching the data layer.
 * Insert and Delete run in one provider transaction that also moves State.usernum by one. Any
 * failure in insert, update or delete is rolled back and rethrown wrapped with a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Entity;
using BeldeRia.Data;
using BeldeRia.Service;
using BeldeRia.Utility;

namespace BeldeRia.Service {
    public static class BlogUser {
        public static int Count(IDbProvider provider) {
            return ProviderManager.Factory.User.Count(provider);
        }
        public static int Count(IDbProvider provider, int typeid) {
            return ProviderManager.Factory.User.CountForTypeID(provider, typeid);
        }
        public static int Count(IDbProvider provider, string searchName) {
            // searchName is encoded the same way as in Search and SearchAll.
            return ProviderManager.Factory.User.CountForSearch(provider, Text.SqlEncode(searchName));
        }

        public static lb_user Get(IDbProvider provider, int id) {
            lb_user user = ProviderManager.Factory.User.Get(provider, id);
            // A missing user returns null before any type or profile lookup.
            if (user == null) {
                return null;
            }
            user.usertype = UserType.Get(provider, user.typeid);
            user.userinfo = ProviderManager.Factory.UserInfo.GetFromUserID(provider, user.id);

            return user;
        }
        public static lb_user Get(IDbProvider provider, string name) {
            // The name is encoded before the lookup, and the profile is then fetched by the loaded
            // row's id.
            lb_user user = ProviderManager.Factory.User.Get(provider, Text.SqlEncode(name));
            if (user == null) {
                return null;
            }
            user.usertype = UserType.Get(provider, user.typeid);
            user.userinfo = ProviderManager.Factory.UserInfo.GetFromUserID(provider, user.id);

            return user;
        }
        public static lb_user Default(IDbProvider provider) {
            lb_user user = new lb_user();
            // The guest is built fresh and never stored: id -1, typeid 1, an empty profile, and a
            // user type read through UserType.Get for type 1.
            user.id = -1;
            user.name = "游客";
            user.password = string.Empty;
            user.postnum = 0;
            user.typeid = 1;
            user.userinfo = new lb_userinfo();
            user.usertype = UserType.Get(provider, user.typeid);

            return user;
        }
        /// <summary>
        /// 获得用户
        /// </summary>
        /// <param name="provider">数据库提供程序</param>
        /// <param name="pageSize">每页返回数</param>
        /// <param name="currentPage">当前页数</param>
        /// <returns></returns>
        public static IList<lb_user> Get(IDbProvider provider, int pageSize, int currentPage) {
            IList<lb_user> users = ProviderManager.Factory.User.Get(provider, pageSize, currentPage);
            foreach (var user in users) {
                // One UserType.Get call per row; userinfo is not loaded for list results.
                user.usertype = UserType.Get(provider, user.typeid);
            }
            return users;
        }

        public static IList<lb_user> GetAll(IDbProvider provider, int pageSize, int currentPage) {
            IList<lb_user> users = ProviderManager.Factory.User.GetAll(provider, pageSize, currentPage);
            foreach (var user in users) {
                user.usertype = UserType.Get(provider, user.typeid);
            }
            return users;
        }

        public static IList<lb_user> Get(IDbProvider provider, int typeid, int pageSize, int currentPage) {
            IList<lb_user> users = ProviderManager.Factory.User.Get(provider, typeid, pageSize, currentPage);
            foreach (var user in users) {
                user.usertype = UserType.Get(provider, user.typeid);
            }
            return users;
        }

        public static IList<lb_user> Search(IDbProvider provider, string searchName, int pageSize, int currentPage) {
            IList<lb_user> users = ProviderManager.Factory.User.Search(provider, Text.SqlEncode(searchName), pageSize, currentPage);
            foreach (var user in users) {
                user.usertype = UserType.Get(provider, user.typeid);
            }
            return users;
        }

        public static IList<lb_user> SearchAll(IDbProvider provider, string searchName, int pageSize, int currentPage) {
            IList<lb_user> users = ProviderManager.Factory.User.SearchAll(provider, Text.SqlEncode(searchName), pageSize, currentPage);
            foreach (var user in users) {
                user.usertype = UserType.Get(provider, user.typeid);
            }
            return users;
        }

        public static void Insert(IDbProvider provider, lb_user user) {
            provider.BeginTransaction();
            try {
                // The id returned for the new user is copied into userinfo.userid before the
                // profile row is inserted, so user.userinfo must be non-null; a null profile
                // throws, is rolled back and is wrapped.
                int id = ProviderManager.Factory.User.Insert(provider, user);
                user.userinfo.userid = id;
                ProviderManager.Factory.UserInfo.Insert(provider, user.userinfo);
                var state = State.Get(provider);
                // The global user count rises in the same transaction as the user and profile
                // rows.
                state.usernum += 1;
                State.Update(provider, state);
                provider.Commit();
            } catch (Exception exc) {
                provider.Rollback();
                throw new Exception("添加新用户失败.", exc);
            }
        }

        public static void Update(IDbProvider provider, lb_user user) {
            provider.BeginTransaction();
            try {
                ProviderManager.Factory.User.Update(provider, user);
                // A null userinfo updates only the user row.
                if (user.userinfo != null) {
                    ProviderManager.Factory.UserInfo.Update(provider, user.userinfo);
                }
                provider.Commit();
            } catch (Exception exc) {
                provider.Rollback();
                throw new Exception("修改用户资料失败.", exc);
            }
        }

        public static void Delete(IDbProvider provider, int id) {
            provider.BeginTransaction();
            try {
                // Removes the user and its profile row, then lowers usernum by one, all in one
                // transaction.
                ProviderManager.Factory.User.Delete(provider, id);
                ProviderManager.Factory.UserInfo.DeleteFromUserID(provider, id);

                var state = State.Get(provider);
                state.usernum -= 1;
                State.Update(provider, state);

                provider.Commit();
            } catch (Exception exc) {
                provider.Rollback();
                throw new Exception("删除用户错误.", exc);
            }
        }
    }
}
