namespace BeldeRia.Web.install
{
	public partial class install
	{
		protected global::System.Web.UI.WebControls.ContentPlaceHolder installHead;
		protected global::System.Web.UI.HtmlControls.HtmlForm installform;
		protected global::System.Web.UI.WebControls.ContentPlaceHolder installContent;
	}
}
