/*
 * Names two feed formats, Rss and Atom, which take the implicit values 0 and 1.
 */
namespace BeldeRia.Core.Mvc
{
    public enum FeedType
    {
        Rss,
        Atom
    }
}
