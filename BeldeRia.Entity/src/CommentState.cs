/*
 * Flag set for comment visibility and mail-notice states, each paired with its negation.
 */
namespace BeldeRia.Entity
{
    using System;

    [Flags]
    public enum CommentState
    {
        Show=1,
        MailNew=2,
        NotShow=4,
        NotMailNew=8,
        /// <summary>
        /// None here is 0x10, a real bit, not zero.
        /// </summary>
        None=0x10,
    }
}
