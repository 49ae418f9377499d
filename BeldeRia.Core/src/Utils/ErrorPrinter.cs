using System.Web;
using System.Threading;

namespace BeldeRia.Core.Utils
{
	/// <summary>
	/// 页面错误信息
	/// </summary>
	public static class ErrorPrinter
	{
		private static HttpContext context
		{
			get { return HttpContext.Current; }
		}

		/// <summary>
		/// Writes out.
		/// </summary>
		/// <param name="message">The message.</param>
		public static void Out(string message)
		{
			context.Response.Write(message);
			End();
		}

        /// <summary>
        /// Writes out.
        /// </summary>
        /// <param name="err">The err.</param>
		public static void Out(ErrorException err)
		{
			context.Response.Write(string.Format("<h3>{0}</h3>", err.Title));
			context.Response.Write("<br />");
            context.Response.Write(err.Message);
            context.Response.Write("<br />");
            context.Response.Write(err.Url);
			End();
		}

        /// <summary>
        /// Ends this instance.
        /// </summary>
		public static void End()
		{
			try
			{
				context.Response.End();
			}
			catch (ThreadAbortException)
			{
			}
		}
	}
}
