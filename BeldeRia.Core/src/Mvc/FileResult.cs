/*
 * MVC action result that sends a file as an attachment. It looks up the file by FileID. If the
 * lookup returns null it falls back to the site logo under the configured skin, and otherwise it
 * increments the file's hit count and reads the upload from disk. Either branch produces a
 * download name, an extension for the content type and the full byte array. The response is then
 * cleared, given headers and body, and ended. Provider and FileID must be set before MVC calls
 * ExecuteResult.
 */
using System;

using System.Web;
using System.Web.Mvc;

using BeldeRia.Core;
using BeldeRia.Core.Data;
using BeldeRia.Core.Service;

namespace BeldeRia.Core.Mvc
{
    public sealed class FileResult : ActionResult
    {
        public int FileID { get; set; }

        public IDbProvider Provider { get; set; }

        public FileResult(IDbProvider provider)
        {
            // FileID 0 until the caller assigns it; the lookup at execution uses whatever value is
            // set then.
            FileID = 0;
            Provider = provider;
        }

        public override void ExecuteResult(ControllerContext context)
        {
            var file = File.Get(Provider, FileID);
            var config = Config.Get(Provider);

            int fileLength = 0;
            string fileName = string.Empty;
            byte[] fileByes = null;
            string fileExtName = string.Empty;

            if (file == null)
            {
                // Backslashes become '/' so one separator search works; "images\logo.png" becomes
                // "images/logo.png" and then "logo.png".
                fileName = config.logo.Replace('\\', '/');
                // The check is > 0, so a name whose only '/' is at position 0, such as
                // "/logo.png", keeps its leading slash.
                if (fileName.IndexOf('/') > 0)
                {
                    fileName = fileName.Substring(fileName.LastIndexOf('/') + 1);
                }
                // Without a '.', LastIndexOf returns -1 and the whole name becomes the extension,
                // which then maps to application/octet-stream.
                fileExtName = fileName.Substring(fileName.LastIndexOf('.') + 1);
                // The disk path uses config.logo as configured, not the normalized fileName.
                string path = context.HttpContext.Server.MapPath(string.Format("~/skins/{0}/{1}", config.skinpath,config.logo));
                System.IO.FileInfo fio = new System.IO.FileInfo(path);
                if (!fio.Exists)
                {
                    throw new Exception("站点logo设置错误,不存在该文件.");
                }
                fileByes = this.ReadFile(path, out fileLength);
            }
            else
            {
                // The hit is counted and saved before the file is read, so a read failure still
                // leaves the increment stored.
                file.hits += 1;
                File.Update(Provider, file);

                fileName = string.Format("{0}.{1}", file.name, file.type);
                fileExtName = file.type;
                // With uploadpath "~/upload", path "img", name "a" and type "png", this reads
                // "~/upload/img/a" and offers the download as "a.png".
                string filePath = string.Format("{0}/{1}/{2}", Config.Get(Provider).uploadpath, file.path, file.name);
                filePath = context.HttpContext.Server.MapPath(filePath);
                fileByes = this.ReadFile(filePath, out fileLength);
            }

            #region byte file
            context.HttpContext.Response.Clear();
            context.HttpContext.Response.ContentType = GetContentType(fileExtName);
            // UrlEncode keeps non-ASCII or special characters in the name safe to place in the
            // header.
            context.HttpContext.Response.AddHeader("Content-Disposition", "attachment;FileName=\"" + HttpUtility.UrlEncode(fileName) + "\"");
            context.HttpContext.Response.AddHeader("Content-Length", fileLength.ToString());
            context.HttpContext.Response.BinaryWrite(fileByes);
            // Response.End stops further output after the bytes are written.
            context.HttpContext.Response.End();
            #endregion
        }

        /// <summary>
        /// ReadFile
        /// </summary>
        private byte[] ReadFile(string path,out int length)
        {
            // Opens read-only and allows other readers, then loads the whole file into one array
            // sized to its length.
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, (int)fs.Length);

            // The stream length is cast to int, so the value fits only for files under about 2 GB.
            length = (int)fs.Length;

            fs.Close();
            fs.Dispose();

            return bytes;
        }

        private string GetContentType(string extName)
        {
            string name = string.Empty;
            // Trimmed and lowercased, so " PNG " matches "png".
            extName = extName.Trim().ToLower();
            switch (extName)
            {
                case "jpg":
                case "jpeg":
                    name = "image/jpeg";
                    break;
                case "gif":
                    name = "image/gif";
                    break;
                case "png":
                    name = "image/png";
                    break;
                case "bmp":
                    name = "image/bmp";
                    break;
                default:
                    name = "application/octet-stream";
                    break;
            }
            return name;
        }
    }
}
