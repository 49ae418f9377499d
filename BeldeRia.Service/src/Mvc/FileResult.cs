/*
 * Sends an uploaded file, or the site logo when no file record is found, to the client as an
 * attachment. ExecuteResult looks up the record by FileID, adds one hit and builds the physical
 * path under the upload folder; without a record it uses the logo under the configured skin folder
 * instead. It then reads the whole file into memory and writes it with a content type chosen from
 * the extension. FileID must be set before the result runs, and the provider given to the
 * constructor is used for every lookup and for the hit update.
 */
using System;
using System.Web;
using System.Web.Mvc;
using BeldeRia.Data;
using BeldeRia.Entity;
using System.IO;

namespace BeldeRia.Service.Mvc
{
    /// <summary>
    /// ViewData文件下载响应
    /// </summary>
    public sealed class FileResult : ActionResult
    {
        /// <summary>
        /// Defaults to 0; any ID for which the lookup returns null makes the response send the site
        /// logo instead.
        /// </summary>
        public int FileID { get; set; }
        public IDbProvider Provider { get; set; }

        public FileResult(IDbProvider provider)
        {
            this.FileID = 0;
            this.Provider = provider;
        }

        public override void ExecuteResult(ControllerContext context)
        {
            lb_file model = File.Get(this.Provider,this.FileID);
            var config = Config.Get(this.Provider);
            //文件长度
            int length = 0;
            //待输出的文件名
            string outFileName = string.Empty;
            //待输出的文件二进制数据
            byte[] outFile = null;
            //获得mime类型
            string fileType = string.Empty;
            //如果为0则使用站点的LOGO
            if (model == null)
            {
                // Backslashes become slashes so that one LastIndexOf finds the last segment; e.g.
                // "img\logo.png" becomes "img/logo.png" and then "logo.png". A value whose only
                // slash is its first character is kept whole, because IndexOf must be greater than
                // 0.
                outFileName = config.logo.Replace('\\', '/');
                if (outFileName.IndexOf('/') > 0) outFileName = outFileName.Substring(outFileName.LastIndexOf('/') + 1);
                // The extension is whatever follows the last dot; with no dot LastIndexOf gives
                // -1, so the whole name is used, and GetContentType maps it to
                // application/octet-stream.
                fileType = outFileName.Substring(outFileName.LastIndexOf('.') + 1);
                // The full configured logo value, not the trimmed download name, is joined to the
                // skin folder to find the file on disk.
                string temp = context.HttpContext.Server.MapPath(string.Format("~/skins/{0}/{1}", config.skinpath, config.logo));

                //文件检查
                System.IO.FileInfo fileinfo = new System.IO.FileInfo(temp);
                if (!fileinfo.Exists) throw new Exception("站点logo设置错误,不存在该文件.");

                //读取文件到二进制
                outFile = ReadFile(temp, out length);
            }
            else
            {
                //点击次数+1
                model.hits += 1;
                // The hit is saved before the file is read, so a download whose read then fails is
                // still counted.
                File.Update(this.Provider, model);

                outFileName = string.Format("{0}.{1}", model.name, model.type);
                fileType = model.type;
                // The stored file is found by model.name alone, while the download name adds
                // model.type as the extension.
                string temp = string.Format("{0}/{1}/{2}", Config.Get(this.Provider).uploadpath, model.path, model.name);
                temp = context.HttpContext.Server.MapPath(temp);

                //读取文件到二进制
                outFile = ReadFile(temp, out length);
            }


            //以文件流将文件发送
            context.HttpContext.Response.Clear();
            context.HttpContext.Response.ContentType = GetContentType(fileType);
            // The name is URL-encoded so that non-ASCII file names can travel in the header.
            context.HttpContext.Response.AddHeader("Content-Disposition", "attachment;FileName=\"" + HttpUtility.UrlEncode(outFileName) + "\"");
            context.HttpContext.Response.AddHeader("Content-Length", length.ToString());

            context.HttpContext.Response.BinaryWrite(outFile);

        }


        private byte[] ReadFile(string path, out int length)
        {
             // Reads the whole file into one buffer; shared read access lets several downloads of
             // the same file open it at the same time.
             System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
             byte[] bb = new byte[(int)fs.Length];
             fs.Read(bb, 0, (int)fs.Length);
             length = (int)fs.Length;
             fs.Close();

             return bb;
        }

        private string GetContentType(string extName)
        {
            string type = string.Empty;
            // The extension is trimmed and lower-cased, so " PNG" maps to image/png; anything not
            // listed falls back to application/octet-stream.
            extName = extName.Trim().ToLower();
            switch (extName)
            {
                case "jpg":
                case "jpeg":
                    type= "image/jpeg";
                    break;
                case "gif":
                    type= "image/gif";
                    break;
                case "png":
                    type= "image/png";
                    break;
                case "bmp":
                    type= "image/bmp";
                    break;
                default:
                    type = "application/octet-stream";
                    break;
            }

            return type;
        }

    }

}
