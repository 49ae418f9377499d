/*
 * Shows the view named "error" for unhandled action exceptions, using the base
 * HandleErrorAttribute behaviour; the OnException override adds nothing to it.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace BeldeRia.Service.Mvc
{
    /// <summary>
    /// 自动的错误处理类
    /// </summary>
    public class HandleBlogErrorAttribute
        : HandleErrorAttribute
    {
        public HandleBlogErrorAttribute()
        {
            View = "error";
        }

        public override void OnException(ExceptionContext filterContext)
        {
            base.OnException(filterContext);
        }
    }
}
