// Stand-in for the XML-RPC.NET library (CookComputing.XmlRpc): only the members BeldeRia calls, written here.
using System;

namespace CookComputing.XmlRpc
{
    public enum MappingAction
    {
        Ignore,
        Error
    }

    /// <summary>How a struct member that a call leaves out is treated.</summary>
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property)]
    public class XmlRpcMissingMappingAttribute : Attribute
    {
        public XmlRpcMissingMappingAttribute(MappingAction action)
        {
            Action = action;
        }

        public MappingAction Action { get; private set; }
    }

    /// <summary>Names an interface method as an XML-RPC method, e.g. "metaWeblog.newPost".</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute(string method)
        {
            Method = method;
        }

        public string Method { get; private set; }
    }
}
