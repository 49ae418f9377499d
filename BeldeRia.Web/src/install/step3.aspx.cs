/*
 * Third install step, the install options. Load requires a recorded step of 2, resets the stored
 * install config and passes the route extension choices to InstallCheckHandle. Next reads the
 * config back and sets the keys, provider and routing options. It then prepares either a new
 * install (database path, admin user and two default categories) or an update (database path and
 * skin reset flag). Finally it records step 3 and redirects to step4, which carries out the work.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BeldeRia.Core.Install;
using BeldeRia.Core.Entities;
using BeldeRia.Core.Data.Sqlite;
using BeldeRia.Core.Runtime;
using BeldeRia.Core.Utils;
using BeldeRia.Core.Install.Operations;

namespace BeldeRia.Web.install
{
	public partial class step3 : System.Web.UI.Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			int setup=Request.GetSetup();

			if (setup < 2)
			{
				Response.Redirect("step1.aspx");
			}

			// Load also runs on the Next postback before the click handler, so the handler always
			// starts from this freshly reset config.
			InstallConfigService.Write(new InstallConfig());

			(this.Master as install).SubTitle = "第三步 - 安装选项";
			setup_mode.Attributes.Add("onchange", "changeinstallmode();");
			rotute_selectext.Attributes.Add("onchange", "changerouteextend();");

			var extends = new List<string>();
			foreach (ListItem item in rotute_selectext.Items) { extends.Add(item.Value); }
			InstallCheckHandle.Init(extends);

		}

		protected void step3_pre_Click(object sender, EventArgs e)
		{
			Response.Redirect("step2.aspx");
		}

		protected void step3_next_Click(object sender, EventArgs e)
		{
			int type;

			// A non-numeric mode falls back to 1, the new-install branch; any other number takes
			// the update branch.
			if (!Int32.TryParse(setup_mode.SelectedValue, out type))
			{
				type = 1;
			}

			var conf = InstallConfigService.Read();

			conf.AdminPasswordKey = setup_adminpasswordkey.Text;
			conf.PasswordKey = setup_passwordkey.Text;
			conf.PrefixKey = setup_prefixkey.Text;
			conf.ProviderName = "BeldeRia.Core.Data.Sqlite.SqliteFactory, BeldeRia.Core";
			conf.EnableShortRouting = route_enableshort.Checked;
			conf.ExtendName = rotute_selectext.SelectedValue;

			string redirct = string.Empty;

			if (type == 1)
			{
				conf.ConnectionString = setup_new_datapath.Text;               

				// The admin password is kept as the MD5 hash of the entered text; the user id is
				// fixed at 1.
				lb_user admin = new lb_user()
				{
					name = setup_new_username.Text,
					password = Text.ToMD5(setup_new_password.Text),
					postnum = 0,
					typeid = 3,
					userinfo = new lb_userinfo()
					{
						answer = string.Empty,
						birthday = DateTime.Now,
						face = "images/face.jpg",
						lastloginip = Fetch.UserIp,
						lastlogintime = DateTime.Now,
						mail = setup_new_mail.Text,
						nickname = setup_new_username.Text,
						question = string.Empty,
						regip = Fetch.UserIp,
						regtime = DateTime.Now,
						sex = 1,
						signature = string.Empty,
						userid = 1,
					}
				};

				conf.DefaultUser = admin;

				string indexUrl;
				string tagUrl;

				//短路由的一些配置
				if (route_enableshort.Checked)
				{
					// Example: with short routing and extension ".aspx" the index link is
					// "~/index.aspx", otherwise "~/blog/index.aspx"; the tags link follows the
					// same pattern.
					indexUrl = string.Format("~/index{0}",rotute_selectext.SelectedValue);
					tagUrl = string.Format("~/tags{0}", rotute_selectext.SelectedValue);
				}
				else
				{					
					indexUrl =string.Format("~/blog/index{0}",rotute_selectext.SelectedValue);
					tagUrl = string.Format("~/blog/tags{0}", rotute_selectext.SelectedValue);
				}

				conf.DefaultCategories.Add(new lb_category()
				{
					name = "Index",
					info = "站点首页",
					image = "images/icons/22.gif",
					isurl = true,
					url = indexUrl,
					num = 0,
					order = 1,
					view = 0,
					isshowurl = false,
					showurl = "index"
				});

				conf.DefaultCategories.Add(new lb_category()
				{
					name = "Tags",
					info = "标签云集",
					image = "images/icons/3.gif",
					isurl = true,
					num = 0,
					order = 2,
					url = tagUrl,
					view = 0,
					showurl = "tags",
					isshowurl = false
				});


				redirct = "step4.aspx";

			}
			else
			{
				conf.ConnectionString = setup_update_datapath.Text;
				conf.IsResetSkin = setup_update_skin.Checked;
				// type=update makes step4 list the update task instead of the database, table,
				// user and category tasks.
				redirct = "step4.aspx?type=update";
			}

			InstallConfigService.Write(conf);
			Response.SetSetup(3);
			Response.Redirect(redirct);
		}

		private void update()
		{

		}
	}
}
