/*
 * Holds two first-in, first-out queues of install operations, one for the second step and one for
 * the third, and stores the whole object in a file with binary serialization. Save and Load each
 * take a path and resolve it with Fetch.MapPath. SavePath starts as the static default but neither
 * method reads it.
 */
using System;
using System.Collections.Generic;
using BeldeRia.Core.Utils;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace BeldeRia.Core.Install
{
    [Serializable]
    public class InstallQueue
    {
        /// <summary>
        /// Default location, a "~" path that Save and Load resolve through Fetch.MapPath.
        /// </summary>
        public static readonly string Path = "~/install/operations.dat";
        public string SavePath { get; set; }

        /// <summary>
        /// 第二步安装操作队列
        /// </summary>
        public Queue<IInstallOperation> Step2 { get; private set; }
        /// <summary>
        /// 第三步安装操作队列
        /// </summary>
        public Queue<IInstallOperation> Step3 { get; private set; }

        public InstallQueue()
        {
            Step2 = new Queue<IInstallOperation>();
            Step3 = new Queue<IInstallOperation>();
            SavePath = Path;
        }

        public static void Save(string path, InstallQueue obj)
        {
            path = Fetch.MapPath(path);
            System.Runtime.Serialization.IFormatter formatter = new BinaryFormatter();

            // FileMode.Create truncates an existing file, so each save replaces the stored queues
            // rather than appending to them.
            using (FileStream fs = new FileStream(path,
                    FileMode.Create, FileAccess.Write, FileShare.Write))
            {
                // The whole object graph is written, so every queued operation and its Data must
                // also be serializable.
                formatter.Serialize(fs, obj);
            }
        }

        public static InstallQueue Load(string path)
        {
            path = Fetch.MapPath(path);
            System.Runtime.Serialization.IFormatter formatter = new BinaryFormatter();

            using (FileStream fs = new FileStream(path,
                FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                if (!fs.CanRead)
                    return new InstallQueue();

                object obj = formatter.Deserialize(fs);

                // A file holding some other type gives null rather than an exception, so callers
                // must check for null.
                return obj is InstallQueue ? (obj as InstallQueue) : null;
            }
        }
    }
}
