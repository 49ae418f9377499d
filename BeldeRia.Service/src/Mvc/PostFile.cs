/*
 * Copies a posted file's name, content type and full contents into memory, or takes them directly,
 * and saves those contents to disk through SaveAs.
 */
using System;
using System.Web;
using System.IO;


namespace BeldeRia.Service.Mvc
{
    public class PostFile
    {
        public string Name { get; private set; }
        public string Type { get; private set; }
        public byte[] Buffer { get; private set; }

        public PostFile(HttpPostedFileBase file)
        {
            Name = file.FileName;
            Type = file.ContentType;
            // The buffer is sized from the stream's total Length, and the whole upload is
            // requested in a single Read call.
            byte[] b = new byte[file.InputStream.Length];
            file.InputStream.Read(b, 0, (int)file.InputStream.Length);
            Buffer = b;
        }

        public PostFile(string name,string type,byte[] buffer)
        {
            Name = name;
            Type = type;
            Buffer = buffer;
        }

        public void SaveAs(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                fs.Write(Buffer, 0, Buffer.Length);
            }
        }
    }
}
