/*
 * Data structs for the MetaWeblog XML-RPC API: categories, posts with their enclosure and source,
 * uploaded file data and the returned URL. Post nests Enclosure and Source, and these three carry
 * the attribute that lets an incoming struct leave members out.
 */
using System;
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

    /// <summary>
    /// With Ignore, a received struct may lack any of these members, and the missing ones keep
    /// their default values.
    /// </summary>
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
        /// <summary>
        /// Raw file bytes, carried as base64 in XML-RPC.
        /// </summary>
        public byte[] bits;
        public string name;
        public string type;
    }

    #endregion

    #region Post

    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public struct Post
    {
        /// <summary>
        /// If the client omits this field, it stays at DateTime.MinValue because Ignore raises no
        /// error.
        /// </summary>
        public DateTime dateCreated;
        public string description;
        public string title;
        public string[] categories;
        public Enclosure enclosure;
        public string link;
        public string permalink;
        public string postid;
        public Source source;
        public string userid;
    }

    #endregion

    #region Source

    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public struct Source
    {
        public string name;
        public string url;
    }

    #endregion

    #region UrlData

    public struct UrlData
    {
        public string url;
    }

    #endregion
   
}
