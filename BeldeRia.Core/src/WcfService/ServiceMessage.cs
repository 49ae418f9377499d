/*
 * WCF data contract for a message with a title, text and a ServiceMessageType. The constructor
 * defaults it to Infomation with empty strings, so no member starts null.
 */
using System;
using System.Runtime.Serialization;

namespace BeldeRia.Core.WcfService
{
    [DataContract]
    public class ServiceMessage
    {
        [DataMember]
        public string Info
        {
            get;
            set;
        }

        [DataMember]
        public string Title
        {
            get;
            set;
        }

        [DataMember]
        public ServiceMessageType Type
        {
            get;
            set;
        }

        public ServiceMessage()
        {
            Type = ServiceMessageType.Infomation;
            Info = string.Empty;
            Title = string.Empty;
        }
    }
}
