/*
 * String and number helpers written as extension methods for encoding, parsing with defaults, MD5
 * hashing, key prefixes, HTML attribute fragments, URLs and file paths. The URL and HTML encode
 * and decode methods go through HttpContext.Current, so they work only during a request. AddPrefix
 * and RemovePrefix pair on WebConfig.PrefixKey.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;
using System.Web.Security;
using Ganss.Xss;

namespace BeldeRia.Utility
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class Text
    {
        public static string UrlEncode(this string s)
        {
            return HttpContext.Current.Server.UrlEncode(s);
        }

        public static string UrlDecode(this string s)
        {
            return HttpContext.Current.Server.UrlDecode(s);
        }

        /// <summary>
        /// Line breaks are replaced after encoding, and "\r\n" is handled before lone "\r" or "\n",
        /// so a CRLF pair gives a single &lt;br /&gt;. For example, "a\r\nb" becomes "a&lt;br
        /// /&gt;b".
        /// </summary>
        public static string HtmlEncode(this string s)
        {
            s = HttpContext.Current.Server.HtmlEncode(s);
            s = s.Replace("\r\n", "<br />");
            s = s.Replace("\r", "<br />");
            s = s.Replace("\n", "<br />");
            return s;
        }

        public static string HtmlDecode(this string s)
        {
            return HttpContext.Current.Server.HtmlDecode(s);
        }

        /// <summary>
        /// Doubles every single quote, so "O'Neil" becomes "O''Neil".
        /// </summary>
        public static string SqlEncode(this string s)
        {
            StringBuilder sb = new StringBuilder(s);
            sb.Replace("'", "''");
            return sb.ToString();
        }

        /// <summary>
        /// Returns defaultvalue for null, empty or non-numeric text; for example, "12x" with
        /// default 7 gives 7.
        /// </summary>
        public static int ToInt32(this string s, int defaultvalue)
        {
            int result;
            if (int.TryParse(s, out result)) return result;
            return defaultvalue;
        }

        public static int ToInt32(this string s)
        {
            return s.ToInt32(0);
        }

        public static string FormEncode(this string s)
        {
            if (s == null) return string.Empty;
            return s.Trim();
        }

        /// <summary>
        /// Lowercase hex MD5 from FormsAuthentication. Stored passwords and the verification-code
        /// cookie are compared against this form.
        /// </summary>
        public static string ToMD5(this string s)
        {
            return FormsAuthentication.HashPasswordForStoringInConfigFile(s, "MD5").ToLower();
        }

        public static string AddPrefix(this string s)
        {
            return WebConfig.PrefixKey + s;
        }

        /// <summary>
        /// Drops as many leading characters as PrefixKey has without checking what they are. Null,
        /// empty or shorter strings come back unchanged.
        /// </summary>
        public static string RemovePrefix(this string s)
        {
            if (string.IsNullOrEmpty(s)) return s;
            if (s.Length < WebConfig.PrefixKey.Length) return s;
            return s.Substring(WebConfig.PrefixKey.Length);
        }

        /// <summary>
        /// False for null and for any text other than "true" or "false" in any letter case.
        /// </summary>
        public static bool ToBoolean(this string s)
        {
            bool result = false;
            bool.TryParse(s, out result);
            return result;
        }

        /// <summary>
        /// Only positive values count as true; 0 and negatives are false.
        /// </summary>
        public static bool ToBoolean(this int i)
        {
            if (i > 0) return true;
            return false;
        }

        /// <summary>
        /// The leading space lets the result be placed straight after other attributes inside an
        /// input tag.
        /// </summary>
        public static string ToCheckString(this bool b)
        {
            if (b)
                return " checked=\"checked\"";
            return string.Empty;
        }

        /// <summary>
        /// Works in three stages. First it deletes opening and closing tags of the listed names,
        /// including &lt;? and &lt;% tags, while keeping the text between them. Then it repeatedly
        /// strips on* handler attributes and javascript:/vbscript: inside tags until a pass changes
        /// nothing, which catches patterns that only appear after a removal. Finally it runs
        /// HtmlSanitizer. For example, the regex stages turn &lt;a onclick="x"
        /// href="javascript:y"&gt; into &lt;a  href="y"&gt;.
        /// </summary>
        public static string ToSafeHtml(this string s)
        {
            s = Regex.Replace(s, "<\\s*(\\/?)\\s*(script|i?frame|style|html|body|title|link|meta|object|\\?|\\%)([^>]*?)>", string.Empty, RegexOptions.IgnoreCase);
            string prev;
            do
            {
                prev = s;
                s = Regex.Replace(s, "(<[^>]*?)(?<=[\\s/\"'])on[a-zA-Z]+\\s*=\\s*(\"[^\"]*\"|'[^']*'|[^\\s>]*)", "$1", RegexOptions.IgnoreCase);
                s = Regex.Replace(s, "(<[^>]*?)(java|vb)\\s*script\\s*:", "$1", RegexOptions.IgnoreCase);
            } while (s != prev);
            return new HtmlSanitizer().Sanitize(s);
        }

        /// <summary>
        /// Removes anything from &lt; to the next &gt;, so "&lt;b&gt;hi&lt;/b&gt;" becomes "hi".
        /// </summary>
        public static string RemoveHtml(this string s)
        {
            return Regex.Replace(s, "<\\/?[^>]+>", string.Empty);
        }

        public static string ToFullUrl(this string s)
        {
            s = s.Replace('\\', '/');
            if (s.Length > 0 && s[s.Length - 1] == '/') s = s.Substring(0, s.Length - 1);
            if (!s.StartsWith("http://") && !s.StartsWith("https://"))
            {
                s = "http://" + s;
            }
            return s;
        }

        public static string AppendPath(this string s, string path, char split)
        {
            if (s == null) return split.ToString();
            s = s.Replace('\\', split).Replace('/', split);
            if (s[s.Length - 1] != split) s += split;
            s += path;
            return s;
        }

        public static string AppendPath(this string s, string path)
        {
            return s.AppendPath(path, '\\');
        }

        /// <summary>
        /// Removes only the nine listed characters; other characters, such as quotes, stay.
        /// </summary>
        public static string ToFileName(this string s)
        {
            StringBuilder sb = new StringBuilder(s);
            sb.Replace("/", string.Empty);
            sb.Replace("\\", string.Empty);
            sb.Replace(":", string.Empty);
            sb.Replace("*", string.Empty);
            sb.Replace("?", string.Empty);
            sb.Replace(",", string.Empty);
            sb.Replace("<", string.Empty);
            sb.Replace(">", string.Empty);
            sb.Replace("|", string.Empty);
            return sb.ToString();
        }

        /// <summary>
        /// Extensions that have an icon. They are matched case-sensitively, so "JPG" is not found.
        /// </summary>
        static string[] icons = { "asp", "bmp", "css", "doc", "gif", "htm", "html", "jpg", "jpeg", "png", "js", "mbk", "mdb", "mp3", "pdf", "swf", "wma", "wmv", "xml", "xls", "zip", "rar", "7z", "gz", "bz2" };

        /// <summary>
        /// Returns the extension itself when it is in the list, otherwise the literal "unknow".
        /// </summary>
        public static string ToFileIcon(this string s)
        {
            if (icons.Count(t => t == s) < 1) return "unknow";
            return s;
        }

        /// <summary>
        /// Trimmed "true" or "1" in any case gives the checked attribute; anything else gives an
        /// empty string.
        /// </summary>
        public static string ToCheckString(this string s)
        {
            s = s.Trim().ToLower();
            if (s == "true" || s == "1") return ToCheckString(true);
            return ToCheckString(false);
        }

        /// <summary>
        /// Accepts only "true" or "false"; "1" returns false.
        /// </summary>
        public static bool IsBooleanString(this string s)
        {
            s = s.Trim().ToLower();
            if (s == "true" || s == "false") return true;
            return false;
        }
    }
}
