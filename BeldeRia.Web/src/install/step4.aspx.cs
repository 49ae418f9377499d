/*
 * Final install step, which runs the install as named tasks. Load builds the pipe-separated task
 * list in Queries: webconfig, then updatedatabase or the four create tasks, then routing,
 * changedefault and removeinstall. A request carrying q runs the task of that name, reading the
 * install config that step3 saved. It then ends the response with a JSON object of Result and
 * Message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BeldeRia.Core.Install;
using BeldeRia.Core.Install.Operations;
using BeldeRia.Core.Utils;
using System.IO;
using System.Web.Script.Serialization;
using BeldeRia.Core.Data.Sqlite;
using BeldeRia.Core.Entities;
using System.Text;
using BeldeRia.Core.Runtime;

namespace BeldeRia.Web.install
{
	public partial class step4 : System.Web.UI.Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			string type = Request.QueryString["type"];
			string q = Request.QueryString["q"];

			StringBuilder queries = new StringBuilder();
			queries.Append("webconfig");			
			// Only the exact value "update" selects the update list; a missing or other type gives
			// the new-install list.
			if (!string.IsNullOrEmpty(type) && type == "update")
			{
				queries.Append("|updatedatabase");	
			}
			else
			{
				queries.Append("|createdatabase");
				queries.Append("|createtables");
				queries.Append("|createuser");
				queries.Append("|createcategory");				
			}

			queries.Append("|routing");
			queries.Append("|changedefault");
			queries.Append("|removeinstall");

			// Queries is a protected field so the page markup can read it; the order built here is
			// the order the tasks appear.
			Queries = queries.ToString();

			// The guard skips postbacks, but task requests arriving without a postback are guarded
			// too, so no task runs before step 3 is recorded; Redirect ends the response.
			if (!IsPostBack)
			{
				int setup=Request.GetSetup();

				if (setup<3)
				{
					Response.Redirect("step1.aspx");
				}
			}

			if (!string.IsNullOrEmpty(q))
			{
				string result=string.Empty;

				// An unknown q leaves result empty, so nothing is written and the page renders as
				// usual.
				switch (q)
				{
					case "webconfig":
						result = setupWebConfig();
						break;
					case "updatedatabase":
						result = updateDatabase();
						break;
					case "createdatabase":
						result = setupCreateSqliteDatabase();    
						break;

					case "createtables":
						result = setupCreateSqliteTables();
						break;
					case "createuser":
						result = setupUser();
						break;
					case "createcategory":
						result = setupCategories();
						break;
					case "routing":
						result = setupRouting();
						break;
					case "removeinstall":
						result = removeInstall();
						break;
					case "changedefault":
						result = writeDefault();
						break;

				}
				if(!string.IsNullOrEmpty(result))
				{
					Response.ContentType = "application/json";
					Response.Write(result);
					// Ending here keeps the page markup out of the JSON response.
					Response.End();
				}
			}

			if (!IsPostBack)
			{
				(this.Master as install).SubTitle = "第四步 - 执行安装";
			}			

		}

		protected void step4_pre_Click(object sender, EventArgs e)
		{
			Response.Redirect("step3.aspx");
		}

		protected string Queries;

		/// <summary>
		/// Copies the connection string, provider name and the three keys from the install config
		/// into a WebConfigItem for WebConfigInstall. The using block disposes the context before
		/// the result becomes a message.
		/// </summary>
		private string setupWebConfig()
		{
			var conf=InstallConfigService.Read();			

			WebConfigItem item = new WebConfigItem()
			{
				AdminPasswordKey = conf.AdminPasswordKey,
				ConnectionString = conf.ConnectionString,
				PasswordKey = conf.PasswordKey,
				PrefixKey = conf.PrefixKey,
				ProviderName = conf.ProviderName,
			};


			WebConfigInstall install = new WebConfigInstall();
			install.Data = item;
		    OperationResult result;
			using(var context=new OperationContext())			
			{
			    result = install.Execute(context);
			}
			
			string message;

			if (result.Result)
			{
				message = "系统配置成功.";				
			}
			else
			{
				message = string.Format("系统配置失败\"...&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<span class=\"checkerror\">错误:{0}</span><br />",  result.Errors.ToErrorString());
			}

			var json = new JavaScriptSerializer();
			return json.Serialize(new { Result = result.Result, Message = message });
		}

		/// <summary>
		/// Saves the routes built from the install config; an exception while saving becomes Result
		/// false with its message appended, while reading the config sits outside the try.
		/// </summary>
		private string setupRouting()
		{
			var conf=InstallConfigService.Read();

			string message;
			bool result;
			try
			{

				InstallExtensions.SaveRoute(conf);
				message = "路由配置成功.";
				result=true;
			}
			catch(Exception ex)
			{
				message = "路由配置失败..." + ex.Message;
				result = false;
			}

			var json = new JavaScriptSerializer();
			return json.Serialize(new { Result = result, Message = message });
		}

		/// <summary>
		/// Runs SqliteUserInstall with a one-item list holding the admin user prepared in step3;
		/// this task is listed only for new installs, where that user is set.
		/// </summary>
		private string setupUser()
		{
			var conf =InstallConfigService.Read();

			SqliteUserInstall install = new SqliteUserInstall();
			var user = new List<lb_user>();
			user.Add(conf.DefaultUser);
			install.Data = user;
			OperationResult result;
			using (var context = new OperationContext())
			{
				result=install.Execute(context);
			}
		    string message;

			if (result.Result)
			{
				message = "初始化用户成功.";
			}
			else
			{
				message = string.Format("初始化用户失败\"...&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<span class=\"checkerror\">错误:{0}</span><br />",  result.Errors.ToErrorString());
			}
			var json = new JavaScriptSerializer();
			return json.Serialize(new { Result = result.Result, Message = message});
		}		

		/// <summary>
		/// Inserts each default category through the context's category repository. A null list
		/// counts as success, and the first failing insert ends the loop with Result false. The
		/// finally block disposes the context on every path.
		/// </summary>
		private string setupCategories()
		{
		    var context = new OperationContext();
			string message;
			bool result;
			try
			{
				var conf = InstallConfigService.Read();
				if (conf.DefaultCategories != null)
				{
					foreach (var item in conf.DefaultCategories)
					{
						context.DbFactory.Category.Insert(context.DbProvider, item);	
					}
				}
				message = "初始化导航信息成功.";
				result = true;
			}
			catch (Exception ex)
			{
				message = "初始化导航信息失败,错误信息:" + ex.Message;
				result = false;
			}
			finally
			{
				context.Dispose();
			}

		    var json = new JavaScriptSerializer();
			return json.Serialize(new { Result = result, Message = message });
		}

		/// <summary>
		/// Creates the SQLite database from the path step3 stored as ConnectionString; the context
		/// is disposed before the result is read for the message.
		/// </summary>
		private string setupCreateSqliteDatabase()
		{
		    var context = new OperationContext();
			SqliteDbCreate create = new SqliteDbCreate();
			var conf=InstallConfigService.Read();
			create.Data = conf.ConnectionString;
			var result=create.Execute(context);
			context.Dispose();			
			string message;

			if (result.Result)
			{
				message = "创建Sqlite数据库成功.";
			}
			else
			{
				message = string.Format("创建Sqlite数据库失败\"...&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<span class=\"checkerror\">错误:{0}</span><br />",  result.Errors.ToErrorString());
			}

			var json = new JavaScriptSerializer();
			return json.Serialize(new { Result = result.Result, Message = message });
		}

		/// <summary>
		/// 创建数据库表
		/// </summary>
		private string setupCreateSqliteTables()
		{
			var context = new OperationContext();
            var conf = InstallConfigService.Read();
			
			SqliteDatatableInstall install = new SqliteDatatableInstall();


			// The tables are created with a fresh context that is disposed as soon as Execute
			// returns.
			var result = install.Execute(context);
			context.Dispose();

			string message;

			if (result.Result)
			{
				message = "初始化数据表成功.";				
			}
			else
			{
				message = string.Format("初始化数据表失败\"...&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<span class=\"checkerror\">错误:{0}</span><br />",  result.Errors.ToErrorString());
			}

			var json = new JavaScriptSerializer();

			return json.Serialize(new { Result = result.Result, Message = message});
		}        

		/// <summary>
		/// 更新数据库
		/// </summary>
		private string updateDatabase()
		{
			string message;
            bool result;
            try
            {
                var conf = InstallConfigService.Read();
                // Only if step3 ticked the skin reset option is the stored site config changed:
                // its skin name, author, path and url are set to fixed values and saved. Otherwise
                // the task reports success without touching the database.
                if (conf.IsResetSkin)
                {
                    using (var context = new OperationContext())
                    {
                    var tmpconfig = context.DbFactory.Config.Get(context.DbProvider); tmpconfig.skinname = "default";
                    tmpconfig.skinauthor = "skinvendor";
                    tmpconfig.skinpath = "default";
                    tmpconfig.skinurl = "http://skinvendor.example/";
                    context.DbFactory.Config.Update(context.DbProvider, tmpconfig);
                    }
                }
                
                message = "升级数据库设置完成.";
                result = true;
            }
            catch (Exception ex)
            {
				result = false;
				message = "升级数据库设置失败,错误信息:" + ex.Message;
			}
			var json = new JavaScriptSerializer();
			return json.Serialize(new { Result = result, Message = message });
		}		

		/// <summary>
		/// Overwrites ~/default.aspx with a two-line page that redirects to the default route page;
		/// if the file does not exist it is not created and Result is false.
		/// </summary>
		private string writeDefault()
		{
			string path = "~/default.aspx";
			string realpath = Fetch.MapPath(path);

			string message = string.Empty;
			bool result = true;
			if (!File.Exists(realpath))
			{
				result = false;
				message = "文件" + path + "未找到";
			}
			else
			{
				try
				{
					string content = "<%@ Page Language=\"C#\"%>" + Environment.NewLine + "<%Response.Redirect(RouteTable.Routes.GetDefaultPage()); %>";

					using (StreamWriter sw = new StreamWriter(realpath))
					{
						sw.Write(content);
					}
					message = "修改default.aspx成功";
				}
				catch (Exception ex)
				{
					result = false;
					message = "修改default.aspx失败,错误信息:" + ex.Message;
				}
			}


			var json = new JavaScriptSerializer();
			return json.Serialize(new { Result = result, Message = message });

		}

		/// <summary>
		/// Deletes the install directory, which holds this page, and it is the last task listed; a
		/// missing directory or any delete error becomes Result false with the message.
		/// </summary>
		private string removeInstall()
		{

			string path = "~/install";
			string realpath = Fetch.MapPath(path);

			string message;
			bool result;
			try
			{
				removeAll(realpath);			

				result = true;
				message = "删除Install目录成功.";
			}
			catch (Exception ex)
			{
				result = false;
				message = "删除Install失败,错误信息:" + ex.Message;
			}

			var json = new JavaScriptSerializer();
			return json.Serialize(new { Result = result, Message = message });
		}

        /// <summary>
        /// Removes a tree depth first: each subdirectory is emptied and removed before this
        /// directory's files, and the directory itself is deleted last once empty. Example:
        /// install/a/b goes before install/a, then install.
        /// </summary>
        private void removeAll(string path)
        {
            if (!Directory.Exists(path))
            {
                throw new DirectoryNotFoundException(path);
            }

            var dir = new DirectoryInfo(path);

            var children = dir.GetDirectories();
            if (children != null)
            {
                foreach (DirectoryInfo item in children)
                {
                    removeAll(item.FullName);
                }
            }

            var files = dir.GetFiles();
            if (files != null)
            {
                foreach (FileInfo item in files)
                {
                    File.Delete(item.FullName);
                }
            }
            dir.Delete();
        }
	}
}
