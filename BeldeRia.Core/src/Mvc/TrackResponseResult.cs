/*
 * Serves trackback requests for one post and answers in a small XML response format styled by the
 * blog/trackbackxsl stylesheet. For a Post request it rate-limits by client IP and reads and
 * HTML-encodes the form fields. It then checks that the post exists, stores a track record, clears
 * cached blog and track data, and reports success or an error message. Any other type lists the
 * post's stored trackbacks as an RSS 0.91 channel wrapped in the same response element. Provider
 * must be set before ExecuteResult runs. The rate-limit list is static, so every instance and
 * request shares it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.ServiceModel.Syndication;
using System.Web;
using System.Web.Mvc;
using System.Xml;
using System.Xml.Serialization;

using BeldeRia.Core.Utils;
using BeldeRia.Core.Service;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data;
using BeldeRia.Core.Cache;

namespace BeldeRia.Core.Mvc
{
    /// <summary>
    /// 博客引用结果
    /// </summary>
    public class TrackResponseResult : ActionResult
    {
        /// <summary>
        /// 当前BlogID
        /// </summary>
        public int BlogID
        {
            get;
            private set;
        }

        public IDbProvider Provider
        {
            get;
            set;
        }

        public TrackType Type
        {
            get;
            private set;
        }

        public TrackResponseResult(int blogID, TrackType type)
        {
            this.BlogID = blogID;
            this.Type = type;
        }

        public override void ExecuteResult(ControllerContext context)
        {
            HttpRequestBase request = context.HttpContext.Request;
            HttpResponseBase response = context.HttpContext.Response;
            // The as cast assumes the controller derives from Controller. Otherwise Url is read
            // from null and throws.
            UrlHelper url = (context.Controller as Controller).Url;
            response.ContentType = "text/xml;charset=utf-8";

            if (this.Type == TrackType.Post)
            {
                // CheckTrack also records the time of this attempt, whether or not it passes.
                if (!CheckTrack(Fetch.UserIp))
                {
                    List<string> msgBox1 = new List<string>();
                    msgBox1.Add(string.Format("每个用户在{0}分钟内只允许请求trackback一次.", trackTime));
                    // The error value is the number of messages, here 1.
                    response.Write(CreateResponse(msgBox1.Count, msgBox1, url));
                    return;
                }

                string title = request.Form["title"];
                string excerpt = request.Form["excerpt"];
                string trackurl = request.Form["url"];
                string blogname = request.Form["blog_name"];

                // A missing url becomes empty and is rejected by the check below, while a present
                // one is stored encoded.
                trackurl = trackurl == null ? string.Empty : Text.HtmlEncode(trackurl);
                if (string.IsNullOrEmpty(trackurl))
                {
                    List<string> msgBox2 = new List<string>();
                    msgBox2.Add("引用URL不能为空.");
                    response.Write(CreateResponse(msgBox2.Count, msgBox2, url));
                    return;
                }
                // A missing title falls back to the encoded URL.
                title = title == null ? trackurl : Text.HtmlEncode(title);
                excerpt = excerpt == null ? string.Empty : Text.HtmlEncode(excerpt);
                blogname = blogname == null ? string.Empty : Text.HtmlEncode(blogname);

                // Blog.Get also adds one hit to the post as a side effect.
                lb_blog blogEntity = Blog.Get(Provider,BlogID);
                if (blogEntity == null)
                {
                    List<string> msgBox2 = new List<string>();
                    msgBox2.Add("指定的Blog没有找到.");
                    response.Write(CreateResponse(msgBox2.Count, msgBox2, url));
                    return;
                }

                lb_track trackEntity = new lb_track();
                trackEntity.blogid = blogEntity.id;
                trackEntity.intro = excerpt;
                trackEntity.ip = Fetch.UserIp;
                trackEntity.posttime = DateTime.Now;
                trackEntity.site = blogname;
                // The posted URL fills both siteurl and url.
                trackEntity.siteurl = trackurl;
                trackEntity.title = title;
                trackEntity.url = trackurl;
                Track.Insert(Provider, trackEntity);

                List<string> msgBox3 = new List<string>();
                msgBox3.Add("添加新的引用成功.");

                // Each pattern drops every cache key containing blog or track. This covers Blog's
                // count keys, so counts and lists are rebuilt with the new track.
                ObjectCache.RegexRemove(".*blog.*");
                ObjectCache.RegexRemove(".*track.*");
                // An error value of 0 marks success even though a message is present.
                response.Write(CreateResponse(0, msgBox3, url));
            }
            else
            {
                // Every type other than Post lists the post's trackbacks.
                response.Write(CreateAnswer(Track.GetFromBlogID(Provider, BlogID), url, request));
            }
        }

        #region 私有方法

        /// <summary>
        /// Pairs of IP and last attempt time, shared by all requests in the process.
        /// </summary>
        static IList<Pair<string, DateTime>> trackCache = new List<Pair<string, DateTime>>();
        /// <summary>
        /// Window length in minutes used by CheckTrack and quoted in the rejection message.
        /// </summary>
        static readonly int trackTime = 5;
        /// <summary>
        /// 检查指定IP是否在指定的合理时间内提交了
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        static bool CheckTrack(string ip)
        {
            Pair<string, DateTime> item = null;
            bool hasPass = true;

            try
            {
                // Single throws when the IP has no entry (or more than one), and the catch block
                // then records it as a first attempt that passes.
                item = trackCache.Single(tc => tc.First == ip);
                DateTime lasttime = DateTime.Now;
                // The limit is inclusive. After an attempt at 10:00, one at 10:05 is rejected and
                // one at 10:06 passes.
                if ((lasttime - item.Second).TotalMinutes <= trackTime)
                {
                    hasPass = false;
                }

                // The time is refreshed even on rejection, so repeated attempts keep pushing the
                // window forward.
                item.Second = lasttime;
            }
            catch
            {
                item = new Pair<string, DateTime>(ip, DateTime.Now);
                // Once more than 100 IPs are held, the whole list is emptied, so every IP starts
                // fresh.
                if (trackCache.Count > 100)
                {
                    trackCache.Clear();
                }
                trackCache.Add(item);
            }
            return hasPass;
        }

        protected string CreateResponse(int errorNum, IList<string> messageList, UrlHelper urlHelper)
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            // The processing instruction points browsers at the trackbackxsl action so the XML
            // renders as a page.
            strBuilder.AppendFormat("<?xml-stylesheet type=\"text/xsl\" href=\"{0}\"?>\r\n", urlHelper.RouteUrl(new { controller = "blog", action = "trackbackxsl" }));
            strBuilder.AppendLine("<response>");
            strBuilder.AppendFormat("<error>{0}</error>\r\n", errorNum);
            foreach (string message in messageList)
            {
                strBuilder.AppendFormat("<message>{0}</message>\r\n", message);
            }
            strBuilder.AppendLine("</response>");
            return strBuilder.ToString();
        }

        /// <summary>
        /// Returns null for a null or empty list. Otherwise it returns the RSS 2.0 item elements of
        /// all tracks as one XML fragment string.
        /// </summary>
        protected string CreateAnswerItem(IList<lb_track> tracks, UrlHelper urlHelper, HttpRequestBase request)
        {
            if (tracks == null)
            {
                return null;
            }
            if (tracks.Count < 1)
            {
                return null;
            }
            List<SyndicationItem> items = new List<SyndicationItem>();
            foreach (lb_track track in tracks)
            {
                SyndicationItem item = new SyndicationItem();
                item.Title = new TextSyndicationContent(track.title);
                // The permalink leads to the tracked post's view page on this site, not to the
                // site that sent the trackback.
                item.AddPermalink(new Uri(request.Url.GetLeftPart(UriPartial.Authority) + urlHelper.RouteUrl(new { controller = "blog", action = "view", routepath = track.blogid.ToString() })));
                // The sending site's name fills both the person's email and name, and its URL
                // fills the person's URI.
                item.Authors.Add(new SyndicationPerson(track.site, track.site, track.siteurl));
                item.Content = new TextSyndicationContent(track.intro);
                item.Id = track.id.ToString();
                item.PublishDate = track.posttime;
                items.Add(item);
            }

            MemoryStream stream = new MemoryStream();
            // Fragment conformance lets several item elements be written with no single root
            // element.
            XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment });
            foreach (SyndicationItem item in items)
            {
                new Rss20ItemFormatter(item).WriteTo(writer);
            }
            writer.Flush();

            // The stream is rewound after flushing so the reader starts at the first written byte.
            stream.Seek(0, SeekOrigin.Begin);
            StreamReader sr = new StreamReader(stream, Encoding.UTF8);
            string answeritem = sr.ReadToEnd();
            stream.Close();
            return answeritem;
        }

        protected string CreateAnswer(IList<lb_track> tracks, UrlHelper urlHelper, HttpRequestBase request)
        {
            // A null or empty list is reported as error 1 with a not-referenced message instead of
            // an empty channel.
            int messageCount = tracks == null ? 0 : tracks.Count;
            if (messageCount < 1)
            {
                List<string> msgBox = new List<string>();
                msgBox.Add("日志没有被引用.");
                return CreateResponse(1, msgBox, urlHelper);
            }

            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            strBuilder.AppendFormat("<?xml-stylesheet type=\"text/xsl\" href=\"{0}\"?>\r\n", urlHelper.RouteUrl(new { controller = "blog", action = "trackbackxsl" }));
            strBuilder.AppendLine("<response>");
            strBuilder.AppendLine("<error>0</error>");
            strBuilder.AppendLine("<rss version=\"0.91\">");
            strBuilder.AppendLine("<channel>");
            strBuilder.AppendLine(string.Format("<title>{0}</title>", Text.HtmlEncode(Config.Get(Provider).title)));
            // The channel link is the absolute URL of this post's track route.
            strBuilder.AppendFormat("<link>{0}{1}</link>\r\n", request.Url.GetLeftPart(UriPartial.Authority), urlHelper.RouteUrl(new { controller = "blog", action = "track", routepath = BlogID.ToString() }));
            strBuilder.AppendFormat("<description>{0}</description>\r\n", Text.HtmlEncode(Config.Get(Provider).intro));
            strBuilder.AppendLine("<language>zh-cn</language>");
            // The item fragment is placed inside channel, after the channel's own elements.
            strBuilder.AppendLine(CreateAnswerItem(tracks, urlHelper, request));
            strBuilder.AppendLine("</channel>");
            strBuilder.AppendLine("</rss>");
            strBuilder.AppendLine("</response>");
            return strBuilder.ToString();
        }

        #endregion
    }
}
