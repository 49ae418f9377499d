/*
 * Base class for ASMX web services that builds shared data access lazily. The first use of
 * Provider creates a database provider from the global factory and opens it. The first use of
 * Membership wraps that provider in a UserMembership and reads it. Dispose releases the provider
 * only if one was created.
 */
using System.Web;
using System.Web.Services;
using BeldeRia.Core.Data;
using BeldeRia.Core.User;

namespace BeldeRia.Core.WebService
{
    [WebService(Namespace = "http://blogservice.example/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public abstract class BaseService : System.Web.Services.WebService
    {
        private IDbProvider provider;
        private IMembership membership;

        public BaseService()
        {

        }

        /// <summary>
        /// 获取数据库访问接口
        /// </summary>
        protected IDbProvider Provider
        {
            get
            {
                if (provider == null)
                {
                    provider = ProviderManager.Factory.CreateDbProvider();
                    provider.Open();
                }
                return provider;
            }
        }

        /// <summary>
        /// 返回会员资料操作接口
        /// </summary>
        public virtual IMembership Membership
        {
            get
            {
                if (membership == null)
                {
                    // Going through Provider rather than the field ensures the provider exists and
                    // is open before the membership reads from it.
                    membership = new UserMembership(Provider);
                    membership.Read();
                }
                return membership;
            }
        }



        /// <summary>
        /// 释放对象资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (provider != null)
                provider.Dispose();
            base.Dispose(disposing);
        }
    }
}
