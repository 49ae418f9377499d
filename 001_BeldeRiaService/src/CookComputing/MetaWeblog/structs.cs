using CookComputing.XmlRpc;
using System.Web.Services;

namespace CookComputing.MetaWeblog
{
    #region CategoryInfo

    public struct CategoryInfo
    {
        public string description;
        public string htmlUrl;
        public string rssUrl;
        public string title;
        public string categoryid;
    }

    #endregion

    #region Category

    public struct Category
    {
        public string categoryId;
        public string categoryName;
    }

    #endregion

    #region Enclosure

    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public struct Enclosure
    {
        public int length;
        public string type;
        public string url;
    }

    #endregion

    #region FileData

    public struct FileData
    {
        public byte[] bits;
        public string name;
        public string type;
    }

    #endregion
   
}
