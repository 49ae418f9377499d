/*
 * Writes a plain message or an ErrorException straight to the current HTTP response and then ends
 * that response.
 */
using System.Web;
using System.Web.Security;
using System.Web.Configuration;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using System.Web.Caching;
using System.Net.Mail;

namespace BeldeRia.Utility
{
    public static class ErrorPrinter
    {
        /// <summary>
        /// Re-read on each use; outside a request it is null, and every method here then throws.
        /// </summary>
        private static HttpContext context
        {
            get { return HttpContext.Current; }
        }

        public static void Out(string message)
        {
            context.Response.Write(message);
            End();
        }

        public static void Out(ErrorException err)
        {
            // The title, message and URL are written as given, with <br /> tags between them.
            context.Response.Write(string.Format("<h3>{0}</h3>", err.Title));
            context.Response.Write("<br />");
            context.Response.Write(err.Message);
            context.Response.Write("<br />");
            context.Response.Write(err.Url);
            End();
        }

        public static void End()
        {
            try
            {
                // Response.End stops the response by raising ThreadAbortException, the exception
                // this catch names.
                context.Response.End();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
        }
    }
}
