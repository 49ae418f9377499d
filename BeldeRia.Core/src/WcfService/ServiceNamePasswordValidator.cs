/*
 * Checks WCF username and password credentials against values read from WebConfig using ordinal,
 * case-sensitive string comparison. Any mismatch throws SecurityNegotiationException, which
 * rejects the caller.
 */
using System.IdentityModel.Selectors;

namespace BeldeRia.Core.WcfService
{
    using System.ServiceModel;
    using System.ServiceModel.Security;
    using BeldeRia.Core.Utils;
    /// <summary>
    /// 账号密码认证
    /// </summary>
    public class ServiceNamePasswordValidator : UserNamePasswordValidator
    {
        public override void Validate(string userName, string password)
        {
            if (userName != WebConfig.ServiceUserName || password != WebConfig.ServicePassword)
            {
                throw new SecurityNegotiationException("Service username or password error.");
            }
        }
    }
}
