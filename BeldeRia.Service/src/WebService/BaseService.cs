/*
 * Base for the ASMX services. It opens one database provider per service instance on first use and
 * builds membership on that provider when first asked. Dispose releases the provider only if it
 * was opened.
 */
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using BeldeRia.Data;
using BeldeRia.Service.User;

namespace BeldeRia.Service.WebService
{
	[WebService( Namespace = "http://blog.example/" )]
	[WebServiceBinding( ConformsTo = WsiProfiles.BasicProfile1_1 )]
	[ToolboxItem( false )]
	public abstract class BaseService : System.Web.Services.WebService
	{
		private IDbProvider provider = null;
		protected IDbProvider Provider
		{
			get
			{
				if ( provider == null )
				{
					provider = ProviderManager.Factory.CreateDbProvider();
					provider.Open();
				}
				return provider;
			}
		}

		private IMembership membership = null;
		public virtual IMembership Membership
		{
			get
			{
				if ( membership == null )
				{
					// Using membership forces the provider to open, and the membership data is
					// read once per instance.
					membership = new UserMembership( Provider );
					membership.Read();
				}
				return membership;
			}
		}

		public BaseService()
		{
		}

		protected override void Dispose( bool disposing )
		{
			if ( provider != null )
				provider.Dispose();

			base.Dispose( disposing );
		}
	}
}
