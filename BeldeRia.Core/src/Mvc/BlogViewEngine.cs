/*
 * Finds Web Forms views and master pages under `~/skins/{skin}/` instead of the default Views
 * folder. The constructor goes through the `SkinName` setter, so a new engine starts with its
 * location lists already filled.
 */
using System.Web.Mvc;

namespace BeldeRia.Core.Mvc
{
    /// <summary>
    /// 主题视图引擎: 视图与母版页位于 ~/skins/{主题}/{controller}/ 与 ~/skins/{主题}/shared/
    /// </summary>
    public class BlogViewEngine : WebFormViewEngine
    {
        private string skinName;

        public BlogViewEngine(string skinName)
        {
            this.SkinName = skinName;
        }

        /// <summary>
        /// 当前主题, 更换后按新主题查找视图
        /// </summary>
        public string SkinName
        {
            get { return skinName; }
            set
            {
                // On the first assignment, from the constructor, this is skipped. On later skin
                // changes the location cache is replaced by the null cache, so paths resolved
                // under the old skin are not reused.
                if (skinName != null)
                {
                    ViewLocationCache = DefaultViewLocationCache.Null;
                }
                skinName = value;
                string root = "~/skins/" + value + "/";
                MasterLocationFormats = new string[] { root + "{1}/{0}.master", root + "shared/{0}.master" };
                // For skin "default", controller "blog" and view "list", the lookups are
                // `~/skins/default/blog/list.aspx` and `.ascx`, then the same two under shared.
                ViewLocationFormats = new string[] { root + "{1}/{0}.aspx", root + "{1}/{0}.ascx", root + "shared/{0}.aspx", root + "shared/{0}.ascx" };
                PartialViewLocationFormats = ViewLocationFormats;
            }
        }
    }
}
