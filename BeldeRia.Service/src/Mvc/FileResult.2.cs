/*
 * Sends a stored file to the browser as an attachment and counts its downloads. ExecuteResult
 * looks up the record by FileID and, if there is none, sends the site logo from the current skin
 * folder instead. It reads the bytes with ReadFile, picks a MIME type with GetContentType, then
 * writes the headers and body. Provider must be set before execution.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using BeldeRia.Data;
using BeldeRia.Entity;
using BeldeRia.Utility;

namespace BeldeRia.Service.Mvc
{
	#region FileResult
	/// <summary>
	/// 表示文件结果操作
	/// </summary>
	/// <remarks>
	/// 用于从数据库or文件目录中获取文件后输出到浏览器端，同时统计下载次数。
	/// </remarks>
	public sealed class FileResult : ActionResult
	{
		#region Properties
		/// <summary>
		/// 获取或设置文件ID
		/// </summary>
		public int FileID { get; set; }

		/// <summary>
		/// 获取或设置数据库提供器
		/// </summary>
		public IDbProvider Provider { get; set; }
		#endregion

		#region Constructor

		/// <summary>
		/// 构造文件结果操作类实例
		/// </summary>
		/// <param name="provider">数据库提供器</param>
		public FileResult(IDbProvider provider)
		{
			FileID = 0;
			Provider = provider;
		}
		#endregion

		#region Methods

		#region ExecuteResult
		/// <summary>
		/// 执行结果
		/// </summary>
		/// <param name="context">执行上下文</param>
		/// <returns></returns>
		public override void ExecuteResult(ControllerContext context)
		{
			lb_file file = File.Get(Provider, FileID);
			lb_config config = Config.Get(Provider);
			int length = 0;
			//如果file为null，则读取logo
			string fileName = string.Empty;
			byte[] content = null;
			string fileType = string.Empty;
			if (file == null)
			{
				// Turns backslashes into slashes and keeps the last path segment, e.g.
				// "img\logo.png" becomes "logo.png" with type "png".
				fileName = config.logo.Replace('\\', '/');
				if (fileName.IndexOf('/') > 0)
				{
					fileName = fileName.Substring(fileName.LastIndexOf('/') + 1);
				}
				// If there is no dot, LastIndexOf returns -1, so the whole name becomes the type
				// and maps to octet-stream.
				fileType = fileName.Substring(fileName.LastIndexOf('.') + 1);
				// The path is built from the untrimmed logo setting, relative to the skin folder.
				string logoPath = context.HttpContext.Server.MapPath(
					string.Format("~/skins/{0}/{1}", 
					config.skinpath, 
					config.logo));
				FileInfo fi = new FileInfo(logoPath);
				if (!fi.Exists)
				{
					throw new Exception("站点logo设置错误,不存在该文件.");
				}
				content = ReadFile(logoPath, out length);
			}
			else
			{
				// The hit is saved before the file is read, so a failed read still counts as a
				// download.
				file.hits += 1;
				File.Update(Provider, file);
				fileName = string.Format("{0}.{1}", file.name, file.type);
				fileType = file.type;
				string path = string.Format("{0}/{1}/{2}", Config.Get(Provider).uploadpath, file.path, file.name);
				path = context.HttpContext.Server.MapPath(path);
				content = ReadFile(path, out length);
			}
			context.HttpContext.Response.Clear();
			context.HttpContext.Response.ContentType = GetContentType(fileType);
			// The name is URL-encoded so that non-ASCII names survive in the header.
			context.HttpContext.Response.AddHeader("Content-Disposition", "attachment;FileName=\"" + HttpUtility.UrlEncode(fileName) + "\"");
			context.HttpContext.Response.AddHeader("Content-Length", length.ToString());
			context.HttpContext.Response.BinaryWrite(content);
		}
		#endregion
	
		#region ReadFile
		/// <summary>
		/// Reads the whole file into one buffer sized by the stream length and reports that length
		/// for Content-Length.
		/// </summary>
		private byte[] ReadFile(string path, out int length)
		{
			FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			byte[] buffer = new byte[fs.Length];
			fs.Read(buffer, 0, (int)fs.Length);
			length = (int)fs.Length;
			fs.Close();
			return buffer;
		}
		#endregion

		#region GetContentType

		/// <summary>
		/// The input is trimmed and lowercased, so " JPG " gives image/jpeg, and any unlisted
		/// extension falls back to application/octet-stream.
		/// </summary>
		private string GetContentType(string extName)
		{
			string contentType = string.Empty;
			extName = extName.Trim().ToLower();
			switch (extName)
			{
				case "jpg":
				case "jpeg":
					contentType = "image/jpeg";
					break;
				case "gif":
					contentType = "image/gif";
					break;
				case "png":
					contentType = "image/png";
					break;
				case "bmp":
					contentType = "image/bmp";
					break;
				default:
					contentType = "application/octet-stream";
					break;
			}
			return contentType;
		}
		#endregion

		#endregion
	} 
	#endregion
}
