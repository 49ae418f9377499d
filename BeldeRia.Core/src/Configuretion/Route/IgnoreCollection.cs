/*
 * Configuration collection of IgnoreItem elements, each created empty and keyed by its Url.
 */
using System.Configuration;

namespace BeldeRia.Core.Configuretion.Route {
    public class IgnoreCollection : ConfigurationElementCollection {

        public IgnoreItem this[int index] {
            get { return BaseGet(index) as IgnoreItem; }
            // Replaces rather than inserts: any element already at the index is removed first, so
            // the new one takes its slot.
            set {
                if (BaseGet(index) != null) {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        protected override ConfigurationElement CreateNewElement() { return new IgnoreItem(); }

        protected override object GetElementKey(ConfigurationElement element) { return ((IgnoreItem)element).Url; }

    }
}
