/*
 * Maps a configuration section's child elements to Parameter objects, keyed by each element's
 * Name. The configuration system calls CreateNewElement while reading the section and
 * GetElementKey to identify entries. The integer indexer gives code positional access.
 */
namespace BeldeRia.Core.Configuretion.Route
{
    using System.Configuration;
    /// <summary>
    /// 参数节点
    /// </summary>
    public class ParameterCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// 返回参数
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Parameter this[int index]
        {
            get { return BaseGet(index) as Parameter; }
            // Replaces by position: an existing element at the index is removed first, so the new
            // one takes its slot instead of shifting it along.
            set
            {
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        /// <summary>
        /// 创建参数实例
        /// </summary>
        /// <returns></returns>
        protected override ConfigurationElement CreateNewElement()
        {
            return new Parameter();
        }

        /// <summary>
        /// 返回参数对应的名称
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((Parameter)element).Name;
        }
    }
}
