namespace BeldeRia.Core {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class CoreResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CoreResource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BeldeRia.Core.CoreResource", typeof(CoreResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string install_filesystemcheck_error {
            get {
                return ResourceManager.GetString("install_filesystemcheck_error", resourceCulture);
            }
        }
        
        internal static string install_filesystemcheck_intro {
            get {
                return ResourceManager.GetString("install_filesystemcheck_intro", resourceCulture);
            }
        }
        
        internal static string install_filesystemcheck_name {
            get {
                return ResourceManager.GetString("install_filesystemcheck_name", resourceCulture);
            }
        }
        
        internal static string install_routeconfig_dataerror {
            get {
                return ResourceManager.GetString("install_routeconfig_dataerror", resourceCulture);
            }
        }
        
        internal static string install_routeconfig_intro {
            get {
                return ResourceManager.GetString("install_routeconfig_intro", resourceCulture);
            }
        }
        
        internal static string install_routeconfig_name {
            get {
                return ResourceManager.GetString("install_routeconfig_name", resourceCulture);
            }
        }
        
        internal static string install_sqlitecategory_dataerror {
            get {
                return ResourceManager.GetString("install_sqlitecategory_dataerror", resourceCulture);
            }
        }
        
        internal static string install_sqlitecategory_intro {
            get {
                return ResourceManager.GetString("install_sqlitecategory_intro", resourceCulture);
            }
        }
        
        internal static string install_sqlitecategory_name {
            get {
                return ResourceManager.GetString("install_sqlitecategory_name", resourceCulture);
            }
        }
        
        internal static string install_sqliteconfig_intro {
            get {
                return ResourceManager.GetString("install_sqliteconfig_intro", resourceCulture);
            }
        }
        
        internal static string install_sqliteconfig_name {
            get {
                return ResourceManager.GetString("install_sqliteconfig_name", resourceCulture);
            }
        }
        
        internal static string install_sqliteconfigupdate_dataerror {
            get {
                return ResourceManager.GetString("install_sqliteconfigupdate_dataerror", resourceCulture);
            }
        }
        
        internal static string install_sqliteconfigupdate_intro {
            get {
                return ResourceManager.GetString("install_sqliteconfigupdate_intro", resourceCulture);
            }
        }
        
        internal static string install_sqliteconfigupdate_name {
            get {
                return ResourceManager.GetString("install_sqliteconfigupdate_name", resourceCulture);
            }
        }
        
        internal static string install_sqlitedatatablecreate_intro {
            get {
                return ResourceManager.GetString("install_sqlitedatatablecreate_intro", resourceCulture);
            }
        }
        
        internal static string install_sqlitedatatablecreate_name {
            get {
                return ResourceManager.GetString("install_sqlitedatatablecreate_name", resourceCulture);
            }
        }
        
        internal static string install_sqlitedatatablecreate_script {
            get {
                return ResourceManager.GetString("install_sqlitedatatablecreate_script", resourceCulture);
            }
        }
        
        internal static string install_sqlitedbcreate_intro {
            get {
                return ResourceManager.GetString("install_sqlitedbcreate_intro", resourceCulture);
            }
        }
        
        internal static string install_sqlitedbcreate_name {
            get {
                return ResourceManager.GetString("install_sqlitedbcreate_name", resourceCulture);
            }
        }
        
        internal static string install_sqliteerror_configdata {
            get {
                return ResourceManager.GetString("install_sqliteerror_configdata", resourceCulture);
            }
        }
        
        internal static string install_sqliteuser_dataerror {
            get {
                return ResourceManager.GetString("install_sqliteuser_dataerror", resourceCulture);
            }
        }
        
        internal static string install_sqliteuser_intro {
            get {
                return ResourceManager.GetString("install_sqliteuser_intro", resourceCulture);
            }
        }
        
        internal static string install_sqliteuser_name {
            get {
                return ResourceManager.GetString("install_sqliteuser_name", resourceCulture);
            }
        }
        
        internal static string install_sqliteusertype_dataerror {
            get {
                return ResourceManager.GetString("install_sqliteusertype_dataerror", resourceCulture);
            }
        }
        
        internal static string install_sqliteusertype_intro {
            get {
                return ResourceManager.GetString("install_sqliteusertype_intro", resourceCulture);
            }
        }
        
        internal static string install_sqliteusertype_name {
            get {
                return ResourceManager.GetString("install_sqliteusertype_name", resourceCulture);
            }
        }
        
        internal static string install_webconfig_dataerror {
            get {
                return ResourceManager.GetString("install_webconfig_dataerror", resourceCulture);
            }
        }
        
        internal static string install_webconfig_intro {
            get {
                return ResourceManager.GetString("install_webconfig_intro", resourceCulture);
            }
        }
        
        internal static string install_webconfig_name {
            get {
                return ResourceManager.GetString("install_webconfig_name", resourceCulture);
            }
        }
    }
}
