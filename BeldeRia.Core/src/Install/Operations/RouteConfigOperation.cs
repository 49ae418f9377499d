/*
 * Carries a RouteConfigItem in Data and checks it when executed. Execute first checks that the
 * route config file exists, then that Data holds a RouteConfigItem, and then opens and parses the
 * file as XML. Problems are returned as messages in an OperationResult instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeRia.Core.Utils;
using System.IO;
using System.Xml;

namespace BeldeRia.Core.Install.Operations
{
    /// <summary>
    /// Payload expected in RouteConfigOperation.Data; being serializable lets it travel inside a
    /// stored InstallQueue.
    /// </summary>
    [Serializable]
    public class RouteConfigItem
    {
        public string Extend { get; set; }
        public bool EnableShort { get; set; }
    }

    /// <summary>
    /// 更改Route.Config配置
    /// </summary>
    [Serializable]
    public class RouteConfigOperation : IInstallOperation
    {
        public string Name
        {
            get { return CoreResource.install_routeconfig_name; }
        }

        public string Intro
        {
            get { return CoreResource.install_routeconfig_intro; }
        }

        /// <summary>
        /// RouteConfigItem
        /// </summary>
        public Object Data { get; set; }

        public OperationResult Execute(OperationContext context)
        {
            List<string> errors = new List<string>();
            // 文件路径
            string configPath = Fetch.MapPath("~/config/route.config");
            configPath = Fetch.MapPath(configPath);
            // The checks are exclusive, so only the first problem found is recorded and errors
            // never holds more than one entry.
            if (!File.Exists(configPath))
            {
                errors.Add("file not found:\"~/config/route.config\"");
            }
            else if (!(this.Data is RouteConfigItem))
            {
                errors.Add(CoreResource.install_sqlitecategory_dataerror);
            }
            else
            {
                using (FileStream fs =
                    new FileStream(configPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // Malformed XML makes XmlDocument.Load throw, and that exception leaves
                    // Execute instead of becoming an error entry.
                    xmlDocument.Load(fs);
                }
            }
            // Success is true exactly when no error was recorded.
            return new OperationResult(errors.Count <= 0 ? true : false, errors);
        }
    }
}
