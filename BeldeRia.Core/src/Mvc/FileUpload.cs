/*
 * Checks an uploaded file's size and extension and stores it under UploadPath/yyyyMM with a
 * generated name. The parameterless Save takes the first file of the current request, wraps it in
 * PostFile and passes it on to Save(PostFile). That method performs the checks, then fills
 * PostName, ExtName, SavePath and SaveName, which callers read after it returns. Each failure
 * throws an Exception whose message is meant for the user.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;

namespace BeldeRia.Core.Mvc
{
    /// <summary>
    /// 文件上传: 检查大小与类型, 保存到 {UploadPath}/{SavePath}/{SaveName}
    /// </summary>
    public class FileUpload
    {
        private HttpContextBase context;

        public FileUpload()
            : this(new HttpContextWrapper(HttpContext.Current))
        {
        }

        public FileUpload(HttpContextBase context)
        {
            this.context = context;
        }

        /// <summary>
        /// 最大文件大小(KB), 0 不限制
        /// </summary>
        public int MaxLength { get; set; }

        /// <summary>
        /// 允许的扩展名, 以|分隔, 为空不限制
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 上传根目录(虚拟路径)
        /// </summary>
        public string UploadPath { get; set; }

        /// <summary>
        /// 保存的文件名(无扩展名)
        /// </summary>
        public string SaveName { get; private set; }

        /// <summary>
        /// 保存的子目录
        /// </summary>
        public string SavePath { get; private set; }

        /// <summary>
        /// 扩展名(无点)
        /// </summary>
        public string ExtName { get; private set; }

        /// <summary>
        /// 原文件名
        /// </summary>
        public string PostName { get; private set; }

        /// <summary>
        /// 保存请求中上传的文件
        /// </summary>
        public void Save()
        {
            // Only the first posted file is taken, and any other files in the request are ignored.
            HttpPostedFileBase file = context.Request.Files.Count > 0 ? context.Request.Files[0] : null;
            if (file == null || file.ContentLength == 0 || string.IsNullOrEmpty(file.FileName))
            {
                throw new Exception("请选择要上传的文件.");
            }
            Save(new PostFile(file));
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        public void Save(PostFile file)
        {
            // MaxLength is in KB. For example, 200 allows up to 204800 bytes. A value of 0 or less
            // skips the check.
            if (MaxLength > 0 && file.Buffer.Length > MaxLength * 1024)
            {
                throw new Exception(string.Format("上传文件大小超过限制({0}KB).", MaxLength));
            }
            // Browsers that post a full client path still yield the bare name. For example,
            // C:\docs\photo.JPG becomes photo.JPG, and ExtName becomes jpg.
            PostName = Path.GetFileName(file.Name.Replace('\\', '/'));
            ExtName = Path.GetExtension(PostName).TrimStart('.').ToLower();
            // Both sides are lowercased, so a Type of Jpg|PNG accepts photo.png. A file with no
            // extension gives an empty ExtName.
            if (!string.IsNullOrEmpty(Type) && !Type.ToLower().Split('|').Contains(ExtName))
            {
                throw new Exception(string.Format("不允许上传该类型的文件,允许的类型为:{0}.", Type));
            }
            SavePath = DateTime.Now.ToString("yyyyMM");
            // The name is the day, hour, minute, second and millisecond, followed by six hex
            // digits of a new GUID. The file is saved without an extension, so callers combine
            // SaveName with ExtName themselves.
            SaveName = DateTime.Now.ToString("ddHHmmssfff") + Guid.NewGuid().ToString("N").Substring(0, 6);
            string folder = context.Server.MapPath(string.Format("{0}/{1}", UploadPath, SavePath));
            // CreateDirectory does nothing if the month folder already exists.
            Directory.CreateDirectory(folder);
            file.SaveAs(Path.Combine(folder, SaveName));
        }
    }
}
