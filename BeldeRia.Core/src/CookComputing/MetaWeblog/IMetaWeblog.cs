/*
 * Declares the metaWeblog.* XML-RPC methods twice, in two interfaces with matching wire names, so
 * a service can expose whichever signature set a client's requests fit.
 */
using CookComputing.XmlRpc;

namespace CookComputing.MetaWeblog
{
    public interface IMetaWeblog
    {
        [XmlRpcMethod("metaWeblog.editPost")]
        object editPost(string postid, string username, string password, Post post, bool publish);

        [XmlRpcMethod("metaWeblog.getCategories")]
        CategoryInfo[] getCategories(string blogid, string username, string password);

        [XmlRpcMethod("metaWeblog.getPost")]
        Post getPost(string postid, string username, string password);

        [XmlRpcMethod("metaWeblog.getRecentPosts")]
        Post[] getRecentPosts(string blogid, string username, string password, int numberOfPosts);

        [XmlRpcMethod("metaWeblog.newPost")]
        string newPost(string blogid, string username, string password, Post post, bool publish);

        [XmlRpcMethod("metaWeblog.newMediaObject")]
        UrlData newMediaObject(string blogid, string username, string password, FileData file);
    }

    /// <summary>Office 2007 sends the blog id of newMediaObject as an int.</summary>
    public interface IMetaWeblogOffice2k7
    {
        [XmlRpcMethod("metaWeblog.editPost")]
        object editPost(string postid, string username, string password, Post post, bool publish);

        [XmlRpcMethod("metaWeblog.getCategories")]
        CategoryInfo[] getCategories(string blogid, string username, string password);

        [XmlRpcMethod("metaWeblog.getPost")]
        Post getPost(string postid, string username, string password);

        [XmlRpcMethod("metaWeblog.getRecentPosts")]
        Post[] getRecentPosts(string blogid, string username, string password, int numberOfPosts);

        [XmlRpcMethod("metaWeblog.newPost")]
        string newPost(string blogid, string username, string password, Post post, bool publish);

        [XmlRpcMethod("metaWeblog.newMediaObject")]
        UrlData newMediaObject(int blogid, string username, string password, FileData file);
    }
}
