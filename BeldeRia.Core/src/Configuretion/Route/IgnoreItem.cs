/*
 * A configuration element with a required url attribute that keys it within its collection, and an
 * optional nested collection of constraints.
 */
namespace BeldeRia.Core.Configuretion.Route
{
    using System.Configuration;

    public class IgnoreItem : ConfigurationElement
    {
        [ConfigurationProperty("url", IsRequired = true, IsKey = true)]
        public string Url
        {
            get
            {
                return base["url"].ToString();
            }
            set
            {
                base["url"] = value;
            }
        }

        [ConfigurationProperty("constraints", IsRequired = false)]
        public ConstraintCollection Constraints
        {
            // The as cast yields null instead of throwing if the stored value is not a
            // ConstraintCollection.
            get { return base["constraints"] as ConstraintCollection; }
            set { base["constraints"] = value; }
        }
    }
}
