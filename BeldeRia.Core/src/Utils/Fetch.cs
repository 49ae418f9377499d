/*
 * Static helpers read the current ASP.NET request to work out folder paths, URLs, a parent domain,
 * cross-domain checks, robot detection, the client IP and browser or OS names, plus a trust-level
 * probe and a recursive folder size. Nothing is cached: each property recomputes on every access.
 * The request-based properties read HttpContext.Current without a null check, so they need a
 * request thread; MapPath alone falls back to the application root when there is no context.
 * VisualUrlPath and VisualPhysicalPath build on RootPath and CurrentPath, the two cross-domain
 * checks compare Referrer with ServerDomain, IsRobots runs its keyword test only when UserBrowser
 * gives "Unknown", and GetInfo does its matching through Instr.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.Configuration;
using System.Text.RegularExpressions;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web.Caching;
using System.Net.Mail;

namespace BeldeRia.Core.Utils
{
    public class Fetch
    {
        #region Public Var
        public const string BuildDate = "2009-04-05";
        public const string PublicUrl = "http://torlavio.example/";
        /// <summary>
        /// Both values are const, so this one is joined from PublicUrl at compile time, and
        /// assemblies that reference it keep the old text until they are rebuilt.
        /// </summary>
        public const string PublicInfoUrl = PublicUrl + "info.xml";
        public const string Version = "BeldeRia 2.0.7";
        #endregion

        #region Path Url
        public static string CurrentPath
        {
            get
            {
                // MapPath of "./" resolves relative to the folder of the requested page and gives
                // that folder's physical path; RootPath below does the same for the application
                // root.
                return HttpContext.Current.Server.MapPath(@"./");
            }
        }

        public static string RootPath
        {
            get
            {
                return HttpContext.Current.Server.MapPath(@"~/");
            }
        }

        public static string VisualUrlPath
        {
            get
            {
                // Paths are compared case-insensitively, so a page directly in the application
                // root yields "/".
                if (RootPath.ToLower() == CurrentPath.ToLower())
                {
                    return @"/";
                }
                else
                {
                    // Cuts off the root prefix but keeps its last character, so the result starts
                    // with a separator: with a root of C:\site\ and a current folder of
                    // C:\site\admin\, Substring(7) gives \admin\, which becomes /admin/.
                    return CurrentPath.Substring(RootPath.Length - 1).Replace(@"\", @"/");
                }
            }
        }

        public static string VisualPhysicalPath
        {
            get
            {
                if (RootPath.ToLower() == CurrentPath.ToLower())
                {
                    return @"\";
                }
                else
                {
                    // Same slicing as VisualUrlPath but with backslashes kept, so the example
                    // there gives \admin\.
                    return CurrentPath.Substring(RootPath.Length - 1).Replace(@"/", @"\");
                }
            }
        }

        public static string VisualCurrentPath
        {
            get
            {
                // This local variable hides the VisualUrlPath property, so the property is not
                // evaluated here; the local holds the virtual request path.
                string VisualUrlPath = HttpContext.Current.Request.Path;
                // Drops the last segment and its slash: /admin/edit.aspx gives /admin, and a page
                // at the root such as /default.aspx gives an empty string.
                VisualUrlPath = VisualUrlPath.Substring(0, VisualUrlPath.LastIndexOf("/"));
                if (VisualUrlPath == @"/")
                {
                    return string.Empty;
                }
                return VisualUrlPath;
            }
        }
        #endregion

        public static string CurrentUrl
        {
            get
            {
                string Url = HttpContext.Current.Request.Url.ToString();
                // Keeps the text up to and including the last '/', so the page name and everything
                // after it are removed and the result ends with '/'.
                if (Url.LastIndexOf('/') != -1)
                    Url = Url.Substring(0, Url.LastIndexOf('/') + 1);
                return Url;
            }
        }

        public static string Referrer
        {
            get
            {
                Uri tmp = HttpContext.Current.Request.UrlReferrer;
                // A request without a Referer header yields an empty string, which the
                // cross-domain checks below count as another domain.
                if (tmp == null)
                    return string.Empty;
                return Convert.ToString(tmp);
            }
        }

        public static string ServerDomain
        {
            get
            {
                string host = HttpContext.Current.Request.Url.Host.ToLower().Trim();
                // Hosts with fewer than three dot-separated labels, or hosts that look like a
                // dotted IPv4 address, are returned whole.
                string[] labels = host.Split('.');
                //如果是IP则直接返回
                if (labels.Length < 3 || Regex.IsMatch(host, @"^[0-9]{1,3}.[0-9]{1,3}.[0-9]{1,3}.[0-9]{1,3}$"))
                    return host;
                // Removes the first label and its dot, so a.b.c becomes b.c.
                string parentDomain = host.Remove(0, host.IndexOf(".") + 1);
                // When the remainder begins with com., net., org. or gov., the full host is
                // returned instead: a.com.cn stays a.com.cn, while a.b.com.cn gives b.com.cn.
                if (parentDomain.StartsWith("com.") || parentDomain.StartsWith("net.") || parentDomain.StartsWith("org.") || parentDomain.StartsWith("gov."))
                    return host;
                return parentDomain;
            }
        }

        public static bool IsGetFromAnotherDomain
        {
            get
            {
                // Only POST is exempt, so GET, HEAD and any other method go through the referrer
                // test.
                if (HttpContext.Current.Request.HttpMethod == "POST")
                    return false;
                // The test searches for ServerDomain as a plain substring anywhere in the referrer
                // text; an empty referrer gives -1 and so counts as another domain.
                return Referrer.IndexOf(ServerDomain) == -1;
            }
        }

        public static bool IsPostFromAnotherDomain
        {
            get
            {
                // This mirrors IsGetFromAnotherDomain with the roles swapped: only GET is exempt,
                // so POST and every other method are checked.
                if (HttpContext.Current.Request.HttpMethod == "GET")
                {
                    return false;
                }
                return Referrer.IndexOf(ServerDomain) == -1;
            }
        }

        public static bool IsRobots
        {
            get
            {
                bool result = false;
                // Recognised browsers are never treated as robots; only an agent that UserBrowser
                // cannot classify reaches the keyword test.
                if (UserBrowser == "Unknown")
                {
                    string userAgent = HttpContext.Current.Request.UserAgent;
                    if (userAgent == null)
                    {
                        // A request with no User-Agent header counts as a robot.
                        return true;
                    }
                    userAgent = userAgent.ToLower();
                    if (userAgent.IndexOf("http://") == -1)
                    {
                        return result;
                    }
                    // Matching is by lower-case substring, so any agent containing, for example,
                    // "google" or "seek" counts as a robot.
                    string[] AgentList = "spider|robot|scooter|archiver|clawler|seek|slurp|google|msnbot|baidu|lycos|gulliver|grabber|fast".Split('|');
                    foreach (string Agent in AgentList)
                    {
                        if (userAgent.IndexOf(Agent) != -1)
                        {
                            return true;
                        }
                    }
                }
                return result;
            }
        }

        public static string UserIp
        {
            get
            {
                // The X-Forwarded-For value takes precedence over REMOTE_ADDR whenever it is
                // present and non-empty.
                string ip = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
                if ((ip == null) || (ip == string.Empty))
                {
                    ip = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                }
                // Anything not shaped like a single dotted IPv4 address, such as a comma-separated
                // forwarded list or an IPv6 address, is reported as "Unknown".
                if (!Regex.IsMatch(ip, @"^[0-9]{1,3}.[0-9]{1,3}.[0-9]{1,3}.[0-9]{1,3}$"))
                {
                    return "Unknown";
                }
                return ip;
            }
        }

        /// <summary>
        /// Without a context, leading '~' and '/' characters are trimmed and the rest is joined to
        /// the application's physical root, so ~/App_Data/a.xml becomes that root plus
        /// App_Data/a.xml; leading backslashes are not trimmed.
        /// </summary>
        public static string MapPath(string vPath)
        {
            // WCF 服务的操作线程没有 HttpContext
            if (HttpContext.Current == null)
                return Path.Combine(HttpRuntime.AppDomainAppPath, vPath.TrimStart('~', '/'));
            return HttpContext.Current.Server.MapPath(vPath);
        }

        /// <summary>
        /// Demands each level from Unrestricted down to Minimal and returns the first one that does
        /// not throw SecurityException, so the order of the array decides the result; if every
        /// demand fails, it returns None.
        /// </summary>
        public static AspNetHostingPermissionLevel GetCurrentTrustLevel()
        {
            AspNetHostingPermissionLevel trustLevel;
            AspNetHostingPermissionLevel[] trust = {
                     AspNetHostingPermissionLevel.Unrestricted,
                     AspNetHostingPermissionLevel.High,
                     AspNetHostingPermissionLevel.Medium,
                     AspNetHostingPermissionLevel.Low,
                     AspNetHostingPermissionLevel.Minimal
                };
            foreach (AspNetHostingPermissionLevel trustlevel in trust)
            {
                trustLevel = trustlevel;
                try
                {
                    new AspNetHostingPermission(trustLevel).Demand();
                }
                catch (SecurityException)
                {
                    continue;
                }
                return trustLevel;
            }
            return AspNetHostingPermissionLevel.None;
        }

        /// <summary>
        /// 取得客户端的操作系统及浏览器版本
        /// </summary>
        public static string GetInfo(string Info, int Type)
        {
            // Any Type other than 1 or 2 skips the switch and returns this empty string.
            string sTemp = "";
            //类型。1表示获取操作系统，2表示获取浏览器类型
            switch (Type)
            {
                case 1:
                    // Checks run top to bottom and the first hit wins, so NT 5.2 and NT 5.1 must
                    // stay ahead of NT 5; matching is case-sensitive, so only the lower-case
                    // spellings of webzip, flashget and offline match.
                    if (Instr(Info, "NT 5.2") > 0)
                    {
                        sTemp = "Windows 2003";
                    }
                    else if (Instr(Info, "NT 5.1") > 0)
                    {
                        sTemp = "Windows XP";
                    }
                    else if (Instr(Info, "Tel") > 0)
                    {
                        sTemp = "Telport";
                    }
                    else if (Instr(Info, "webzip") > 0)
                    {
                        sTemp = "webzip";
                    }
                    else if (Instr(Info, "flashget") > 0)
                    {
                        sTemp = "flashget";
                    }
                    else if (Instr(Info, "offline") > 0)
                    {
                        sTemp = "offline";
                    }
                    else if (Instr(Info, "NT 5") > 0)
                    {
                        sTemp = "Windows 2000";
                    }
                    else if (Instr(Info, "NT 4") > 0)
                    {
                        sTemp = "Windows NT4";
                    }
                    else if (Instr(Info, "98") > 0)
                    {
                        sTemp = "Windows 98";
                    }
                    else if (Instr(Info, "95") > 0)
                    {
                        sTemp = "Windows 95";
                    }
                    else
                    {
                        // Text that matches none of the checks is reported as Windows XP rather
                        // than left empty.
                        sTemp = "Windows XP";
                    }
                    break;
                case 2:
                    // The first hit wins here too, so MSIE 6.0b must stay ahead of MSIE 6.0, and
                    // MSIE 5.01 ahead of MSIE 5.0, which it contains.
                    if (Instr(Info, "NetCaptor 6.5.0") > 0)
                    {
                        sTemp = "NetCaptor 6.5.0";
                    }
                    else if (Instr(Info, "MyIe 3.1") > 0)
                    {
                        sTemp = "MyIe 3.1";
                    }
                    else if (Instr(Info, "NetCaptor 6.5.0RC1") > 0)
                    {
                        sTemp = "NetCaptor 6.5.0RC1";
                    }
                    else if (Instr(Info, "NetCaptor 6.5.PB1") > 0)
                    {
                        sTemp = "NetCaptor 6.5.PB1";
                    }
                    else if (Instr(Info, "MSIE 6.0b") > 0)
                    {
                        sTemp = "Internet Explorer 6.0b";
                    }
                    else if (Instr(Info, "MSIE 6.0") > 0)
                    {
                        sTemp = "Internet Explorer 6.0";
                    }
                    else if (Instr(Info, "MSIE 5.5") > 0)
                    {
                        sTemp = "Internet Explorer 5.5";
                    }
                    else if (Instr(Info, "MSIE 5.01") > 0)
                    {
                        sTemp = "Internet Explorer 5.01";
                    }
                    else if (Instr(Info, "MSIE 5.0") > 0)
                    {
                        sTemp = "Internet Explorer 5.0";
                    }
                    else if (Instr(Info, "MSIE 4.0") > 0)
                    {
                        sTemp = "Internet Explorer 4.0";
                    }
                    else
                    {
                        // Unmatched text defaults to Internet Explorer 6.0.
                        sTemp = "Internet Explorer 6.0";
                    }
                    break;
            }
            return sTemp;
        }

        /// <summary>
        /// 模拟Instr函数
        /// </summary>
        private static int Instr(string strA, string strB)
        {
            // Removes every occurrence of strB and compares the result with the original using
            // culture-sensitive string.Compare, returning 1 only when that comparison is positive;
            // an empty strB makes Replace throw.
            if (string.Compare(strA, strA.Replace(strB, "")) > 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取浏览器类型
        /// </summary>
        public static string UserBrowser
        {
            get
            {
                string agent = HttpContext.Current.Request.UserAgent;
                if (agent != null)
                {
                    // Lower-casing first makes every test below case-insensitive, which is why the
                    // IE result is built from lower-case text.
                    agent = agent.ToLower();
                    // The order of these tests matters: the first product name found anywhere in
                    // the agent wins.
                    if (agent.IndexOf("firefox") != -1)
                    {
                        return "Firefox";
                    }
                    if (agent.IndexOf("firebird") != -1)
                    {
                        return "Firebird";
                    }
                    if (agent.IndexOf("myie") != -1)
                    {
                        return "MyIE";
                    }
                    if (agent.IndexOf("opera") != -1)
                    {
                        return "Opera";
                    }
                    if (agent.IndexOf("netscape") != -1)
                    {
                        return "Netscape";
                    }
                    // The fallback reads the second ';'-separated field: for mozilla/4.0
                    // (compatible; msie 6.0; windows nt 5.1) that field is " msie 6.0", returned
                    // as "IE 6.0", and a field of just "u" gives "Mozilla".
                    string[] parts = agent.Split(';');
                    if (parts.Length > 1)
                    {
                        if (parts[1].Trim() == "u")
                        {
                            return "Mozilla";
                        }
                        if (parts[1].IndexOf("msie") != -1)
                        {
                            return parts[1].Replace("msie", "IE").Trim();
                        }
                    }
                }
                // Null agents and anything unmatched give "Unknown", which IsRobots depends on.
                return "Unknown";
            }
        }

        /// <summary>
        /// 获取文件夹尺寸
        /// </summary>
        public static long GetFilesSize(string path)
        {
            // Recurses into every subdirectory and sums the file lengths in bytes; a missing or
            // unreadable folder anywhere in the tree makes the enumeration throw.
            DirectoryInfo dir = new DirectoryInfo(path);
            long size = 0;
            foreach (FileSystemInfo fsi in dir.GetFileSystemInfos())
            {
                if (fsi is FileInfo)
                {
                    size += ((FileInfo)fsi).Length;
                }
                else
                {
                    size += GetFilesSize(fsi.FullName);
                }
            }
            return size;
        }
    }
}
