/*
 * Answers trackback requests for one blog entry with XML. For Post, ExecuteResult rate-limits the
 * caller's IP through CheckTrack, HTML-encodes the form fields, stores a track, clears cached
 * objects and writes a CreateResponse reply. Otherwise CreateAnswer wraps the entry's stored
 * tracks in a channel, and CreateAnswerItem renders the items with the RSS 2.0 formatter. Provider
 * must be assigned before ExecuteResult, since every data and config call passes it on.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using System.Xml;
using System.Web.Mvc;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.ServiceModel.Syndication;
using BeldeRia.Data;
using BeldeRia.Entity;
using BeldeRia.Utility;

namespace BeldeRia.Service.Mvc
{
	#region TrackResponseResult
	/// <summary>
	/// 表示引用响应结果操作类
	/// </summary>
	/// <remarks>
	/// 用于返回引用结果。
	/// </remarks>
	public class TrackResponseResult : ActionResult
	{
		/// <summary>
		/// IP and last-request-time pairs shared by every instance and request; CheckTrack reads
		/// and changes it only while holding a lock on this list.
		/// </summary>
		private static IList<Pair<string, DateTime>> trackCache = new List<Pair<string, DateTime>>();
		/// <summary>
		/// Rate-limit window in minutes, also shown in the refusal message.
		/// </summary>
		private static readonly int trackTime = 5;

		#region URL
		/// <summary>
		/// 获取或设置站点ID
		/// </summary>
		public Int32 BlogID { get; private set; }

		/// <summary>
		/// 获取或设置数据库提供器
		/// </summary>
		public IDbProvider Provider { get; set; }

		/// <summary>
		/// 获取或设置操作类型
		/// </summary>
		public TrackType Type { get; private set; }
		#endregion

		#region TrackResponseResult()
		/// <summary>
		/// 构造新的引用响应操作类实例
		/// </summary>
		/// <param name="blogID">日记ID</param>
		/// <param name="type">操作类型</param>
		public TrackResponseResult(Int32 blogID, TrackType type)
		{
			BlogID = blogID;
			Type = type;
		}

		#endregion

		#region ExecuteResult(ControllerContext context)
		/// <summary>
		/// 执行结果
		/// </summary>
		/// <param name="context">执行上下文</param>
		/// <returns></returns>
		public override void ExecuteResult(ControllerContext context)
		{
			HttpRequestBase request = context.HttpContext.Request;
			HttpResponseBase response = context.HttpContext.Response;
			// The controller must derive from Controller, since Url is read straight from the cast
			// result.
			UrlHelper urlHelper = (context.Controller as Controller).Url;
			response.ContentType = "text/xml;charset=utf-8";
			if (Type == TrackType.Post)
			{
				#region 请求引用(POST)
				List<string> messageList;
				// CheckTrack restamps the IP even when it refuses, so repeated attempts keep
				// pushing the window forward.
				if (!CheckTrack(Fetch.UserIp))
				{
					messageList = new List<string>();
					messageList.Add(string.Format("每个用户在{0}分钟内只允许请求trackback一次.", trackTime));
					response.Write(CreateResponse(messageList.Count, messageList, urlHelper));
				}
				else
				{
					string title = request.Form["title"];
					string intro = request.Form["excerpt"];
					string url = request.Form["url"];
					string site = request.Form["blog_name"];

					// Encoding happens before the emptiness test, so only a missing or empty url
					// field is rejected.
					url = url == null ? string.Empty : Text.HtmlEncode(url);
					if (string.IsNullOrEmpty(url))
					{
						messageList = new List<string>();
						messageList.Add("引用URL不能为空.");
						response.Write(CreateResponse(messageList.Count, messageList, urlHelper));
					}
					else
					{
						// A missing title falls back to the already-encoded URL.
						title = title == null ? url : Text.HtmlEncode(title);
						intro = intro == null ? string.Empty : Text.HtmlEncode(intro);
						site = site == null ? string.Empty : Text.HtmlEncode(site);

						// Looked up only after the rate check, so a ping to an unknown blog still
						// uses up the caller's window.
						lb_blog host = Blog.Get(Provider, BlogID);
						if (host == null)
						{
							messageList = new List<string>();
							messageList.Add("指定的Blog没有找到.");
							response.Write(CreateResponse(messageList.Count, messageList, urlHelper));
						}
						else
						{
							lb_track track = new lb_track();
							track.blogid = host.id;
							track.intro = intro;
							track.ip = Fetch.UserIp;
							track.posttime = DateTime.Now;
							track.site = site;
							// The posted URL is stored both as the site URL and as the track URL.
							track.siteurl = url;
							track.title = title;
							track.url = url;
							Track.Insert(Provider, track);
							List<string> list = new List<string>();
							list.Add("添加新的引用成功.");
							// Drops every cached object whose key contains blog or track, so
							// counts and lists are rebuilt on their next read.
							Cache.ObjectCache.RegexRemove(".*blog.*");
							Cache.ObjectCache.RegexRemove(".*track.*");
							response.Write(CreateResponse(list.Count, list, urlHelper));
						}
					}
				}
				#endregion
			}
			else
			{
				//处理引用请求(GET)
				response.Write(CreateAnswer(
						Track.GetFromBlogID(Provider, BlogID),
						urlHelper,
						request)
					);
			}
		}
		#endregion

		#region CreateResponse(Int32 errorNum, IList<string> messageList, UrlHelper urlHelper)
		/// <summary>
		/// 创建响应xml
		/// </summary>
		/// <param name="errorNum">错误个数</param>
		/// <param name="messageList">错误消息列表</param>
		/// <param name="urlHelper">UrlHelper</param>
		/// <returns>xml响应文本</returns>
		protected string CreateResponse(Int32 errorNum, IList<string> messageList, UrlHelper urlHelper)
		{
			StringBuilder strb = new StringBuilder();
			strb.AppendLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
			strb.AppendFormat("<?xml-stylesheet type=\"text/xsl\" href=\"{0}\"?>\r\n", urlHelper.RouteUrl(new { controller = "blog", action = "trackbackxsl" }));
			strb.AppendLine(@"<response>");
			// Holds whatever count the caller passes; ExecuteResult passes its one-message list's
			// size, so even the success reply shows 1.
			strb.AppendFormat("<error>{0}</error>\r\n", errorNum);
			foreach (string message in messageList)
			{
				// Messages are inserted as given, so they must already be valid XML text.
				strb.AppendFormat("<message>{0}</message>\r\n", message);
			}
			strb.AppendLine(@"</response>");
			return strb.ToString();
		}
		#endregion

		#region CreateAnswerItem(IList<lb_track> tracks, UrlHelper urlHelper, HttpRequestBase request)
		/// <summary>
		/// create answer item with rss xml format
		/// </summary>
		/// <param name="tracks">track list</param>
		/// <param name="urlHelper">url helper</param>
		/// <param name="request">http request</param>
		/// <returns>answer item</returns>
		protected string CreateAnswerItem(IList<lb_track> tracks, UrlHelper urlHelper, HttpRequestBase request)
		{
			// Null or empty input yields null; CreateAnswer checks the count first, so it never
			// reaches this with an empty list.
			if (tracks == null)
				return null;

			if (tracks.Count < 1)
				return null;

			List<SyndicationItem> items = new List<SyndicationItem>();
			SyndicationItem item;
			foreach (lb_track track in tracks)
			{
				item = new SyndicationItem();
				item.Title = new TextSyndicationContent(track.title);
				// The permalink joins the request's scheme, host and port with the blog view
				// route, using the track's id.
				item.AddPermalink(new Uri(request.Url.GetLeftPart(UriPartial.Authority) + urlHelper.RouteUrl(new { controller = "blog", action = "view", id = track.id.ToString() })));
				// SyndicationPerson takes email, name and URI, so site fills both the email and
				// the name.
				item.Authors.Add(new SyndicationPerson((track.site), (track.site), track.siteurl));
				item.Content = new TextSyndicationContent(track.intro);
				item.Id = track.id.ToString();
				item.PublishDate = track.posttime;
				items.Add(item);
			}
			Rss20ItemFormatter formatter = new Rss20ItemFormatter(items[0]);
			using (MemoryStream ms = new MemoryStream())
			{
				XmlWriter xrw = XmlWriter.Create(ms, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment });
				foreach (SyndicationItem entry in items)
				{
					formatter = new Rss20ItemFormatter(entry);
					formatter.WriteTo(xrw);
				}
				xrw.Flush();
				ms.Seek(0, SeekOrigin.Begin);
				using (StreamReader sr = new StreamReader(ms, Encoding.UTF8))
				{
					string temp = sr.ReadToEnd();
					ms.Close();
					// Strips any XML declaration, since the items are placed inside the outer
					// document.
					temp = Regex.Replace(temp, @"<\?xml.*\?>", string.Empty);
					return temp;
				}
			}
		}
		#endregion

		#region CreateAnswer(IList<lb_track> tracks, UrlHelper urlHelper, HttpRequestBase request)
		/// <summary>
		/// create answer to http clients
		/// </summary>
		/// <param name="tracks">track list</param>
		/// <param name="urlHelper">url helper</param>
		/// <param name="request">http request</param>
		/// <returns>answer to http linents</returns>
		/// <remarks>
		/// 创建响应
		/// 无响应信息时创建错误响应
		/// </remarks>
		protected string CreateAnswer(IList<lb_track> tracks, UrlHelper urlHelper, HttpRequestBase request)
		{
			// A null list counts as empty, and both produce an error reply with count 1.
			int count = tracks == null ? 0 : tracks.Count;

			if (count < 1)
			{
				List<string> messageList = new List<string>();
				messageList.Add("日志没有被引用.");
				return CreateResponse(1, messageList, urlHelper);
			}

			StringBuilder strb = new StringBuilder();
			strb.AppendLine(@"<?xml version=""1.0"" encoding=""utf-8"" ?>");
			strb.AppendFormat("<?xml-stylesheet type=\"text/xsl\" href=\"{0}\"?>\r\n", urlHelper.RouteUrl(new { controller = "blog", action = "trackbackxsl" }));
			strb.AppendLine(@"<response>");
			strb.AppendLine(@"<error>0</error>");
			strb.AppendLine(@"<rss version=""0.91"">");
			strb.AppendLine(@"<channel>");
			strb.AppendLine(string.Format(@"<title>{0}</title>", Config.Get(Provider).title.HtmlEncode()));
			// The link is the full current request URL followed by the track route for this blog.
			strb.AppendFormat("<link>{0}{1}</link>\r\n", request.Url.AbsoluteUri, urlHelper.RouteUrl(new { controller = "blog", action = "track", id = BlogID.ToString() }));
			strb.AppendFormat("<description>{0}</description>\r\n", Config.Get(Provider).intro.HtmlEncode());
			strb.AppendLine(@"<language>zh-cn</language>");

			strb.AppendLine(CreateAnswerItem(tracks, urlHelper, request));

			strb.AppendLine(@"</channel>");
			strb.AppendLine(@"</rss>");
			strb.AppendLine(@"</response>");
			return strb.ToString();
		}
		#endregion

		#region Static Method
		/// <summary>
		/// 检查指定IP地址
		/// </summary>
		/// <param name="ip">IP地址</param>
		/// <returns></returns>
		private static bool CheckTrack(string ip)
		{
			// Returns false only when this IP's previous stamp is within trackTime minutes:
			// requests at minutes 0, 3 and 9 give true, false, then true, since the refusal
			// restamped to 3 and 6 exceeds 5.
			Pair<string, DateTime> pair = null;
			bool isPass = true;
			lock (trackCache)
			{
			try
			{
				// Single throws when the IP has no entry, and the catch treats that as a first,
				// allowed request.
				pair = trackCache.Single<Pair<string, DateTime>>(tc => tc.First == ip);
				DateTime now = DateTime.Now;
				if ((now - pair.Second).TotalMinutes <= trackTime)
					isPass = false;
				pair.Second = now;
			}
			catch
			{
				pair = new Pair<string, DateTime>(ip, DateTime.Now);
				// With 100 entries a new IP grows the list to 101; the next new IP clears it,
				// dropping every other window, before being added.
				if (trackCache.Count > 100)
					trackCache.Clear();
				trackCache.Add(pair);
			}
			}
			return isPass;
		}
		#endregion
	}
	#endregion
}
