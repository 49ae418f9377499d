/*
 * Plain data structs for the blog, category and user records of a Blogger-style XML-RPC API. They
 * hold only public string fields and no logic, and the field names are what the XML-RPC library
 * maps.
 */
using CookComputing.XmlRpc;
using System.Web.Services;


namespace CookComputing.Blogger
{
    #region BlogInfo

    public struct BlogInfo
    {
        public string blogid;
        public string url;
        public string blogName;
    }

    #endregion

    #region Category

    public struct Category
    {
        public string categoryid;
        public string title;
        public string description;
        public string htmlUrl;
        public string rssUrl;
    }

    #endregion

    #region UserInfo

    public struct UserInfo
    {
        public string url;
        public string email;
        public string nickname;
        public string lastname;
        public string firstname;
    }

    #endregion
}
