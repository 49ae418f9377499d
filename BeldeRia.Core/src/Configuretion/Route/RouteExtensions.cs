/*
 * Registers routes from a routeConfiguration section in a fixed order: ignore routes first, then
 * short variants of routes under the short controller prefix, then every configured route, so
 * earlier entries win when URLs or generated links overlap. CreateRoute and CreateConstraints turn
 * each entry into a ConfigRoute. Its GetVirtualPath renames aliased values to real parameter names
 * and builds no links for ignore routes.
 */
namespace BeldeRia.Core.Configuretion.Route
{
    using System.Collections.Generic;
    using System.Configuration;
    using System.Web.Mvc;
    using System.Web.Routing;

    /// <summary>
    /// 按 routeConfiguration 配置注册路由
    /// </summary>
    public static class RouteExtensions
    {
        /// <summary>
        /// 注册忽略的路由, 开启短路由时的短路由, 以及路由表
        /// </summary>
        public static void RegisterRoutes(this RouteCollection routes, RouteConfigurationSection conf)
        {
            foreach (IgnoreItem item in conf.Ignores)
            {
                // Ignore routes are added unnamed, without Extend and before all others, so a
                // matching request is stopped before any configured route can claim it.
                routes.Add(new ConfigRoute(item.Url, new StopRoutingHandler()) { Constraints = CreateConstraints(item.Constraints) });
            }
            string prefix = conf.Short.Controller + "/";
            if (conf.Short.Enable)
            {
                foreach (RouteItem item in conf.Routes)
                {
                    if (item.Url.StartsWith(prefix))
                    {
                        // With prefix 'blog/', an entry named post with url 'blog/post/{id}' also
                        // gets a route short_post with url 'post/{id}' plus Extend; these routes
                        // precede the full routes.
                        routes.Add("short_" + item.Name, CreateRoute(item, item.Url.Substring(prefix.Length), conf.Extend));
                    }
                }
            }
            foreach (RouteItem item in conf.Routes)
            {
                routes.Add(item.Name, CreateRoute(item, item.Url, conf.Extend));
            }
        }

        /// <summary>
        /// 返回首页地址
        /// </summary>
        public static string GetDefaultPage(this RouteCollection routes)
        {
            RouteConfigurationSection conf = (RouteConfigurationSection)ConfigurationManager.GetSection("routeConfiguration");
            // With Extend '.html', this gives '~/index.html' when short routes are on, and
            // '~/blog/index.html' with controller blog when they are off; the section is read from
            // configuration, not passed in.
            return "~/" + (conf.Short.Enable ? string.Empty : conf.Short.Controller + "/") + "index" + conf.Extend;
        }

        private static ConfigRoute CreateRoute(RouteItem item, string url, string extend)
        {
            ConfigRoute route = new ConfigRoute(url + extend, new MvcRouteHandler());
            route.Defaults = new RouteValueDictionary { { "controller", item.Controller } };
            if (!string.IsNullOrEmpty(item.Action))
            {
                route.Defaults["action"] = item.Action;
            }
            foreach (Parameter parameter in item.Parameters)
            {
                if (parameter.Value != null)
                    route.Defaults[parameter.Name] = parameter.Value;
                // Each trimmed, non-empty alias maps to this parameter's name; if another
                // parameter lists the same alias, the later one overwrites it.
                foreach (string alias in parameter.Alias.Split(','))
                {
                    if (alias.Trim().Length > 0)
                        route.Aliases[alias.Trim()] = parameter.Name;
                }
            }
            route.Constraints = CreateConstraints(item.Constraints);
            return route;
        }

        private static RouteValueDictionary CreateConstraints(ConstraintCollection constraints)
        {
            RouteValueDictionary result = new RouteValueDictionary();
            if (constraints != null)
            {
                foreach (Constraint constraint in constraints)
                {
                    result[constraint.Name] = constraint.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// 生成链接时把别名参数换成路由的参数名; 忽略的路由不生成链接
        /// </summary>
        private class ConfigRoute : System.Web.Routing.Route
        {
            public ConfigRoute(string url, IRouteHandler handler)
                : base(url, handler)
            {
                Aliases = new Dictionary<string, string>();
            }

            public Dictionary<string, string> Aliases { get; private set; }

            public override VirtualPathData GetVirtualPath(RequestContext requestContext, RouteValueDictionary values)
            {
                // Returning null lets link generation skip ignore routes and try the next route.
                if (RouteHandler is StopRoutingHandler)
                {
                    return null;
                }
                // Works on a copy, so the caller's dictionary keeps its alias keys.
                RouteValueDictionary mapped = new RouteValueDictionary(values);
                foreach (KeyValuePair<string, string> alias in Aliases)
                {
                    object value;
                    if (mapped.TryGetValue(alias.Key, out value))
                    {
                        mapped.Remove(alias.Key);
                        // If the real name is already present, its value wins and the alias value
                        // is dropped; {pid=5} with alias pid for id becomes {id=5}.
                        if (!mapped.ContainsKey(alias.Value))
                            mapped[alias.Value] = value;
                    }
                }
                return base.GetVirtualPath(requestContext, mapped);
            }
        }
    }
}
