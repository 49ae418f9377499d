/*
 * Reads the connection string and app settings once, in the static constructor, and exposes them
 * as read-only static properties, with defaults where a setting is missing.
 */
using System.Configuration;

namespace BeldeRia.Core.Utils
{
    public static class WebConfig
    {
        static WebConfig()
        {
            // A missing BlogDbSetting connection string makes this line throw inside the type
            // initializer, and every later access to WebConfig then fails with
            // TypeInitializationException.
            BlogDbSetting = ConfigurationManager.ConnectionStrings["BlogDbSetting"].ConnectionString;
            ProviderName = ConfigurationManager.ConnectionStrings["BlogDbSetting"].ProviderName;

            PasswordKey = ConfigurationManager.AppSettings["PasswordKey"];
            if (string.IsNullOrEmpty(PasswordKey)) PasswordKey = "belderia";
            // Cut to at most eight characters, the most that Security's DES routines use from a
            // key.
            if (PasswordKey.Length > 8) PasswordKey = PasswordKey.Substring(0, 8);

            PrefixKey = ConfigurationManager.AppSettings["PrefixKey"];
            if (string.IsNullOrEmpty(PrefixKey)) PrefixKey = "belderia";

            ExtendName = ConfigurationManager.AppSettings["ExtendName"];
            // Only a missing setting becomes empty here; unlike the keys above, there is no
            // default value.
            if (ExtendName == null) ExtendName = string.Empty;

            AdminPasswordKey = ConfigurationManager.AppSettings["AdminPasswordKey"];
            if (string.IsNullOrEmpty(AdminPasswordKey)) AdminPasswordKey = "ADMIN_PASSWORD_KEY_PLACEHOLDER";

            // These three settings have no default and stay null when absent.
            ServiceUserName = ConfigurationManager.AppSettings["ServiceUserName"];
            ServicePassword = ConfigurationManager.AppSettings["ServicePassword"];
            ClientCertificate = ConfigurationManager.AppSettings["ClientCertificate"];
        }

        public static string BlogDbSetting { get; private set; }
        public static string ProviderName { get; private set; }
        public static string PasswordKey { get; private set; }
        public static string PrefixKey { get; private set; }
        public static string ExtendName { get; private set; }
        public static string AdminPasswordKey { get; private set; }
        public static string ServiceUserName { get; private set; }
        public static string ServicePassword { get; private set; }
        public static string ClientCertificate { get; private set; }
    }
}
