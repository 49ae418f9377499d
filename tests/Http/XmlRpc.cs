/*
 * Builds an XML-RPC methodCall as text, posts it as text/xml through the test Browser and parses
 * the reply. Value maps int, bool, byte arrays, object arrays, string-keyed dictionaries and
 * strings to XML-RPC values, recursing into arrays and structs. Call returns either the fault
 * element or the first param, and Members and Member pull named struct members out of either.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace BeldeRia.Tests.Http
{
    /// <summary>A small XML-RPC client for the tests: writes a methodCall, returns the response's value or fault element.</summary>
    public static class XmlRpc
    {
        public static XElement Call(Browser browser, string endpoint, string method, params object[] args)
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\"?><methodCall><methodName>" + method + "</methodName><params>");
            foreach (object arg in args)
                xml.Append("<param>").Append(Value(arg)).Append("</param>");
            xml.Append("</params></methodCall>");
            Page page = browser.Send(new HttpRequestMessage(HttpMethod.Post, browser.Base + endpoint) { Content = new StringContent(xml.ToString(), Encoding.UTF8, "text/xml") });
            XElement response = XDocument.Parse(page.Text).Root;
            // A fault wins over params, so callers can check the returned element's name to tell
            // failure from success.
            return response.Element("fault") ?? response.Element("params").Element("param");
        }

        /// <summary>
        /// Checks types in order; anything that is not int, bool, byte[], object[] or
        /// Dictionary&lt;string, object&gt; falls through to the string cast, which throws for
        /// other types.
        /// </summary>
        static string Value(object arg)
        {
            if (arg is int) return "<value><i4>" + arg + "</i4></value>";
            if (arg is bool) return "<value><boolean>" + ((bool)arg ? 1 : 0) + "</boolean></value>";
            if (arg is byte[]) return "<value><base64>" + Convert.ToBase64String((byte[])arg) + "</base64></value>";
            // Recurses per element, so new object[] { 1, "a" } becomes an array holding an i4
            // value 1 and a string value a.
            if (arg is object[]) return "<value><array><data>" + string.Concat(((object[])arg).Select(Value)) + "</data></array></value>";
            var members = arg as Dictionary<string, object>;
            if (members != null)
                return "<value><struct>" + string.Concat(members.Select(m => "<member><name>" + m.Key + "</name>" + Value(m.Value) + "</member>")) + "</struct></value>";
            return "<value><string>" + SecurityElement.Escape((string)arg) + "</string></value>";
        }

        /// <summary>The texts of the named member in every struct of the value.</summary>
        public static IEnumerable<string> Members(XElement value, string name)
        {
            // Searches all descendants, so members of nested structs and of every struct in an
            // array are returned in document order.
            return value.Descendants("member").Where(m => m.Element("name").Value == name).Select(m => m.Element("value").Value);
        }

        /// <summary>The text of the named member of the first struct in the value.</summary>
        public static string Member(XElement value, string name)
        {
            // Returns null when no struct has the named member.
            return Members(value, name).FirstOrDefault();
        }
    }
}
