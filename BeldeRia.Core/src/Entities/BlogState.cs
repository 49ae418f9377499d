using System;

namespace BeldeRia.Core.Entities
{
    /// <summary>
    /// Each member is a separate hex bit, so values combine, for example Show | Top is 0x0101.
    /// </summary>
    [Flags]
    public enum BlogState
    {
        None = 0,
        Show = 0x0001,
        UnShow = 0x0010,
        Top = 0x0100,
        UnTop = 0x1000,
        Lock = 0x10000,
        UnLock = 0x100000
    }
}
