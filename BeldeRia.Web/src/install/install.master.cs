/*
 * Master page of the install steps: it exposes the version from Fetch.Version and a fixed build
 * string to the layout, and a SubTitle that each step page sets while loading.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BeldeRia.Core.Utils;

namespace BeldeRia.Web.install
{
	public partial class install : System.Web.UI.MasterPage
	{
		public install()
		{
			this.Version = Fetch.Version.ToString();
			this.BuildDate = "2010-09-03";
		}

		protected string Version
		{
			get;
			set;
		}
        
		protected string BuildDate
		{
			get;
			set;
		}

		public string SubTitle
		{
			get;
			set;
		}

		protected void Page_Load(object sender, EventArgs e)
		{
		
		}
	}
}
