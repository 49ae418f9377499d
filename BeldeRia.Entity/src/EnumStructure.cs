/*
 * Declares bit-flag states for comments, blogs and friend links. Most states have an opposite
 * member on a bit of its own, such as Show and NotShow, so one value can carry both.
 */
using System;

namespace BeldeRia.Entity
{
    /// <summary>
    /// 评论状态
    /// </summary>
    [Flags]
    public enum CommentState
    {
        Show = 1,
        MailNew = 2,
        NotShow = 4,
        NotMailNew = 8,
        None = 16,
    }

    /// <summary>
    /// 博客状态
    /// </summary>
    [Flags]
    public enum BlogState
    {
        None = 0,
        Show = 1,
        UnShow = 16,
        Top = 256,
        UnTop = 4096,
        Lock = 65536,
        UnLock = 1048576,
    }

    /// <summary>
    /// 友情链接状态
    /// </summary>
    [Flags]
    public enum FriendLinkState
    {
        /// <summary>
        /// None here is 1, not 0, so it takes a bit of its own and combines with the other flags.
        /// </summary>
        None = 0x0001,
        Image = 0x0002,
        Show = 0x0004,
        Index = 0x0008,
        NoImage = 0x0010,
        NoShow = 0x0020,
        NoIndex = 0x0040,
    }

}
