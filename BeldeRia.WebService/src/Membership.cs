/*
 * Exposes SOAP web methods that check a username and password through the inherited Membership
 * object and map the logged-in user into web-service entity types, returning null when login
 * fails. Roles are looked up by id through the base Provider, and a user can also be rebuilt from
 * a base64 cookie string.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.ComponentModel;

using BeldeRia.Core.Service;
using BeldeRia.Core.WebService;
using BeldeRia.Core.WebService.Entities;
using BeldeRia.Core.User;

namespace BeldeRia.WebService
{
    [WebService(Namespace = "http://blog.example/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class Membership : BaseService
    {
        [WebMethod]
        public User GetUser(string username, string password)
        {
            BeldeRia.Core.WebService.Entities.User user = null;

            // Login has to succeed before this.Membership.User is read, because that same
            // Membership instance carries the logged-in user into the fill.
            if (this.Membership.Login(username, password))
            {
                user = new BeldeRia.Core.WebService.Entities.User();
                user.FillWithDbEntity(this.Membership.User);
            }

            return user;
        }

        [WebMethod]
        public FullUser GetFullUser(string username, string password)
        {
            BeldeRia.Core.WebService.Entities.FullUser user = null;

            if (this.Membership.Login(username, password))
            {
                user = new BeldeRia.Core.WebService.Entities.FullUser();
                // Called between Login and the fill, since the fill reads User.userinfo alongside
                // User.
                this.Membership.LoadFull();
                user.FillWithDbEntity(this.Membership.User, this.Membership.User.userinfo);
            }

            return user;
        }

        [WebMethod]
        public Role GetRole(int roleid)
        {
            BeldeRia.Core.Entities.lb_usertype role = BeldeRia.Core.Service.UserType.Get(Provider, roleid);
            // An unknown role id gives the caller null rather than an empty Role.
            if (role == null)
                return null;

            Role wsRole = new Role();
            wsRole.FillWithDbEntity(role);

            return wsRole;
        }

        [WebMethod]
        public User GetUserFromCookie(string cookieString)
        {
            // Any exception from decryption or mapping is swallowed, and control falls through to
            // return null, so a malformed cookie string looks the same as no user.
            try
            {
                BeldeRia.Core.Entities.lb_user user = SecurityCookie.DecryptFromBase64(cookieString);

                BeldeRia.Core.WebService.Entities.User wsUser = new BeldeRia.Core.WebService.Entities.User();
                wsUser.FillWithDbEntity(user);

                return wsUser;
            }
            catch
            {

            }
            return null;
        }

        [WebMethod]
        public string GetSystemCookieName()
        {
            // This is the same cookie name that UserMembership uses.
            return UserMembership.cookieName;
        }

    }
}
