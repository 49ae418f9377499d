/*
 * Writes a trackback reply as XML for one blog entry. For a Post-type result it rate-limits the
 * caller's IP, then validates and HTML-encodes the form fields, stores a new track and purges
 * cached blog and track objects. Otherwise it lists the entry's stored tracks as an RSS channel.
 * Every reply starts with an XML declaration, then a stylesheet instruction pointing at the blog
 * controller's trackbackxsl route, then a response element. Provider must be set before
 * ExecuteResult runs, because every data call passes it on. The rate-limit state is a static list
 * shared by all instances and requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Text.RegularExpressions;
using System.IO;
using BeldeRia.Data;
using BeldeRia.Entity;
using BeldeRia.Service;
using BeldeRia.Utility;

namespace BeldeRia.Service.Mvc
{
	public class TrackResponseResult : ActionResult
	{
		#region properties

		public int BlogID
		{
			get { return _blogID; }
			private set { _blogID = value; }
		}
		/// <summary>
		/// 数据库提供程序
		/// </summary>
		public IDbProvider Provider
		{
			get { return _provider; }
			set { _provider = value; }
		}
		public TrackType Type
		{
			get { return _type; }
			private set { _type = value; }
		}

		#endregion

		#region ctors

		public TrackResponseResult( int blogID, TrackType type )
		{
			BlogID = blogID;
			Type = type;
		}

		#endregion

		#region public methods

		public override void ExecuteResult( ControllerContext context )
		{
			HttpRequestBase request = context.HttpContext.Request;
			HttpResponseBase response = context.HttpContext.Response;
			UrlHelper urlHelper = ( (Controller)context.Controller ).Url;

			response.ContentType = "text/xml;charset=utf-8";

			if( Type == TrackType.Post )
			{//post
				// CheckTrack stamps the IP with the current time even when it refuses, so each
				// refused attempt restarts the five-minute window.
				if( !CheckTrack( Fetch.UserIp ) )
				{
					var messageList1 = new List<string>();
					messageList1.Add( string.Format( "每个用户在{0}分钟内只允许请求trackback一次.", trackTime ) );
					// The error element carries the message count, so this refusal reports 1.
					response.Write( CreateResponse( messageList1.Count , messageList1 , urlHelper ) );
					return;
				}
				
				string title = request.Form[ "title" ];
				string excerpt = request.Form[ "excerpt" ];
				string url = request.Form[ "url" ];
				string blog_name = request.Form[ "blog_name" ];

				// The URL is encoded before the emptiness check, so only a missing or empty url
				// field is rejected here.
				url = ( url == null ) ? string.Empty : Text.HtmlEncode( url );
				if( string.IsNullOrEmpty( url ))
				{
					var messageList2 = new List<string>();
					messageList2.Add( "引用URL不能为空." );
					response.Write( CreateResponse( messageList2.Count , messageList2 , urlHelper ) );
					return;
				}
				// A missing title falls back to the already-encoded URL, so the stored track
				// always has a title.
				title = ( title == null ) ? url : Text.HtmlEncode( title );
				excerpt = ( excerpt == null ) ? string.Empty : Text.HtmlEncode( excerpt );
				blog_name = ( blog_name == null ) ? string.Empty : Text.HtmlEncode( blog_name );

				// The blog is looked up only after the rate check, so a ping for a blog that does
				// not exist still uses up the caller's window.
				lb_blog blog = BeldeRia.Service.Blog.Get( Provider , BlogID );
				if( blog == null )
				{
					var messageList3 = new List<string>();
					messageList3.Add( "指定的Blog没有找到." );
					response.Write( CreateResponse( messageList3.Count , messageList3 , urlHelper ) );
					return;
				}

				var track = new lb_track();
				track.blogid = blog.id;
				track.intro = excerpt;

				track.ip = Fetch.UserIp;
				track.posttime = DateTime.Now;
				track.site = blog_name;
				track.siteurl = url;
				track.title = title;
				track.url = url;
				Track.Insert( Provider , track );

				var messageList = new List<string>();
				messageList.Add( "添加新的引用成功." );
				// Removes every cached object whose key contains "blog" or "track", so cached
				// lists and counts are rebuilt from the store on their next read.
				Cache.ObjectCache.RegexRemove(@".*blog.*" );
				Cache.ObjectCache.RegexRemove(@".*track.*" );
				response.Write( CreateResponse( messageList.Count , messageList , urlHelper ) );
			}
			else
			{//get
				// The listing path is not rate-limited and never writes to the store.
				response.Write( CreateAnswer( Track.GetFromBlogID( Provider , BlogID ) , urlHelper , request ) );
			}
		}

		#endregion

		#region private method

		/// <summary>
		/// Messages are written into the XML as given, so callers must pass text that is already
		/// valid XML content.
		/// </summary>
		protected string CreateResponse( int errorNum , IList<string> messageList , UrlHelper urlHelper )
		{
			StringBuilder responseString = new StringBuilder();
			responseString.AppendLine( "<?xml version=\"1.0\" encoding=\"utf-8\"?>" );
			responseString.AppendFormat( "<?xml-stylesheet type=\"text/xsl\" href=\"{0}\"?>\r\n" , urlHelper.RouteUrl( new { controller = "blog" , action = "trackbackxsl" } ) );
			responseString.AppendLine( "<response>" );
			responseString.AppendFormat( "<error>{0}</error>\r\n" , errorNum );
			foreach( var message in messageList )
			{
				responseString.AppendFormat( "<message>{0}</message>\r\n" , message );
			}
			responseString.AppendLine( "</response>" );
			return responseString.ToString();
		}

		/// <summary>
		/// Returns null for a null or empty list, and otherwise returns a string of RSS 2.0 item
		/// XML that is embedded inside the channel.
		/// </summary>
		protected string CreateAnswerItem( IList<lb_track> tracks , UrlHelper urlHelper , HttpRequestBase request )
		{
			if( tracks == null )
				return null;

			if( tracks.Count < 1 )
				return null;

			var items = new List<SyndicationItem>();
			SyndicationItem item;
			foreach( var track in tracks )
			{
				item = new SyndicationItem();
				item.Title = new TextSyndicationContent( track.title );
				item.AddPermalink( new Uri( request.Url.GetLeftPart( UriPartial.Authority ) + urlHelper.RouteUrl( new { controller = "blog" , action = "view" , id = track.id.ToString() } ) ) );
				item.Authors.Add( new SyndicationPerson( track.site , track.site , track.siteurl ) );
				item.Content = new TextSyndicationContent( track.intro );
				item.Id = track.id.ToString();
				item.PublishDate = track.posttime;

				items.Add( item );
			}

			var formatter = new Rss20ItemFormatter( items[ 0 ] );
			var msr = new MemoryStream();
			// The formatter writes into a memory stream, which is rewound and read back as UTF-8
			// text.
			var writer = XmlWriter.Create( msr , new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment } );
			foreach( var entry in items )
			{
				formatter = new Rss20ItemFormatter( entry );
				formatter.WriteTo( writer );
			}
			writer.Flush();
			msr.Seek( 0 , SeekOrigin.Begin );
			var readder = new StreamReader( msr , Encoding.UTF8 );
			string itemString = readder.ReadToEnd();
			msr.Close();
			// Strips the XML declaration the writer emits, since the fragment is placed inside an
			// existing document.
			itemString = Regex.Replace( itemString , @"<\?xml.*\?>" , string.Empty );
			return itemString;
		} 

		protected string CreateAnswer( IList<lb_track> tracks , UrlHelper urlHelper , HttpRequestBase request )
		{
			// A null list is treated like an empty one, so both give an error-1 reply saying the
			// entry has not been referenced.
			int count = ( tracks == null ) ? 0 : tracks.Count;
			if( count < 1 )
			{
				var messageList = new List<string>();
				messageList.Add( "日志没有被引用." );
				return CreateResponse( 1 , messageList , urlHelper );
			}
			else
			{
				StringBuilder answerString = new StringBuilder();				
				answerString.AppendLine( "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" );
				answerString.AppendFormat( "<?xml-stylesheet type=\"text/xsl\" href=\"{0}\"?>\r\n" , urlHelper.RouteUrl( new { controller = "blog" , action = "trackbackxsl" } ) );
				answerString.AppendLine( "<response>" );
				answerString.AppendLine( "<error>0</error>" );
				answerString.AppendLine( "<rss version=\"0.91\">" );
				answerString.AppendLine( "<channel>" );
				// The channel title and description come from the site configuration and are
				// HTML-encoded before being written.
				answerString.AppendLine( string.Format( "<title>{0}</title>" , ( Config.Get( Provider ).title ).HtmlEncode() ) );
				answerString.AppendFormat( "<link>{0}{1}</link>\r\n" , request.Url.GetLeftPart( UriPartial.Authority ) , urlHelper.RouteUrl( new { controller = "blog" , action = "track" , id = BlogID.ToString() } ) );
				answerString.AppendFormat( "<description>{0}</description>\r\n" , ( Config.Get( Provider ).intro ).HtmlEncode() );
				answerString.AppendLine( "<language>zh-cn</language>" );
				answerString.AppendLine( CreateAnswerItem( tracks , urlHelper , request ) );
				answerString.AppendLine( "</channel>" );
				answerString.AppendLine( "</rss>" );
				answerString.AppendLine( "</response>" );
				return answerString.ToString();
			}
		}

		/// <summary>
		/// Returns false only when this IP's last recorded request is within trackTime minutes.
		/// Single throws when the IP has no entry, and the catch treats that as a first request
		/// that is allowed. For example, a request at minute 0 is stored and allowed; one at minute
		/// 3 is refused (3 ≤ 5) and restamps the time to minute 3.
		/// </summary>
		private static bool CheckTrack( string ip )
		{
			lock( trackCache )
			{
			Pair<string , DateTime> pair = null;
			bool newTime = true;
			try
			{
				pair = trackCache.Single( tc => tc.First == ip );

				var dt = DateTime.Now;
				if( ( dt - pair.Second ).TotalMinutes <= trackTime )
					newTime = false;
				pair.Second = dt;
			}
			catch
			{
				pair = new Pair<string , DateTime>( ip , DateTime.Now );
				// Once more than 100 IPs are held, the whole list is cleared before the new one is
				// added, so every other IP's window is lost.
				if( trackCache.Count > 100 )
				{
					trackCache.Clear();
				}
				trackCache.Add( pair );
			}
			return newTime;
			}
		}

		#endregion

		#region member fields

		private int _blogID;
		private IDbProvider _provider;
		private TrackType _type;

		/// <summary>
		/// IP and last-request-time pairs shared by every instance of this result.
		/// </summary>
		private static IList<Pair<string, DateTime>> trackCache = new List<Pair<string, DateTime>>();
		/// <summary>
		/// Length of the rate-limit window in minutes.
		/// </summary>
		private static readonly int trackTime = 5;//tracktime

		#endregion
	}
}
