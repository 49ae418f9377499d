/*
 * Restricts Web Forms view lookup to a folder named after the controller: master pages, then .aspx
 * and .ascx views.
 */
using System.Web;
using System.Web.Mvc;

namespace BeldeRia.Core.Mvc
{
    public class AdminViewEngine : WebFormViewEngine
    {
        public AdminViewEngine()
        {
            MasterLocationFormats = new string[] { "~/{1}/{0}.master" };
            ViewLocationFormats = new string[] { "~/{1}/{0}.aspx", "~/{1}/{0}.ascx" };
        }
    }
}
