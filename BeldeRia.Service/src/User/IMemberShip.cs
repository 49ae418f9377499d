/*
 * Disposable membership contract exposing the current user, token and cookie string, with cookie
 * read/write, login, logout, full-user loading and user-name checks.
 */
using System;
using BeldeRia.Data;
using BeldeRia.Entity;

namespace BeldeRia.Service.User
{
    public interface IMembership : IDisposable
    {
        /// <summary>
        /// Has a setter, so callers can assign the provider after construction.
        /// </summary>
        IDbProvider Provider { get; set; }
        lb_user User { get; }
        IAuthority Authority { get; }
        string CookieString { get; }
        void Read();
        void Write();
        void Write(DateTime expressTime);
        void LoadFull();
        //用户登录操作
        bool Login(string username, string password);
        bool Login(string username, string password, DateTime loginTime);
        void Logout();
        //检测用户名。
        bool CheckUser(string username);
    }
}
