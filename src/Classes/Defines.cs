/*
 * Declares value types for a keyboard shortcut with modifier flags, a rectangle in 16-bit
 * coordinates, and a screen's frame with its identifiers.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;

namespace telbeVex.Classes
{
    /// <summary>
    /// Explicit offsets put the 16-bit key code in bytes 0 and 1 and the four modifier flags at
    /// offsets 2 to 5, and Size fixes the struct at 6 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 2, Size = 6)]
    public struct RPShortcutType
    {
        [FieldOffset(0)]
        public UInt16 Char;
        [FieldOffset(2)]
        public bool HoldShift;
        [FieldOffset(3)]
        public bool HoldCtrl;
        [FieldOffset(4)]
        public bool HoldAlt;
        [FieldOffset(5)]
        public bool HoldOption;
    };

    public struct RPRect
    {
        public short X;
        public short Y;
        public short Width;
        public short Height;

        public RPRect(short x, short y, short width, short height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    };

    public struct RPScreenDataType
    {
        public RPRect Frame;
        public uint Id;
        public uint ScreenNumber;
    };
}
