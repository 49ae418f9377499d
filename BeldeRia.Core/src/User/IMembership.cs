/*
 * Declares a disposable membership session that holds a settable IDbProvider, the current user and
 * authority, and cookie text. Login reports its outcome as a bool.
 */
using System;
using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;

namespace BeldeRia.Core.User
{
    public interface IMembership:IDisposable
    {
        IDbProvider Provider { get; set; }
        lb_user User { get; }
        IAuthority Authority { get; }
        string CookieString { get; }

        void Read();
        void Write();
        /// <summary>
        /// This overload of Write takes an explicit DateTime.
        /// </summary>
        void Write(DateTime expressTime);

        void LoadFull();

        bool Login(string username,string password);
        /// <summary>
        /// This overload of Login adds an explicit login time.
        /// </summary>
        bool Login(string username,string password,DateTime loginTime);
        void Logout();
        bool CheckUser(string username);
    }
}
