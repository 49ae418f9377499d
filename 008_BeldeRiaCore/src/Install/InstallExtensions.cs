using System;
using System.Collections.Generic;

using System.Web;
using System.Configuration;

using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Install
{
    public static class InstallExtensions
    {
        private readonly static string _step = "belderia_steup_step";
        public static void SetSetup(this HttpResponse response, int num)
        {
            object obj = BeldeRia.Core.Cache.ObjectCache.Get(_step);
            if (obj == null)
            {
                obj = num;
                BeldeRia.Core.Cache.ObjectCache.Insert(_step, obj);
            }
            else
            {
                obj = num;
                BeldeRia.Core.Cache.ObjectCache.Remove(_step);
                BeldeRia.Core.Cache.ObjectCache.Insert(_step, obj);
            }
        }

        public static int GetSetup(this HttpRequest request)
        {
            object obj = BeldeRia.Core.Cache.ObjectCache.Get(_step);
            int setup;
            if (obj == null)
            {
                setup = 0;
            }
            else if (!Int32.TryParse(obj.ToString(), out setup))
            {
                setup = 0;
            }
            return setup;
        }

        private static InstallOperationCollection _operations = new InstallOperationCollection();
        public static InstallOperationCollection GetOperations(this HttpServerUtility server)
        {
            return _operations;
        }

        public static void RemoveOperations(this HttpServerUtility server)
        {
            _operations = new InstallOperationCollection();
        }

        public static void SaveRoute(InstallConfig config)
        {
            var webConfig = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(HttpContext.Current.Request.ApplicationPath);
            BeldeRia.Core.Configuretion.Route.RouteConfigurationSection section = webConfig.Sections["routeConfiguration"] as BeldeRia.Core.Configuretion.Route.RouteConfigurationSection;
            section.Extend = config.ExtendName;
            section.Short.Enable = config.EnableShortRouting;
            webConfig.Save();
        }
    }
}
