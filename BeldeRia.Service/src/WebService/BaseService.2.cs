/*
 * Base for ASMX web services. It lazily creates and opens one database provider per service
 * instance and builds the front-end user membership from it on first use. It disposes the provider
 * with the service. Derived services reach the database only through Provider, so the connection
 * exists only if something asked for it.
 */
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.ComponentModel;
using BeldeRia.Data;
using BeldeRia.Service.User;

namespace BeldeRia.Service.WebService
{
    /// <summary>
    /// WebService所使用的基类
    /// </summary>
    [ToolboxItem(false)]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.Web.Services.WebServiceAttribute(Namespace = "http://blog.example/")]
    public abstract class BaseService
        : System.Web.Services.WebService
    {
        #region 域
        private IDbProvider provider;
        private IMembership membership;
        #endregion
        #region 构造函数
        public BaseService()
        {
        }
        #endregion

        #region 属性
        protected IDbProvider Provider
        {
            get
            {
                if (provider == null)
                {
                    // Opened on first access, so the provider is ready to use when returned.
                    provider = ProviderManager.Factory.CreateDbProvider();
                    provider.Open();
                }
                return provider;
            }
        }

        public virtual IMembership Membership
        {
            get
            {
                if (membership == null)
                {
                    // Reading Membership touches Provider first, which opens the database if it is
                    // not open yet.
                    membership = new UserMembership(Provider);
                    membership.Read();
                }
                return membership;
            }
        }
        #endregion
        #region 方法
        
        protected override void Dispose(bool disposing)
        {
            // Disposes only a provider that was actually created.
            if(provider!=null)
                provider.Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }
}
