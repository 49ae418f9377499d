/*
 * Flag set for link image, display and index states, each with a negation; None is 1, not 0.
 */
namespace BeldeRia.Entity
{
    using System;

    [Flags]
    public enum FriendLinkState
    {
        None=1,
        Image=2,
        Show=4,
        Index=8,
        NoImage=0x10,
        NoShow=0x20,
        NoIndex=0x40,
    }
}
