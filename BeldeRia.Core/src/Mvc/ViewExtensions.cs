/*
 * Builds blog and category links for views as UrlHelper extensions. Both methods read the current
 * request's page route value, treating a missing or non-numeric value as 1. They then choose a
 * friendly-url route, a numeric-id route or, for categories, a literal address. When the current
 * page is not 1 they pass page = 1 explicitly, so MVC's reuse of ambient route values does not
 * carry the current page number into the new link.
 */
using System;

namespace BeldeRia.Core.Mvc
{
    using System.Web.Mvc;
    using System.Text.RegularExpressions;
    using BeldeRia.Core.Entities;
    public static class ViewExtensions
    {
        /// <summary>
        /// 根据日志模型返回博客url
        /// </summary>
        /// <param name="url"></param>
        /// <param name="blog"></param>
        /// <returns></returns>
        public static string BlogUrl(this UrlHelper url, lb_blog blog)
        {
            string action = "view";
            object pageobj;
            int page;
            if (url.RequestContext.RouteData.Values.TryGetValue("page", out pageobj))
            {
                // Convert.ToString accepts a string or a number, so "3" gives 3, while "abc" or a
                // null value falls back to 1.
                if (!int.TryParse(Convert.ToString(pageobj), out page))
                    page = 1;
            }
            else page = 1;

            // The custom url serves as the id only when the blog is flagged for it and the url is
            // non-empty. Otherwise the numeric id is used: blog 5 linked from page 3 gets the view
            // action with id 5 and page 1.
            if (blog.isurl && !string.IsNullOrEmpty(blog.url))
            {
                if (page != 1)
                {
                    return url.Action("urlview", new { controller = "blog", id = blog.url, page = 1 });
                }
                else
                {
                    return url.Action("urlview", new { controller = "blog", id = blog.url });
                }
            }
            else
            {
                if (page != 1)
                {
                    return url.Action(action, new { controller = "blog", id = blog.id, page = 1 });
                }
                else
                {
                    return url.Action(action, new { controller = "blog", id = blog.id });
                }
            }
        }


        /// <summary>
        /// 根据模型返回分类url
        /// </summary>
        /// <param name="url"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        public static string CategoryUrl(this UrlHelper url, lb_category category)
        {
            string action = "list";
            object pageobj;
            int page;
            if (url.RequestContext.RouteData.Values.TryGetValue("page", out pageobj))
            {
                if (!int.TryParse(Convert.ToString(pageobj), out page))
                    page = 1;
            }
            else page = 1;

            if (category.isurl)
            {
                // A value containing "://", such as an http address, is returned unchanged. Other
                // values go through Content, which resolves app-relative paths like ~/about
                // against the application root.
                if (Regex.IsMatch(category.url, @"^.*?:\/\/"))
                    return category.url;
                return url.Content(category.url);
            }
            else
            {
                if (category.isshowurl && !string.IsNullOrEmpty(category.showurl))
                {
                    if (page != 1)
                    {
                        return url.Action("category", new { controller = "blog", id = category.showurl, page = 1 });
                    }
                    else
                    {
                        return url.Action("category", new { controller = "blog", id = category.showurl });
                    }
                }
                else
                {
                    if (page != 1)
                    {
                        return url.Action(action, new { controller = "blog", id = category.id, page = 1 });
                    }
                    else
                    {
                        return url.Action(action, new { controller = "blog", id = category.id });
                    }
                }
            }
        }
    }
}
