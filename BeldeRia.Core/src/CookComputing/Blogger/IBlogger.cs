/*
 * Declares two XML-RPC methods, each bound by XmlRpcMethod to its blogger.* wire name and taking
 * credentials as plain arguments.
 */
using CookComputing.XmlRpc;

namespace CookComputing.Blogger
{
    public interface IBlogger
    {
        [XmlRpcMethod("blogger.deletePost")]
        bool deletePost(string appKey, string postid, string username, string password, bool publish);

        [XmlRpcMethod("blogger.getUsersBlogs")]
        BlogInfo[] getUsersBlogs(string appKey, string username, string password);
    }
}
