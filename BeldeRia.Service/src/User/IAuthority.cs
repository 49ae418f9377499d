/*
 * Contract for a sign-in token encoded to and restored from codes.
 */
using System.Web;

namespace BeldeRia.Service.User
{
    public interface IAuthority
    {
        string ToCode();
        void Fill(string code);
        void FillWithWebRequest(HttpRequestBase request);
    }
}
