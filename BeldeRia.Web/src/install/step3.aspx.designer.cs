namespace BeldeRia.Web.install
{
	public partial class step3
	{
		protected global::System.Web.UI.WebControls.DropDownList setup_mode;
		protected global::System.Web.UI.WebControls.TextBox setup_new_datapath;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator setup_new_datapath_check;
		protected global::System.Web.UI.WebControls.TextBox setup_new_username;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator setup_new_username_required;
		protected global::System.Web.UI.WebControls.TextBox setup_new_mail;
		protected global::System.Web.UI.WebControls.RegularExpressionValidator setup_new_mail_required;
		protected global::System.Web.UI.WebControls.TextBox setup_new_password;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator setup_new_password_required;
		protected global::System.Web.UI.WebControls.TextBox setup_update_datapath;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator setup_update_datapath_check;
		protected global::System.Web.UI.WebControls.CheckBox setup_update_skin;
		protected global::System.Web.UI.WebControls.DropDownList rotute_selectext;
		protected global::System.Web.UI.WebControls.CheckBox route_enableshort;
		protected global::System.Web.UI.WebControls.TextBox setup_passwordkey;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator setup_passwordkey_check;
		protected global::System.Web.UI.WebControls.TextBox setup_adminpasswordkey;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator setup_adminpasswordkey_check;
		protected global::System.Web.UI.WebControls.CompareValidator setup_passwordkey_checksame;
		protected global::System.Web.UI.WebControls.TextBox setup_prefixkey;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator setup_prefixkey_check;
		protected global::System.Web.UI.WebControls.Button step3_pre;
		protected global::System.Web.UI.WebControls.Button step3_next;
	}
}
