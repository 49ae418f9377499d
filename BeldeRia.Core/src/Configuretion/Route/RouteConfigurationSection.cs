/*
 * Defines the routeConfiguration section that RouteExtensions reads. RegisterRoutes walks Ignores,
 * then the short variants of Routes, then Routes itself, while Extend and Short also shape the
 * home page path from GetDefaultPage. Each route entry carries its controller, an optional action,
 * parameters and constraints, and is keyed by name.
 */
namespace BeldeRia.Core.Configuretion.Route
{
    using System.Configuration;
    /// <summary>
    /// routeConfiguration 配置节: URL后缀, 短路由, 忽略的路由与路由表
    /// </summary>
    public class RouteConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// URL伪静态后缀名, 加在每条路由的末尾
        /// </summary>
        [ConfigurationProperty("extend", IsRequired = false, DefaultValue = "")]
        public string Extend
        {
            // RegisterRoutes appends this to each route URL but not to ignore URLs; with '.html',
            // 'post/{id}' becomes 'post/{id}.html'.
            get { return (string)base["extend"]; }
            set { base["extend"] = value; }
        }

        [ConfigurationProperty("short")]
        public ShortElement Short
        {
            get { return (ShortElement)base["short"]; }
        }

        [ConfigurationProperty("ignores")]
        public IgnoreCollection Ignores
        {
            // Each entry becomes an unnamed route with a StopRoutingHandler, registered ahead of
            // every other route.
            get { return (IgnoreCollection)base["ignores"]; }
        }

        [ConfigurationProperty("routes")]
        public RouteItemCollection Routes
        {
            get { return (RouteItemCollection)base["routes"]; }
        }
    }

    /// <summary>
    /// 短路由: 开启后以 controller 开头的路由另有一条去掉该前缀的路由
    /// </summary>
    public class ShortElement : ConfigurationElement
    {
        [ConfigurationProperty("enable", DefaultValue = false)]
        public bool Enable
        {
            get { return (bool)base["enable"]; }
            set { base["enable"] = value; }
        }

        /// <summary>
        /// RegisterRoutes builds the prefix by adding '/', so 'blog' shortens only URLs that begin
        /// with 'blog/'.
        /// </summary>
        [ConfigurationProperty("controller", DefaultValue = "blog")]
        public string Controller
        {
            get { return (string)base["controller"]; }
            set { base["controller"] = value; }
        }
    }

    public class RouteItemCollection : ConfigurationElementCollection
    {
        public RouteItem this[int index]
        {
            get { return BaseGet(index) as RouteItem; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new RouteItem();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Name is the element key and also the route's name in the RouteCollection; short
            // variants are named 'short_' plus it.
            return ((RouteItem)element).Name;
        }
    }

    public class RouteItem : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)base["name"]; }
            set { base["name"] = value; }
        }

        [ConfigurationProperty("url", IsRequired = true)]
        public string Url
        {
            // The URL pattern without the Extend suffix; it is matched case-sensitively against
            // the short prefix.
            get { return (string)base["url"]; }
            set { base["url"] = value; }
        }

        [ConfigurationProperty("controller", IsRequired = true)]
        public string Controller
        {
            get { return (string)base["controller"]; }
            set { base["controller"] = value; }
        }

        [ConfigurationProperty("action", IsRequired = false, DefaultValue = "")]
        public string Action
        {
            // An empty action adds no action entry to the route defaults.
            get { return (string)base["action"]; }
            set { base["action"] = value; }
        }

        [ConfigurationProperty("parameters", IsRequired = false)]
        public ParameterCollection Parameters
        {
            // Every parameter contributes its aliases, and it adds a default only when Value is
            // not null.
            get { return (ParameterCollection)base["parameters"]; }
        }

        [ConfigurationProperty("constraints", IsRequired = false)]
        public ConstraintCollection Constraints
        {
            get { return (ConstraintCollection)base["constraints"]; }
        }
    }
}
