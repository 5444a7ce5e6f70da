/*
 * Bit flags written as a layer's group 70; values combine with OR.
 */
using System;

namespace DxfInterop
{
    [Flags]
    public enum DxfLayerFlags
    {
        None = 0,
        Frozen = 1,
        FrozenByDefault = 2,
        Locked = 4
    }
}
