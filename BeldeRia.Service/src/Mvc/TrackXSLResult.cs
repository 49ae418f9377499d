/*
 * Serves a skin file as XML. The path is built from the configured skin folder plus Path and
 * mapped to disk. A missing file throws FileNotFoundException naming Path. The file is read as
 * UTF-8, every {$skinpath} token is replaced with the skin folder's URL, and the result is written
 * out. Provider must be set before ExecuteResult runs.
 */
using System;
using System.Text;
using System.Web.Mvc;
using BeldeRia.Data;
using System.IO;


namespace BeldeRia.Service.Mvc
{
	public class TrackXSLResult : ActionResult
	{
		public string Path
		{
			get { return _path; }
			private set { _path = value; }
		}

		public IDbProvider Provider
		{
			get { return _provider; }
			set { _provider = value; }
		}

		public TrackXSLResult( string path )
		{
			Path = path;
		}

		public override void ExecuteResult( ControllerContext context )
		{
			UrlHelper urlHelper = ( (Controller)context.Controller ).Url;

			string skinPath = urlHelper.Content( "/skins/" + Config.Get( Provider ).skinpath + Path );
			skinPath = context.HttpContext.Server.MapPath( skinPath );
			if( !File.Exists( skinPath ) )
				throw new FileNotFoundException( Path );

			// Opened read-only with shared read access, so several requests can read the same file
			// at once.
			var fs = new FileStream( skinPath , FileMode.Open , FileAccess.Read , FileShare.Read );
			var reader = new StreamReader( fs , Encoding.UTF8 );
			StringBuilder skinContent = new StringBuilder( reader.ReadToEnd() );
			// Closing the reader also closes the file stream.
			reader.Close();

			skinContent.Replace( "{$skinpath}" , urlHelper.Content( "/skins/" + Config.Get( Provider ).skinpath ) );

			context.HttpContext.Response.ContentType = "text/xml;charset=utf-8";
			context.HttpContext.Response.Write( skinContent.ToString() );
		}

		private string _path;
		private IDbProvider _provider;
	}
}
