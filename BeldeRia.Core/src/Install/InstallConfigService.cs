/*
 * Reads and writes the installer settings as an XML-serialized InstallConfig at a fixed
 * application-relative path, which is mapped to a disk path with Fetch.MapPath on every call.
 */
namespace BeldeRia.Core.Install
{
    using System;
    using System.IO;
    using System.Xml.Serialization;

    using BeldeRia.Core.Utils;

    public static class InstallConfigService
    {
        private static readonly string _path = "~/install/install.config";

        private static string getRealPath()
        {
            return Fetch.MapPath(_path);
        }

        public static InstallConfig Read()
        {
            string path = getRealPath();

            // A missing file throws, but a file that fails to deserialize gives null, so callers
            // have to handle both outcomes.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException(_path);
            }

            InstallConfig result = null;

            // FileShare.ReadWrite allows this read while another stream already has the file open
            // for writing.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                XmlSerializer xs = new XmlSerializer(typeof(InstallConfig));

                try
                {
                    result = xs.Deserialize(fs) as InstallConfig;
                }
                catch
                { }
            }

            return result;
        }

        public static void Write(InstallConfig config)
        {
            if (config == null) throw new ArgumentNullException("config");

            string path = getRealPath();

            // FileMode.Create replaces any existing file, clearing its old content before
            // serialization.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                XmlSerializer xs = new XmlSerializer(typeof(InstallConfig));
                xs.Serialize(fs, config);
            }
        }
    }
}
