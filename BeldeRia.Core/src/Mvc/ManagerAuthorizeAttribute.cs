/*
 * MVC authorization filter that checks the current AdminMembership before an action runs. With
 * IsManager set, which is the default, a member whose Authority lacks AdminLink is redirected to
 * the blog index route. With a non-empty Role, the member's authority code must contain a
 * "role=True" entry, or the controller's "message" view is rendered with an error MessageEntity.
 * Setting filterContext.Result stops the action; when both checks fail, the message view replaces
 * the redirect because it is assigned last.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using BeldeRia.Core.Entities;
using BeldeRia.Core.Utils;
using BeldeRia.Core.User;

using System.Web.Routing;
namespace BeldeRia.Core.Mvc
{
    /// <summary>
    /// 验证是否有权限的过滤器
    /// </summary>
    public sealed class ManagerAuthorizeAttribute : FilterAttribute, IAuthorizationFilter
    {
        private bool isManager = true;

        private string role;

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
        public ManagerAuthorizeAttribute(string role,bool isManager)
        {
            this.role = role;
            this.isManager = isManager;
        }

        /// <summary>
        /// 判断是否具有指定权限
        /// </summary>
        /// <param name="authory">权限接口</param>
        private bool CheckRole(IAuthority authory)
        {
            // The parsing expects pipe-separated "name=value" pairs. For example,
            // "Post=True|Delete=False" gives two entries, and for role "Post" the query below
            // yields "True".
            string[] authorys = authory.ToCode().Split(new char[] { '|' });//切分权限
            // Only the key side is trimmed before it is compared with role; the value taken from
            // index 1 is used as split.
            var authoryA = from t in authorys
                           where t.Trim().Split(new char[] { '=' })[0] == role
                           select t.Split(new char[] { '=' })[1];//遍历切分权限
            if (authoryA.Count() > 0)//断言权限
            {
                // The value must equal true.ToString(), which is "True", compared
                // case-sensitively. Single throws if the role appears more than once in the code.
                if (authoryA.Single() == true.ToString()) return true;
                else return false;
            }
            else
            {
                return false;
            }
        }

        public void OnAuthorization(AuthorizationContext filterContext)
        {
            // The controller must derive from AdminBaseController and expose an AdminMembership.
            // Otherwise the as casts give null and the member.Authority access below throws.
            AdminMembership member = (((filterContext.Controller as AdminBaseController).Membership) as AdminMembership);//获取会员
            if (IsManager)//验证是否限制了系统登陆
            {
                if (!((member.Authority) as Authority).AdminLink)
                {
                    // The redirect goes to page 1 of the blog index; it is kept only if the role
                    // check below does not also fail.
                    filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary(new { controller = "blog", action = "index", page = "1" }));
                }
            }
            if (!string.IsNullOrEmpty(role))//验证其他权限
            {
                if (!CheckRole(member.Authority))
                {
                    MessageEntity message = new MessageEntity();
                    message.Title = "权限错误";
                    message.Content = "对不起,您无权进行该操作,请返回继续,如有疑问,请联系系统管理员.";
                    message.JumpUrl = "<a href=\"javascript:history.back();\" title=\"返回\">返回</a>";
                    message.Icon = MessageIcon.Error;
                    (filterContext.Controller as Controller).ViewData.Model = message;

                    // The view reuses the controller's ViewData with the MessageEntity as its
                    // model, so the view named "message" must accept that type.
                    ViewResult result = new ViewResult();
                    result.ViewData = (filterContext.Controller as Controller).ViewData;
                    result.ViewName = "message";
                    filterContext.Result = result;
                }
            }
        }
    }
}
