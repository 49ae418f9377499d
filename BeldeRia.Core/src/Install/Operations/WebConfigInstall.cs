/*
 * Writes the database connection string, provider name and three key values from a WebConfigItem
 * into web.config by editing its XML directly. Execute fails at once with a resource message when
 * Data is not a WebConfigItem. Otherwise it updates the elements and saves the file, turning any
 * exception into an error message. It reports success only when no errors were collected.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace BeldeRia.Core.Install.Operations
{
    /// <summary>
    /// web.config 配置项
    /// </summary>
    [Serializable]
    public class WebConfigItem
    {
        public string ConnectionString { get; set; }
        public string ProviderName { get; set; }
        public string PasswordKey { get; set; }
        public string AdminPasswordKey { get; set; }
        public string PrefixKey { get; set; }
    }

    /// <summary>
    /// 写入数据库连接和密钥到 web.config
    /// </summary>
    [Serializable]
    public class WebConfigInstall : IInstallOperation
    {
        public string Name
        {
            get { return CoreResource.install_webconfig_name; }
        }

        public string Intro
        {
            get { return CoreResource.install_webconfig_intro; }
        }

        /// <summary>
        /// WebConfigItem
        /// </summary>
        public object Data { get; set; }

        public OperationResult Execute(OperationContext context)
        {
            List<string> errors = new List<string>();
            // With as, a null Data or one of another type yields null, which leads to the early
            // failure result below.
            WebConfigItem item = this.Data as WebConfigItem;
            if (item == null)
            {
                errors.Add(CoreResource.install_webconfig_dataerror);
                return new OperationResult(false, errors);
            }
            try
            {
                // Mono 的 Configuration.Save 会丢失配置节, 直接修改 web.config 的 XML
                string path = Utils.Fetch.MapPath("~/web.config");
                XmlDocument document = new XmlDocument();
                document.Load(path);
                // Expects an existing add element named BlogDbSetting; if there is none the cast
                // yields null and SetAttribute throws, which the catch below reports as an error.
                XmlElement connection = (XmlElement)document.SelectSingleNode("/configuration/connectionStrings/add[@name='BlogDbSetting']");
                connection.SetAttribute("connectionString", item.ConnectionString);
                connection.SetAttribute("providerName", item.ProviderName);
                SetAppSetting(document, "PasswordKey", item.PasswordKey);
                SetAppSetting(document, "AdminPasswordKey", item.AdminPasswordKey);
                SetAppSetting(document, "PrefixKey", item.PrefixKey);
                // The file is saved only after all five values are set, so a failure at any
                // earlier step leaves the file on disk unchanged.
                document.Save(path);
            }
            catch (Exception ex)
            {
                // Only the exception message is kept as the error text.
                errors.Add(ex.Message);
            }
            return new OperationResult(errors.Count <= 0, errors);
        }

        private static void SetAppSetting(XmlDocument document, string key, string value)
        {
            // The key is placed directly into the XPath; a missing appSettings entry gives null
            // and SetAttribute throws, which Execute catches.
            XmlElement setting = (XmlElement)document.SelectSingleNode("/configuration/appSettings/add[@key='" + key + "']");
            setting.SetAttribute("value", value);
        }
    }
}
