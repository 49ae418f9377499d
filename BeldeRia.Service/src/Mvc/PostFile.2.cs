/*
 * Holds an upload's name, content type and bytes in memory and can write the bytes to a path. One
 * constructor copies them from an HttpPostedFileBase, and the other stores the three given values
 * as they are.
 */
using System;
using System.Web;

namespace BeldeRia.Service.Mvc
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
            byte[] buffer = new byte[file.InputStream.Length];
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
            // FileMode.Create replaces any existing file at path with these bytes.
            using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
            {
                fs.Write(this.Buffer, 0, this.Buffer.Length);
            }
        }
    }
}
