/*
 * An MVC result that reads a file from the current skin's folder, replaces its skin path
 * placeholder and writes it to the response as UTF-8 XML. Provider must be set before the result
 * runs, because Config.Get(Provider) supplies the skin folder name.
 */
namespace BeldeRia.Core.Mvc
{
    using BeldeRia.Core.Service;
    using System;
    using System.IO;
    using System.Text;
    using System.Web.Mvc;
    using System.Web.Routing;

    public class TrackXSLResult : ActionResult
    {
        public string Path { get; private set; }

        public BeldeRia.Core.Data.IDbProvider Provider { get; set; }

        public TrackXSLResult(string path)
        {
            Path = path;
        }

        public override void ExecuteResult(ControllerContext context)
        {
            // Assumes the controller derives from Controller; otherwise the as cast yields null
            // and the next line throws.
            UrlHelper helper = (context.Controller as Controller).Url;

            // Path is appended right after the skin folder name. With skinpath blue and Path
            // /t.xsl, the string is /skins/blue/t.xsl before MapPath.
            string fileText = helper.Content(@"/skins/" + Config.Get(Provider).skinpath + Path);
            fileText = context.HttpContext.Server.MapPath(fileText);

            if (!System.IO.File.Exists(fileText))
            {
                // A missing file raises FileNotFoundException carrying only the relative Path, not
                // the mapped disk path.
                throw new FileNotFoundException(Path);
            }

            FileStream stream = new FileStream(fileText, FileMode.Open, FileAccess.Read, FileShare.Read);
            StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8);
            var tmp = new StringBuilder(reader.ReadToEnd());
            reader.Close();

            // Every {$skinpath} in the file becomes skins/ plus the skin folder name, without the
            // leading slash used for the disk lookup.
            tmp.Replace("{$skinpath}", helper.Content(@"skins/" + Config.Get(Provider).skinpath));

            context.HttpContext.Response.ContentType = "text/xml;charset=utf-8";
            context.HttpContext.Response.Write(tmp.ToString());
        }
    }
}
