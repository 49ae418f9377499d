/*
 * Extension methods on string, int and bool, used for web encoding, SQL quoting, parsing, hashing,
 * HTML filtering and small formatting jobs. UrlEncode, UrlDecode, HtmlEncode and HtmlDecode go
 * through HttpContext.Current.Server, so they need a running request; the rest are plain string
 * work. ToMD5 produces the lowercase password hashes that both login paths compare against. The
 * prefix helpers use WebConfig.PrefixKey, the same prefix the membership cookie names are built
 * from.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Security;
using Ganss.Xss;

namespace BeldeRia.Core.Utils
{
    /// <summary>
    /// 对String类型进行扩展.
    /// </summary>
    public static class Text
    {
        /// <summary>
        /// 对URL内容进行编码,以便在Web浏览器与Web服务器之间安全传递信息.
        /// </summary>
        /// <param name="s">来源字符串.</param>
        /// <returns>已编码的字符串.</returns>
        public static string UrlEncode(this string s)
        {
            return HttpContext.Current.Server.UrlEncode(s);
        }

        /// <summary>
        /// 对URL内容进行编码,以便在Web浏览器与Web服务器之间安全传递信息.
        /// </summary>
        /// <param name="s">来源字符串.</param>
        /// <returns>已编码的字符串.</returns>
        public static string UrlDecode(this string s)
        {
            return HttpContext.Current.Server.UrlDecode(s);
        }

        /// <summary>
        /// 对HTML编码.
        /// </summary>
        /// <param name="s">来源字符串.</param>
        /// <returns>已编码的字符串.</returns>
        public static string HtmlEncode(this string s)
        {
            s = HttpContext.Current.Server.HtmlEncode(s);
            // CRLF is replaced first so a Windows line break becomes one <br /> rather than two;
            // e.g. "a" CRLF "b" gives "a<br />b".
            s = s.Replace("\r\n", "<br />");
            s = s.Replace("\r", "<br />");
            s = s.Replace("\n", "<br />");
            return s;
        }

        /// <summary>
        /// 将HTML进行解码.
        /// </summary>
        /// <param name="s">来源字符串.</param>
        /// <returns>已解码的字符串.</returns>
        public static string HtmlDecode(this string s)
        {
            return HttpContext.Current.Server.HtmlDecode(s);
        }

        /// <summary>
        /// SQL语句编码.
        /// </summary>
        /// <param name="s">来源字符串.</param>
        /// <returns>已编码的字符串.</returns>
        public static string SqlEncode(this string s)
        {
            StringBuilder b = new StringBuilder(s);
            // Doubles single quotes for use inside a SQL string literal, e.g. O'Neil becomes
            // O''Neil; no other character is changed.
            b.Replace("'", "''");
            return b.ToString();
        }

        /// <summary>
        /// 将string类性的数据转换成int类型.
        /// </summary>
        /// <param name="s">string字符串.</param>
        /// <param name="defaultvalue">转换失败返回的数据.</param>
        /// <returns>转换失败返回的数据值.</returns>
        public static int ToInt32(this string s, int defaultvalue)
        {
            int result;
            // Text that is not an integer or lies outside the int range, such as "12a" or
            // "3000000000", returns defaultvalue.
            if (int.TryParse(s, out result))
                return result;
            return defaultvalue;
        }

        /// <summary>
        /// 将string类性的数据转换成int类型.
        /// </summary>
        /// <param name="s">string字符串.</param>
        /// <returns></returns>
        public static int ToInt32(this string s)
        {
            return ToInt32(s, 0); ;
        }
       
        /// <summary>
        /// 从表单提交过来的内容进行过滤.
        /// </summary>
        /// <param name="s">来源字符串.</param>
        /// <returns>过来后的字符串.</returns>
        public static string FormEncode(this string s)
        {
            // Null becomes an empty string so callers can chain further string calls.
            if (s == null)
                return string.Empty;
            return s.Trim();
        }

        /// <summary>
        /// ASP.NET加密方法,进行MD5加密.
        /// </summary>
        /// <param name="s">当前字符串.</param>
        /// <returns>加密后的字符串.</returns>
        public static string ToMD5(this string s)
        {
            // FormsAuthentication returns uppercase hex; lowering it gives the 32-character
            // lowercase form that stored passwords are compared with.
            return FormsAuthentication.HashPasswordForStoringInConfigFile(s, "MD5").ToLower();
        }
		
		/// <summary>
		/// 添加前缀.
		/// </summary>
		/// <param name="s">当前字符串.</param>
		/// <returns>增加后的字符串.</returns>
		public static string AddPrefix(this string s)
		{
			return WebConfig.PrefixKey + s;
		}
		
		/// <summary>
		/// 移除前缀.
		/// </summary>
		/// <param name="s">当前字符串.</param>
		/// <returns>移除后的字符串.</returns>
		public static string RemovePrefix(this string s)
		{
			if (string.IsNullOrEmpty(s))
				return s;
			// A string shorter than the prefix is returned unchanged instead of reaching
			// Substring, which would throw.
			if (s.Length < WebConfig.PrefixKey.Length)
				return s;
			// Removes the first PrefixKey.Length characters without checking that they are the
			// prefix; e.g. with a three-character prefix, "abcdef" becomes "def".
			return s.Substring(WebConfig.PrefixKey.Length);
		}
        
        #region Other
        /// <summary>
        /// 转换为bool类型的对象.
        /// </summary>
        /// <param name="s">.</param>
        /// <returns>返回转换后的结果.</returns>
        public static bool ToBoolean(this string s)
        {
            bool flage = false;
            // bool.TryParse accepts only true or false in any letter case; "1" or "yes" fails and
            // yields false.
            bool.TryParse(s, out flage);
            return flage;
        }

        /// <summary>
        /// 将int转换成bool类型.
        /// </summary>
        /// <param name="i">要转换的int.</param>
        /// <returns>返回转换后的结果.</returns>
        /// <remarks>大于0是为true,小于等于0则为false.</remarks>
        public static bool ToBoolean(this int i)
        {
            // Zero and negative values both give false.
            if (i > 0)
                return true;
            return false;
        }

        /// <summary>
        /// 返回checkbox所需要的checkstring.
        /// </summary>
        /// <param name="b">当前值.</param>
        /// <returns>checkstring.</returns>
        public static string ToCheckString(this bool b)
        {
            if (b)
                return " checked=\"checked\"";
            return string.Empty;
        }

        /// <summary>
        /// 防XSS攻击，过滤危险标记.
        /// </summary>
        /// <param name="s">来源字符串.</param>
        /// <returns>传过来的字符串.</returns>
        public static string ToSafeHtml(this string s)
        {
            // Removes only the opening or closing tag of script, frame, iframe, style, html, body,
            // title, link, meta and object, plus tags starting with <? or <%; text between such
            // tags stays.
            s = Regex.Replace(s, "<\\s*(\\/?)\\s*(script|i?frame|style|html|body|title|link|meta|object|\\?|\\%)([^>]*?)>", string.Empty, RegexOptions.IgnoreCase);
            // Cuts an on-event attribute and everything after it up to the end of the tag, e.g. <a
            // href=x onclick=f()> becomes <a href=x >; HtmlSanitizer then makes the final pass
            // over the result.
            s = Regex.Replace(s, "(<[^>]*)on[a-zA-Z]+\\s*=([^>]*>)", "$1>", RegexOptions.IgnoreCase);
            return new HtmlSanitizer().Sanitize(s);
        }

        /// <summary>
        /// 移除HTML代码,用于RSS输出.
        /// </summary>
        /// <param name="s">来源字符串.</param>
        /// <returns>已移除HTML的字符串.</returns>
        public static string RemoveHtml(this string s)
        {
            // Strips anything from < to the next >, so a plain-text < followed later by > is
            // removed as well.
            return Regex.Replace(s, "<\\/?[^>]+>", string.Empty);
        }

        /// <summary>
        /// 修正传递过来的标准URL.
        /// </summary>
        /// <param name="s">原字符串.</param>
        /// <returns>处理好的字符串.</returns>
        /// <remarks>错误斜杠的替换,交然结尾斜杠,http前缀的补充.</remarks>
        public static string ToFullUrl(this string s)
        {
            s = s.Replace('\\', '/');
            if (s.Length > 0 && s[s.Length - 1] == '/')
                s = s.Substring(0, s.Length - 1);
            if (!s.StartsWith("http://") && !s.StartsWith("https://"))
                s = "http://" + s;
            return s;
        }

        /// <summary>
        /// 追加路径.
        /// </summary>
        /// <param name="s">原字符串.</param>
        /// <param name="path">被追加的路径.</param>
        /// <returns>追加后的字符串.</returns>
        public static string AppendPath(this string s, string path)
        {
            // Path.Combine returns path alone when path is rooted, discarding s.
            return Path.Combine(s, path);
        }

        /// <summary>
        /// 过滤路径中的非法字符.
        /// </summary>
        /// <param name="s">原字符串.</param>
        /// <returns>符合文件夹名称标准的字符串.</returns>
        public static string ToFileName(this string s)
        {
            // The listed characters are deleted, not replaced, so a:b/c becomes abc.
            StringBuilder b = new StringBuilder(s);
            b.Replace("/", string.Empty);
            b.Replace("\\", string.Empty);
            b.Replace(":", string.Empty);
            b.Replace("*", string.Empty);
            b.Replace("?", string.Empty);
            b.Replace(",", string.Empty);
            b.Replace("<", string.Empty);
            b.Replace(">", string.Empty);
            b.Replace("|", string.Empty);
            return b.ToString();
        }
        
        private static string[] icons = new string[]{ "asp", "bmp","css","doc", "gif", "htm", "html", "jpg", "jpeg", "png", "js", "mbk", "mdb", "mp3", "pdf", "swf", "wma", "wmv", "xml", "xls","zip","rar","7z","gz","bz2" };
        /// <summary>
        /// 得到可用的文件图标.
        /// </summary>
        /// <param name="s">文件名.</param>
        /// <returns>文件图标.</returns>
        public static string ToFileIcon(this string s)
        {
            // Matching is exact and case-sensitive against the list, so "JPG" or ".jpg" returns
            // "unknow".
            if (icons.Count(t => t == s) < 1)
                return "unknow";
            return s;
        }
        
        /// <summary>
        /// 转换为勾选所需的Checkstring.
        /// </summary>
        /// <param name="s">当前字符串.</param>
        /// <returns>勾选时所用的字符串.</returns>
        public static string ToCheckString(this string s)
        {
            // Example: " True " or "1" gives the checked attribute; "yes" gives an empty string.
            s = s.Trim().ToLower();
            if (s == "true" || s == "1")
                return true.ToCheckString();
            return false.ToCheckString();
        }

        /// <summary>
        /// 是否是一个bool类型的字符串.
        /// </summary>
        /// <param name="s">当前字符串.</param>
        /// <returns>如果是bool类型的字符串返回true,否则返回false.</returns>
        public static bool IsBooleanString(this string s)
        {
            s = s.Trim().ToLower();
            if (s == "true" || s == "false")
                return true;
            return false;
        }

        /// <summary>
        /// 判断是否是一个EMail地址.
        /// </summary>
        /// <param name="s">当前字符串.</param>
        /// <returns>bool值.</returns>
        public static bool IsMail(this string s)
        {
            string pattern = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            return Regex.IsMatch(s, pattern);
        }
        #endregion Other
    }
}
