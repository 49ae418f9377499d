/*
 * Checks during install that a configured site folder can be written. Execute maps the path held
 * in Data onto the server disk. For an existing directory it creates a scratch file and deletes it
 * again; any other path is opened as a file for read and write. Any exception along the way
 * becomes one localized error naming the folder, and the result succeeds only when no error was
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BeldeRia.Core.Install.Operations
{
    public class FileSystemCheck : IInstallOperation
    {
        #region IInstallOperation Members

        public string Name
        {
            get { return CoreResource.install_filesystemcheck_name; }
        }

        public string Intro
        {
            get { return CoreResource.install_filesystemcheck_intro; }
        }

        public object Data
        {
            get;
            set;
        }

        public OperationResult Execute(OperationContext context)
        {
            List<string> errors = new List<string>();
            // Data may hold any object, and backslashes become forward slashes before MapPath, so
            // "upload\img" is checked as "upload/img".
            var folderPath = System.Convert.ToString(Data).Replace('\\', '/');
            var fullPath = folderPath;
            try
            {
                var path = System.Web.HttpContext.Current.Server.MapPath(fullPath);
                if (System.IO.Directory.Exists(path))
                {
                    if (!path.EndsWith("\\"))
                        path += "\\";
                    path += "test" + Guid.NewGuid().ToString("N") + ".txt";
                    using (var fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write)) { }
                    File.Delete(path);
                }
                else
                {
                    // A path that is not a directory must already exist as a file: FileMode.Open
                    // throws when it does not, and the catch reports that as the folder error.
                    var fs = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                    try
                    {
                        if (!fs.CanWrite)
                            throw new Exception("error write.");
                    }
                    finally
                    {
                        if (fs != null)
                            fs.Dispose();
                    }
                }
            }
            catch
            {
                errors.Add(string.Format(CoreResource.install_filesystemcheck_error, folderPath));
            }
            return new OperationResult(errors.Count > 0 ? false : true, errors);
        }
        #endregion
    }
}
