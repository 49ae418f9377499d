// Stand-in for the XML-RPC.NET library (CookComputing.XmlRpc): an IHttpHandler that reads a methodCall,
// calls the handler's method whose interface names it with [XmlRpcMethod], and writes the methodResponse or a fault.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Xml;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// Takes one XML-RPC methodCall per request, runs the handler method whose interface method
    /// carries the matching [XmlRpcMethod] name, and writes a methodResponse, or a fault if
    /// anything throws. Structs are read and written from public instance fields only, whereas
    /// XML-RPC.NET also maps public properties.
    /// </summary>
    public class XmlRpcService : IHttpHandler
    {
        const string DateFormat = "yyyyMMdd'T'HH':'mm':'ss";

        protected HttpContext Context { get; private set; }

        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            Context = context;
            context.Response.ContentType = "text/xml";
            string response;
            try
            {
                XmlDocument call = new XmlDocument();
                call.Load(context.Request.InputStream);
                response = Invoke(call);
            }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                response = Fault(1, ex.Message);
            }
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(response);
        }

        string Invoke(XmlDocument call)
        {
            XmlNode nameNode = call.SelectSingleNode("/methodCall/methodName");
            if (nameNode == null)
                throw new XmlException("请求不是 XML-RPC methodCall");
            string name = nameNode.InnerText.Trim();
            MethodInfo method = FindMethod(name);
            if (method == null)
                return Fault(-32601, "未知的方法: " + name);
            XmlNodeList values = call.SelectNodes("/methodCall/params/param/value");
            ParameterInfo[] parameters = method.GetParameters();
            if (values.Count != parameters.Length)
                return Fault(-32602, string.Format("{0} 需要 {1} 个参数", name, parameters.Length));
            object[] args = new object[parameters.Length];
            for (int i = 0; i < args.Length; i++)
                args[i] = ReadValue((XmlElement)values[i], parameters[i].ParameterType);
            object result = method.Invoke(this, args);
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\"?><methodResponse><params><param>");
            WriteValue(xml, result);
            return xml.Append("</param></params></methodResponse>").ToString();
        }

        MethodInfo FindMethod(string name)
        {
            foreach (Type face in GetType().GetInterfaces())
            {
                InterfaceMapping map = GetType().GetInterfaceMap(face);
                for (int i = 0; i < map.InterfaceMethods.Length; i++)
                {
                    XmlRpcMethodAttribute attr = (XmlRpcMethodAttribute)Attribute.GetCustomAttribute(map.InterfaceMethods[i], typeof(XmlRpcMethodAttribute));
                    if (attr != null && attr.Method == name)
                        return map.TargetMethods[i];
                }
            }
            return null;
        }

        static string Fault(int code, string message)
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\"?><methodResponse><fault>");
            WriteValue(xml, new Hashtable { { "faultCode", code }, { "faultString", message } });
            return xml.Append("</fault></methodResponse>").ToString();
        }

        static object ReadValue(XmlElement value, Type type)
        {
            XmlElement typed = value.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            string text = typed == null ? value.InnerText : typed.InnerText;
            string kind = typed == null ? "string" : typed.LocalName;
            // For an object parameter this stub only yields int, bool, double or string, so a
            // struct, array, dateTime or base64 value arrives as its inner text. XML-RPC.NET
            // instead gives an XmlRpcStruct, an array, a DateTime or a byte[].
            if (type == typeof(object))
                type = kind == "i4" || kind == "int" ? typeof(int) : kind == "boolean" ? typeof(bool) : kind == "double" ? typeof(double) : typeof(string);
            if (type == typeof(string))
                return text;
            if (type == typeof(int))
                return int.Parse(text.Trim(), CultureInfo.InvariantCulture);
            if (type == typeof(bool))
                return text.Trim() == "1" || text.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type == typeof(double))
                return double.Parse(text.Trim(), CultureInfo.InvariantCulture);
            if (type == typeof(DateTime))
                return ParseDate(text.Trim());
            if (type == typeof(byte[]))
                return Convert.FromBase64String(text.Trim());
            if (type.IsArray)
            {
                if (kind != "array")
                    throw new XmlException("需要 array, 得到 " + kind);
                XmlNodeList items = typed.SelectNodes("data/value");
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(ReadValue((XmlElement)items[i], type.GetElementType()), i);
                return array;
            }
            if (kind != "struct")
                throw new XmlException(string.Format("需要 {0}, 得到 {1}", type.Name, kind));
            object target = Activator.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                XmlElement member = typed.SelectNodes("member").OfType<XmlElement>()
                    .FirstOrDefault(m => m["name"] != null && m["name"].InnerText.Trim() == field.Name);
                if (member != null && member["value"] != null)
                    field.SetValue(target, ReadValue(member["value"], field.FieldType));
                else if (MissingAction(field) == MappingAction.Error)
                    throw new XmlException(string.Format("struct {0} 缺少成员 {1}", type.Name, field.Name));
            }
            return target;
        }

        static MappingAction MissingAction(FieldInfo field)
        {
            XmlRpcMissingMappingAttribute attr = (XmlRpcMissingMappingAttribute)Attribute.GetCustomAttribute(field, typeof(XmlRpcMissingMappingAttribute))
                ?? (XmlRpcMissingMappingAttribute)Attribute.GetCustomAttribute(field.DeclaringType, typeof(XmlRpcMissingMappingAttribute));
            return attr == null ? MappingAction.Error : attr.Action;
        }

        static DateTime ParseDate(string text)
        {
            string[] formats = { DateFormat, "yyyyMMdd'T'HH':'mm':'ss'Z'", "yyyy-MM-dd'T'HH':'mm':'ss", "yyyy-MM-dd'T'HH':'mm':'ss'Z'" };
            return DateTime.ParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces);
        }

        static void WriteValue(StringBuilder xml, object value)
        {
            xml.Append("<value>");
            if (value == null || value is string)
                xml.Append("<string>").Append(System.Security.SecurityElement.Escape((string)value ?? string.Empty)).Append("</string>");
            else if (value is int)
                xml.Append("<i4>").Append(((int)value).ToString(CultureInfo.InvariantCulture)).Append("</i4>");
            else if (value is bool)
                xml.Append("<boolean>").Append((bool)value ? "1" : "0").Append("</boolean>");
            else if (value is double)
                xml.Append("<double>").Append(((double)value).ToString("R", CultureInfo.InvariantCulture)).Append("</double>");
            else if (value is DateTime)
                xml.Append("<dateTime.iso8601>").Append(((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture)).Append("</dateTime.iso8601>");
            else if (value is byte[])
                xml.Append("<base64>").Append(Convert.ToBase64String((byte[])value)).Append("</base64>");
            else if (value is Hashtable)
            {
                xml.Append("<struct>");
                foreach (DictionaryEntry entry in (Hashtable)value)
                    WriteMember(xml, (string)entry.Key, entry.Value);
                xml.Append("</struct>");
            }
            else if (value is IEnumerable)
            {
                xml.Append("<array><data>");
                foreach (object item in (IEnumerable)value)
                    WriteValue(xml, item);
                xml.Append("</data></array>");
            }
            else
            {
                xml.Append("<struct>");
                foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object member = field.GetValue(value);
                    if (member != null)
                        WriteMember(xml, field.Name, member);
                }
                xml.Append("</struct>");
            }
            xml.Append("</value>");
        }

        static void WriteMember(StringBuilder xml, string name, object value)
        {
            xml.Append("<member><name>").Append(System.Security.SecurityElement.Escape(name)).Append("</name>");
            WriteValue(xml, value);
            xml.Append("</member>");
        }
    }
}
