/*
 * RouteExtensions.CreateRoute turns each of these elements into a route default and into alias
 * entries, which link generation rewrites to Name.
 */
namespace BeldeRia.Core.Configuretion.Route
{
    using System.Configuration;
    /// <summary>
    /// 路由参数: 名称, 默认值, 以及生成链接时映射到该参数的别名(逗号分隔)
    /// </summary>
    public class Parameter : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)base["name"]; }
            set { base["name"] = value; }
        }

        /// <summary>
        /// 默认值, 未设置时该参数必须出现在URL中
        /// </summary>
        [ConfigurationProperty("value", IsRequired = false, DefaultValue = null)]
        public string Value
        {
            get { return (string)base["value"]; }
            set { base["value"] = value; }
        }

        [ConfigurationProperty("alias", IsRequired = false, DefaultValue = "")]
        public string Alias
        {
            // With the empty default, Split(',') yields one blank entry, which CreateRoute skips;
            // 'pid, postId' yields two aliases after trimming.
            get { return (string)base["alias"]; }
            set { base["alias"] = value; }
        }
    }
}
