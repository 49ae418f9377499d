/*
 * Starts and stops one blog site for tests through a site.sh script, each site in its own
 * temporary run folder and on its own port, and walks the install wizard over HTTP. The
 * constructor deletes any earlier run folder and starts the site, Dispose stops it, and Restart
 * runs stop then start. Install remembers the chosen page extension, so browsers made by
 * NewBrowser after it get that Extend value, while browsers made before keep the old one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace BeldeRia.Tests.Http
{
    /// <summary>The site served by ./site.sh in its own run folder, emptied first, and port.</summary>
    public class Site : IDisposable
    {
        /// <summary>The user key the install enters; the site keys its login and captcha cookies with it.</summary>
        public const string PasswordKey = "userkey1";
        /// <summary>
        /// Root is three folders above the test assembly's folder; site.sh is run from there.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Site).Assembly.Location), "..", "..", ".."));
        public readonly string RunDir;
        public readonly string Base;
        readonly int port;
        /// <summary>
        /// Empty until Install sets it; NewBrowser copies it into each browser.
        /// </summary>
        string extend = string.Empty;

        public Site(string name, int port)
        {
            this.port = port;
            RunDir = Path.Combine(Path.GetTempPath(), "belderia-tests", name);
            Base = "http://127.0.0.1:" + port;
            // The delete is recursive, so each run starts from a missing folder and site.sh sets
            // it up again.
            if (Directory.Exists(RunDir))
                Directory.Delete(RunDir, true);
            Script("start");
        }

        public string SiteDir
        {
            get { return Path.Combine(RunDir, "site"); }
        }

        void Script(string verb)
        {
            // Runs bash with the script path, the verb and the run folder, each path quoted so
            // spaces survive; the port goes in through BELDERIA_PORT. For example, stop for
            // "install-new" runs site.sh stop with the path ending in belderia-tests/install-new.
            var info = new ProcessStartInfo("bash", string.Format("\"{0}/site.sh\" {1} \"{2}\"", Root, verb, RunDir))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["BELDERIA_PORT"] = port.ToString();
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                // A nonzero exit throws with the verb and the combined output.
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("site.sh " + verb + ": " + output);
            }
        }

        public void Restart()
        {
            Script("stop");
            Script("start");
        }

        public Browser NewBrowser()
        {
            return new Browser(Base) { Extend = extend };
        }

        /// <summary>Runs the install wizard as a user would; returns the messages of step 4.</summary>
        public string Install(bool update = false, string extend = "", bool shortRoutes = false)
        {
            // This browser is made before extend is stored, so the install pages it fetches keep
            // the previous extension; only browsers made afterwards get the new one.
            Browser browser = NewBrowser();
            this.extend = extend;
            Page page = browser.Get("/");
            // Each PostBack sends the page's form back with the named fields set, moving the
            // wizard to its next step.
            page = browser.PostBack(page, "ctl00$installContent$step1_submit", "x");
            // Asks step 2 to probe each path the install writes to or removes.
            foreach (string path in new[] { "~/", "~/App_Data", "~/config/route.config", "~/web.config", "~/default.aspx", "~/install" })
                browser.Get("/install/step2.aspx?q=ajax&path=" + Uri.EscapeDataString(path));
            page = browser.PostBack(page, "ctl00$installContent$step2_next", "x");
            // Mode "2" is the update install and "1" the new one; both data paths are sent, and
            // setup_update_skin is turned on.
            page = browser.PostBack(page,
                "ctl00$installContent$setup_mode", update ? "2" : "1",
                "ctl00$installContent$setup_new_datapath", "~/App_Data/blog.db3",
                "ctl00$installContent$setup_new_username", "admin",
                "ctl00$installContent$setup_new_mail", "admin@localhost",
                "ctl00$installContent$setup_new_password", "admin123",
                "ctl00$installContent$setup_update_datapath", "~/App_Data/blog.db3",
                "ctl00$installContent$setup_update_skin", "on",
                "ctl00$installContent$rotute_selectext", extend,
                "ctl00$installContent$route_enableshort", shortRoutes ? "on" : "",
                "ctl00$installContent$setup_passwordkey", PasswordKey,
                "ctl00$installContent$setup_adminpasswordkey", "adminkey",
                "ctl00$installContent$setup_prefixkey", "belderia",
                "ctl00$installContent$step3_next", "x");
            // Step 3's reply holds the step 4 queries as a pipe-separated string in a script
            // variable; for example "updatedatabase|removeinstall" runs two queries in that order.
            string queries = Regex.Match(page.Text, "var queries = \"([^\"]*)\"").Groups[1].Value;
            string messages = string.Empty;
            foreach (string query in queries.Split('|'))
            {
                // as the page's script does: a reply that is not JSON (the restart after web.config is written) is asked again
                Page reply = Step4(browser, query);
                // Up to 30 retries one second apart, so a query waits about 30 seconds for a JSON
                // reply.
                for (int retry = 0; retry < 30 && !reply.Text.StartsWith("{"); retry++)
                {
                    Thread.Sleep(1000);
                    reply = Step4(browser, query);
                }
                // Each line of the result reads "query: reply".
                messages += query + ": " + reply.Text + "\n";
                // Stops at the first reply without a true Result, so later queries never run and
                // the messages end with the failing one.
                if (!reply.Text.Contains("\"Result\":true"))
                    break;
                // After web.config is written, waits 5 more seconds before the next query.
                if (query == "webconfig")
                    Thread.Sleep(5000);
            }
            return messages;
        }

        /// <summary>
        /// A failed HTTP call that surfaces as an AggregateException becomes an empty page, which
        /// the retry loop treats as a reply that is not JSON.
        /// </summary>
        static Page Step4(Browser browser, string query)
        {
            try
            {
                return browser.Get("/install/step4.aspx?q=" + query);
            }
            catch (AggregateException)
            {
                return new Page { Text = string.Empty };
            }
        }

        public void Dispose()
        {
            Script("stop");
        }
    }
}
