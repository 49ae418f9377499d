/*
 * Hosts the site in its own ASP.NET application domain over a new temporary folder. Create copies
 * the test binaries into the folder's bin, writes a web.config whose connection string points at a
 * SQLite file in App_Data, starts the host and runs the install operations inside it. Because the
 * class derives from MarshalByRefObject, calls on the returned instance cross into that domain,
 * where Run supplies an HttpContext and WithProvider opens a database provider.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using BeldeRia.Core.Data;
using BeldeRia.Core.Install;
using BeldeRia.Core.Install.Operations;

namespace BeldeRia.Tests
{
    /// <summary>
    /// An ASP.NET application domain over a fresh site folder whose database is made by the install operations.
    /// </summary>
    public class SiteHost : MarshalByRefObject
    {
        public static SiteHost Create()
        {
            // A new GUID per host keeps each host's database and binaries apart from every other
            // host.
            string dir = Path.Combine(Path.GetTempPath(), "belderia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "bin"));
            Directory.CreateDirectory(Path.Combine(dir, "App_Data"));
            // Copies every file beside the test assembly so the new domain can load the site's
            // assemblies from bin.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(typeof(SiteHost).Assembly.Location)))
                File.Copy(file, Path.Combine(dir, "bin", Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(dir, "web.config"),
                "<configuration><connectionStrings><add name=\"BlogDbSetting\" connectionString=\"~/App_Data/blog.db3\" " +
                "providerName=\"BeldeRia.Core.Data.Sqlite.SqliteFactory, BeldeRia.Core\" /></connectionStrings></configuration>");
            SiteHost host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", dir);
            host.Run(Install);
            return host;
        }

        /// <summary>Runs the call inside the site's domain, during a request for the site's root.</summary>
        public T Run<T>(Func<T> call)
        {
            // Fakes a request for default.aspx with an empty query and discards its output, so
            // code that reads HttpContext.Current has one.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("default.aspx", string.Empty, new StringWriter()));
            return call();
        }

        public static T WithProvider<T>(Func<IDbProvider, T> call)
        {
            // Disposes the provider whether call returns or throws.
            using (IDbProvider provider = ProviderManager.Factory.CreateDbProvider())
            {
                provider.Open();
                return call(provider);
            }
        }

        static bool Install()
        {
            // Creates the database file first, then the tables, each in its own OperationContext.
            foreach (IInstallOperation operation in new IInstallOperation[] { new SqliteDbCreate { Data = "~/App_Data/blog.db3" }, new SqliteDatatableInstall() })
            {
                using (OperationContext context = new OperationContext())
                {
                    OperationResult result = operation.Execute(context);
                    // A failed step throws with the operation name and its errors; Install returns
                    // true only because Run needs a result.
                    if (!result.Result)
                        throw new InvalidOperationException(operation.Name + ": " + result.Errors.ToErrorString());
                }
            }
            return true;
        }
    }
}
