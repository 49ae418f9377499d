/*
 * Second install step, the directory permission check. A request with q=ajax checks the path given
 * in the query and answers with JSON before the step guard runs. Other loads require a recorded
 * step of at least 1. Next records step 2 and moves to step3.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BeldeRia.Core.Install;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Install.Operations;
using System.Web.Script.Serialization;

namespace BeldeRia.Web.install
{
	public partial class step2 : System.Web.UI.Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			string q = Request.QueryString["q"];

			if (!string.IsNullOrEmpty(q) && q == "ajax")
			{
				string path = Request.QueryString["path"];
				Response.ContentType = "application/json";
				Response.Write(CheckFileSystem(path));
				Response.End();
				return;
			}


			int setup=Request.GetSetup();

			if (setup< 1)
			{
				Response.Redirect("step1.aspx");
			}
		
			(this.Master as install).SubTitle = "第二步 - 安装目录权限检查";
		}
		
		protected string CheckFileSystem(string path)
		{
			var json = new JavaScriptSerializer();

			try
			{
				FileSystemCheck fc = new FileSystemCheck();
				fc.Data = path;

				var conf = InstallConfigService.Read();

				// A path is added to the stored check list only once, so repeated checks of the
				// same path leave a single entry.
				if (conf.CheckPathList.Where(e => e == path).Count() <= 0)
				{
					conf.CheckPathList.Add(path);
				}

				InstallConfigService.Write(conf);

				var result = fc.Execute(new OperationContext());

				string check;

				if (result.Result)
				{
					check = string.Format("{0},检查路径\"{1}\"...&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;OK.<br />", fc.Name, path);
				}
				else
				{
					check = string.Format("{0},检查路径\"{1}\"...&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<span class=\"checkerror\">错误:{2}</span><br />", fc.Name, path, result.Errors.ToErrorString());
				}

				// Message is an HTML fragment naming the check and the path; on failure it carries
				// the error text in a checkerror span.
				return json.Serialize(new { Result = result.Result, Message = check });
			}
			catch(Exception ex)
			{
				// Any exception, including one from reading or writing the install config, is
				// returned as Result false rather than thrown.
				return json.Serialize(new { Result = false, Message = "检查文件权限错误，具体信息:" + ex.Message });
			}
		}

		protected void step2_pre_Click(object sender, EventArgs e)
		{
			Response.Redirect("step1.aspx");
		}

		protected void step2_next_Click(object sender, EventArgs e)
		{
			Response.SetSetup(2);			
			Response.Redirect("step3.aspx");
		}
	}
}
