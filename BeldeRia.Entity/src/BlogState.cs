/*
 * Flag set for a post's shown, top and lock states, each with its own negating bit.
 */
namespace BeldeRia.Entity
{
    using System;

    [Flags]
    public enum BlogState
    {
        None=0,
        /// <summary>
        /// Each named value is a separate single bit, so Show and UnShow can both be set at once.
        /// </summary>
        Show=1,
        UnShow=0x10,
        Top=0x100,
        UnTop=0x1000,
        Lock=0x10000,
        UnLock=0x100000,
    }
}
