/*
 * Lets the installer test which URL suffixes the server passes to the application. Init registers
 * an install/check route for each new suffix, handled by this class. A request to that route
 * answers {"Result":true}, so receiving that reply shows the suffix reaches routing. The static
 * set keeps a suffix from being registered twice across calls.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Routing;

namespace BeldeRia.Core.Runtime
{
    /// <summary>
    /// 安装时检查URL后缀: 为每个后缀注册 ~/install/check{后缀}, 服务器能处理该后缀时返回 {"Result":true}
    /// </summary>
    public class InstallCheckHandle : IHttpHandler, IRouteHandler
    {
        private static readonly HashSet<string> registered = new HashSet<string>();

        public static void Init(List<string> extends)
        {
            lock (registered)
            {
                foreach (string extend in extends)
                {
                    if (registered.Add(extend))
                    {
                        // Inserting at index 0 puts the check route ahead of the routes already
                        // registered.
                        RouteTable.Routes.Insert(0, new Route("install/check" + extend, new InstallCheckHandle()));
                    }
                }
            }
        }

        public bool IsReusable
        {
            // One instance serves every request because ProcessRequest keeps no per-request state.
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "application/json";
            context.Response.Write("{\"Result\":true}");
        }

        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            return this;
        }
    }
}
