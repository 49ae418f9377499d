namespace BeldeRia.Web.install
{
	public partial class step1
	{
		protected global::System.Web.UI.WebControls.Button step1_submit;
	}
}
