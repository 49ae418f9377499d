/*
 * MVC exception filter that picks the "error" view and leaves all handling to the base filter.
 */
using System.Web.Mvc;
namespace BeldeRia.Core.Mvc
{
	public class HandleBlogErrorAttribute:HandleErrorAttribute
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
