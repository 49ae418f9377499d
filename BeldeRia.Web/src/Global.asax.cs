/*
 * Starts the web application: at start it empties the MVC view engine list, then registers the URL
 * routes read from the "routeConfiguration" section of the application config. The session,
 * request, error and end handlers are empty.
 */
using System;

using System.Web;
using System.Web.Security;
using System.Web.SessionState;

using System.Web.Routing;
using System.Web.Mvc;
using BeldeRia.Core.Configuretion.Route;

namespace BeldeRia.Web
{
	public class Global : System.Web.HttpApplication
	{

		protected void Application_Start(object sender, EventArgs e)
		{
            ViewEngines.Engines.Clear();
            
			InitUrlRouting(RouteTable.Routes);
		}

		protected static void InitUrlRouting(RouteCollection routes)
		{			
			var conf = (RouteConfigurationSection)System.Configuration.ConfigurationManager.GetSection("routeConfiguration");
			// A missing section throws, so startup fails and no routes are registered until the
			// route rules are configured.
			if (conf == null)
			{
				throw new Exception("还没有配置你的Route规则,请配置你的Route规则");
			}				
			routes.RegisterRoutes(conf);			
		}

		protected void Session_Start(object sender, EventArgs e)
		{

		}

		protected void Application_BeginRequest(object sender, EventArgs e)
		{
        
		}

		protected void Application_AuthenticateRequest(object sender, EventArgs e)
		{

		}

		protected void Application_Error(object sender, EventArgs e)
		{

		}

		protected void Session_End(object sender, EventArgs e)
		{

		}

		protected void Application_End(object sender, EventArgs e)
		{

		}
	}
}
