using System;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// The bits combine freely, and None is 0x0001, so zero matches no named member.
    /// </summary>
    [Flags]
    public enum FriendLinkState
    {
        None = 0x0001,
        Image = 0x0002,
        Show = 0x0004,
        Index = 0x0008,
        NoImage = 0x0010,
        NoShow = 0x0020,
        NoIndex = 0x0040
    }
}
