/*
 * Builds a syndication feed of one page of shown posts and writes it to the response as RSS 2.0 or
 * Atom 1.0. The site config supplies the feed title, description and page size. Each post becomes
 * an item whose link is the request's host part joined to the app-relative post URL. The
 * constructor defaults to RSS, every category and page 1, and callers may change these properties
 * before the MVC pipeline runs ExecuteResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Web.Mvc;
using System.Xml;

using BeldeRia.Core.Data;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Service;

namespace BeldeRia.Core.Mvc
{
    /// <summary>
    /// 输出日志的 RSS 2.0 或 Atom 1.0 订阅
    /// </summary>
    public class FeedResult : ActionResult
    {
        private IDbProvider provider;

        public FeedResult(IDbProvider provider)
        {
            this.provider = provider;
            this.Type = FeedType.Rss;
            // -1 makes ExecuteResult call the Blog.Get overload that has no category filter.
            this.CategoryID = -1;
            this.Page = 1;
        }

        public FeedType Type { get; set; }

        /// <summary>
        /// 分类ID, -1 为全部分类
        /// </summary>
        public int CategoryID { get; set; }

        public int Page { get; set; }

        public override void ExecuteResult(ControllerContext context)
        {
            // config.blogpage is passed as the page size, so a feed page holds as many posts as
            // that setting.
            lb_config config = Config.Get(provider);
            IList<lb_blog> blogs = CategoryID == -1
                ? Blog.Get(provider, config.blogpage, Page, BlogState.Show)
                : Blog.Get(provider, CategoryID, config.blogpage, Page, BlogState.Show);
            UrlHelper url = new UrlHelper(context.RequestContext);
            // Scheme, host and port only. url.Content and BlogUrl return paths without a host, so
            // this prefix makes every link absolute.
            string site = context.HttpContext.Request.Url.GetLeftPart(UriPartial.Authority);

            SyndicationFeed feed = new SyndicationFeed(config.title, config.intro, new Uri(site + url.Content("~/")));
            feed.Items = blogs.Select(blog =>
            {
                // The item id is the post id as text, and the post time also serves as the item's
                // last-updated time.
                SyndicationItem item = new SyndicationItem(blog.title, blog.intro, new Uri(site + url.BlogUrl(blog)), blog.id.ToString(), blog.posttime);
                item.PublishDate = blog.posttime;
                item.Authors.Add(new SyndicationPerson(null, blog.postuser, null));
                if (blog.Category != null)
                    item.Categories.Add(new SyndicationCategory(blog.Category.name));
                return item;
            }).ToList();
            // An empty page has no post time to use, so the feed's update time falls back to the
            // current time.
            feed.LastUpdatedTime = blogs.Count > 0 ? blogs.Max(b => b.posttime) : DateTime.Now;

            context.HttpContext.Response.ContentType = Type == FeedType.Atom ? "application/atom+xml" : "application/rss+xml";
            // The writer targets the response output directly, and disposing it at the end of the
            // using block flushes the XML.
            using (XmlWriter writer = XmlWriter.Create(context.HttpContext.Response.Output))
            {
                if (Type == FeedType.Atom)
                    feed.SaveAsAtom10(writer);
                else
                    feed.SaveAsRss20(writer);
            }
        }
    }
}
