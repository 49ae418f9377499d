namespace BeldeRia.Web.install
{
	public partial class step4
	{
		protected global::System.Web.UI.WebControls.Button step4_pre;
	}
}
