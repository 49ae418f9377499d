/*
 * Declares an authority that yields a string code and is filled from a code or an HttpRequestBase.
 */
using System.Web;

namespace BeldeRia.Core.User
{
    public interface IAuthority
    {
        string ToCode();
        void Fill(string code);
        void FillWithWebRequest(HttpRequestBase request);
    }
}
