/*
 * Keeps the install wizard's current step in the object cache under one key. The step is mirrored
 * in a cookie so it survives a restart that empties the cache. GetSetup reads the cache first,
 * falls back to the cookie, and returns 0 when neither yields an integer. One static operation
 * collection is shared by every caller until RemoveOperations replaces it. SaveRoute writes
 * routing options straight into route.config and then unloads the app domain.
 */
using System;
using System.Collections.Generic;

using System.Web;
using System.Configuration;

using BeldeRia.Core.Entities;

namespace BeldeRia.Core.Install
{
    public static class InstallExtensions
    {
        /// <summary>
        /// Used as both the cache key and the cookie name.
        /// </summary>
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
                // Removing before inserting replaces the value already stored under the key.
                BeldeRia.Core.Cache.ObjectCache.Remove(_step);
                BeldeRia.Core.Cache.ObjectCache.Insert(_step, obj);
            }
            // 写入web.config会重启程序并清空缓存, 步骤同时保存在Cookie中
            response.Cookies.Add(new HttpCookie(_step, num.ToString()));
        }

        public static int GetSetup(this HttpRequest request)
        {
            object obj = BeldeRia.Core.Cache.ObjectCache.Get(_step);
            // The cookie is read only when the cache has no entry, so a cached step always wins.
            if (obj == null && request.Cookies[_step] != null)
            {
                obj = request.Cookies[_step].Value;
            }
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

        /// <summary>
        /// Static, so every request in the app domain sees the same collection until
        /// RemoveOperations swaps in an empty one.
        /// </summary>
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
            // Mono 的 Configuration.Save 会丢失配置节, 直接修改 routeConfiguration 的配置文件 ~/config/route.config
            string path = BeldeRia.Core.Utils.Fetch.MapPath("~/config/route.config");
            var document = new System.Xml.XmlDocument();
            document.Load(path);
            var section = document.DocumentElement;
            // A null ExtendName is written as an empty attribute rather than left unchanged.
            section.SetAttribute("extend", config.ExtendName ?? string.Empty);
            // Reuses the existing short element, or inserts a new one as the first child when
            // there is none.
            var shortElement = section["short"] ?? (System.Xml.XmlElement)section.PrependChild(document.CreateElement("short"));
            shortElement.SetAttribute("enable", config.EnableShortRouting ? "true" : "false");
            document.Save(path);
            // IIS 在配置文件改变时重新启动程序; Mono 不监视 configSource 文件, 重新启动以按新配置注册路由
            HttpRuntime.UnloadAppDomain();
        }
    }
}
