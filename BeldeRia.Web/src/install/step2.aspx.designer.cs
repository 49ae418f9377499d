namespace BeldeRia.Web.install
{
	public partial class step2
	{
		protected global::System.Web.UI.WebControls.Button step2_pre;
		protected global::System.Web.UI.WebControls.Button step2_next;
	}
}
