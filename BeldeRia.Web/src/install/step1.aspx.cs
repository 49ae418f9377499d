/*
 * First install step, the agreement: its button records step 1 with SetSetup and moves to step2,
 * whose load sends visitors with a lower recorded step back here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BeldeRia.Core.Install;

namespace BeldeRia.Web.install
{
	public partial class step1 : System.Web.UI.Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			(this.Master as install).SubTitle = "第一步 - 安装协议";			
		}

		protected void step1_submit_Click(object sender, EventArgs e)
		{			
			Response.SetSetup(1);
			Response.Redirect("step2.aspx");
		}
	}
}
