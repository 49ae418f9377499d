/*
 * Distinguishes two track kinds with explicit values: View is 0 and Post is 1.
 */
namespace BeldeRia.Core.Mvc
{
    public enum TrackType
    {
        View = 0,
        Post = 1
    }
}
