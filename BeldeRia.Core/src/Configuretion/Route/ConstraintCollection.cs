/*
 * Reads a keyed list of name and value pairs from configuration. RouteExtensions.CreateConstraints
 * copies each pair into a route's constraint dictionary, with Name as the route parameter and
 * Value as its pattern.
 */
namespace BeldeRia.Core.Configuretion.Route
{
    using System.Configuration;
    /// <summary>
    /// 约束节点: 参数名与正则表达式
    /// </summary>
    public class ConstraintCollection : ConfigurationElementCollection
    {
        public Constraint this[int index]
        {
            get { return BaseGet(index) as Constraint; }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new Constraint();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Name is the element key, so it identifies each entry within one constraints list.
            return ((Constraint)element).Name;
        }
    }

    public class Constraint : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)base["name"]; }
            set { base["name"] = value; }
        }

        [ConfigurationProperty("value", IsRequired = true)]
        public string Value
        {
            get { return (string)base["value"]; }
            set { base["value"] = value; }
        }
    }
}
