/*
 * Restricts Web Forms lookup to a root folder named after the controller, replacing the base
 * engine's default search paths.
 */
using System;
using System.Web;
using System.Web.Mvc;

using BeldeRia.Entity;
using BeldeRia.Service;

namespace BeldeRia.Service.Mvc {
    public class AdminViewEngine : WebFormViewEngine{
        public AdminViewEngine() :base() {
            this.MasterLocationFormats = new String[] {
                "~/{1}/{0}.master"
            };

            // For example, view Index of controller Admin is looked for at ~/Admin/Index.aspx,
            // then ~/Admin/Index.ascx.
            this.ViewLocationFormats = new String[] {
                "~/{1}/{0}.aspx",
                "~/{1}/{0}.ascx"
            };
        }
    }
}
