/*
 * Guards admin controller actions in two stages, reading the admin membership from the controller
 * it runs on. When IsManager is set, which is the default, a user without AdminLink is redirected
 * to the blog index. When Role is non-empty, the role is looked up in the authority's code string,
 * and a failed check replaces the result with the shared "message" view. Both checks run in order.
 * If both fail, the message view overwrites the redirect, because the second assignment to Result
 * wins. The controller must derive from AdminBaseController for the membership cast to work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;

namespace BeldeRia.Service.Mvc
{
    /// <summary>
    /// 基于BeldeRia Admin认验证方式的认证 
    /// </summary>
    public sealed class ManagerAuthorizeAttribute
        : FilterAttribute, IAuthorizationFilter
    {
        /// <summary>
        /// Empty by default (parameterless constructor), which turns the role check off entirely.
        /// </summary>
        private string role;
        private bool isManager = true;
        public bool IsManager
        {
            get { return isManager; }
            set { isManager = value; }
        }

        public string Role
        {
            get { return role; }
            set { role = value; }
        }

        public ManagerAuthorizeAttribute()
        {
            role = string.Empty;
        }
        public ManagerAuthorizeAttribute(string role)
        {
            this.role = role;
        }

        public ManagerAuthorizeAttribute(string role, bool isManager)
        {
            this.role = role;
            this.isManager = isManager;
        }
        /// <summary>
        /// ToCode yields pipe-separated name=value pairs. For example, "edit=True|delete=False"
        /// with role "edit" selects "True" and passes. The value is compared exactly, so "true" or
        /// "True " denies. A missing role denies, and a role listed twice makes Single throw.
        /// </summary>
        private bool CheckRole(User.IAuthority authory)
        {
            string code = authory.ToCode();
            string[] codes = code.Split('|');
            IEnumerable<string> v = from t in codes
                    where t.Trim().Split('=')[0] == role
                    select t.Split('=')[1] ;
            if(v.Count()>0)
            {
                if (v.Single() == "True")
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }
        #region IAuthorizationFilter 成员

        public void OnAuthorization(AuthorizationContext filterContext)
        {
            // The cast assumes an AdminBaseController. On any other controller the expression
            // yields null and the next line fails.
            var membership = ((filterContext.Controller as AdminBaseController).Membership as
                User.AdminMembership);
            if (isManager && !(membership.Authority as User.Authority).AdminLink)
            {
                filterContext.Result =  new RedirectToRouteResult(
                    new RouteValueDictionary(new { controller = "blog", action = "index", id = "1" }));
            }
            // Runs even after the redirect above has been set, so a role failure shows the message
            // view instead of redirecting.
            if (!string.IsNullOrEmpty(role) && !CheckRole(membership.Authority))
            {

                var message = new MessageEntity();
                message.Title = "权限错误";
                message.Content = "对不起,您无权进行该操作,请返回继续,如有疑问,请联系系统管理员.";
                message.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
                message.Icon = MessageIcon.Error;
                (filterContext.Controller as Controller).ViewData.Model = message;
                var viewResult = new ViewResult();
                viewResult.ViewData = (filterContext.Controller as Controller).ViewData;
                viewResult.ViewName = "message";
                filterContext.Result = viewResult;
            }

        }

        #endregion
    }
}
