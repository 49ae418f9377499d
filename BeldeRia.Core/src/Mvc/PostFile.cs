/*
 * Holds an uploaded file's name, content type and bytes in memory, either read from an ASP.NET
 * posted file or given directly. It can then write those bytes to disk.
 */
using System;
using System.Web;
using System.Web.Mvc;
using BeldeRia.Core.Utils;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace BeldeRia.Core.Mvc
{
    public class PostFile
    {
        public string Name { get; private set; }

        public string Type { get; private set; }

        public byte[] Buffer { get; private set; }

        public PostFile(HttpPostedFileBase file)
        {
            this.Name = file.FileName;
            this.Type = file.ContentType;

            // The buffer is sized from the stream length, so the whole upload is held in memory at
            // once.
            var buffer = new byte[file.InputStream.Length];
            file.InputStream.Read(buffer, 0, (int)file.InputStream.Length);
            this.Buffer = buffer;
        }

        public PostFile(string name, string type, byte[] buffer)
        {
            this.Name = name;
            this.Type = type;
            this.Buffer = buffer;
        }

        public void SaveAs(string path)
        {
            // FileMode.Create makes a new file or truncates an existing one, so saving twice to
            // one path keeps only the last write.
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                stream.Write(this.Buffer, 0, this.Buffer.Length);
            }
        }
    }
}
