/*
 * Serves a skin file, typically XSL, for trackback responses. It resolves the file under the
 * configured skin folder, replaces every {$skinpath} marker with the skin's URL path, and writes
 * the text as UTF-8 XML to the response. Provider must be set before execution, because both path
 * steps read the skin name from Config through it.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.IO;
using BeldeRia.Data;

namespace BeldeRia.Service.Mvc
{
    /// <summary>
    /// 用于应用程序引用日志（track）的XML结果
    /// </summary>
    public class TrackXSLResult
        : ActionResult
    {
        /// <summary>
        /// 装入XSL路径(web://站点路径/[Path])
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// 数据库驱动配置
        /// </summary>
        public IDbProvider Provider { get; set; }

        /// <summary>
        /// TrackXSL结果类的构造函数
        /// </summary>
        /// <param name="path">XSL在web站点的虚拟路径</param>
        public TrackXSLResult(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Track XSL视图执行类
        /// </summary>
        /// <param name="context">Controller的上下文</param>
        public override void ExecuteResult(ControllerContext context)
        {
            UrlHelper url = (context.Controller as Controller).Url;
            // Url.Content leaves paths not starting with "~" unchanged. With skin "default" and
            // Path "/track.xsl" this gives "/skins/default/track.xsl", which MapPath then turns
            // into a disk path.
            string skinpath = url.Content("/skins/" + Service.Config.Get(Provider).skinpath + Path);

            skinpath = context.HttpContext.Server.MapPath(skinpath);
            if (!System.IO.File.Exists(skinpath))
            {
                // The exception message carries only the relative Path, not the full disk path.
                throw new FileNotFoundException(Path);
            }
            FileStream fs = new FileStream(skinpath, FileMode.Open, FileAccess.Read, FileShare.Read);
            StreamReader sr = new StreamReader(fs, Encoding.UTF8);
            StringBuilder sb = new StringBuilder(sr.ReadToEnd());
            // Closing the reader also closes the underlying FileStream.
            sr.Close();
            // The replacement is the relative form "skins/<skin>", without a leading slash.
            sb.Replace("{$skinpath}", url.Content("skins/" + Service.Config.Get(Provider).skinpath));
            context.HttpContext.Response.ContentType = "text/xml;charset=utf-8";
            context.HttpContext.Response.Write(sb.ToString());
        }
    }
}
