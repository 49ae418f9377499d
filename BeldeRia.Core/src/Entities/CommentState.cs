using System;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// None is bit 0x0010, not zero, so 0 matches no member.
    /// </summary>
    [Flags]
    public enum CommentState
    {
        Show = 0x0001,
        MailNew = 0x0002,
        NotShow = 0x0004,
        NotMailNew = 0x0008,
        None = 0x0010
    }
}
