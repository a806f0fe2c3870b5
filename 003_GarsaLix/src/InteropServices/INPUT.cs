/*
 * Mirrors the Win32 keyboard and mouse input records and an INPUT structure laid out for 32-bit
 * processes.
 */
using System;
using System.Runtime.InteropServices;

namespace GarsaLix.InteropServices
{
    public struct KEYBDINPUT
    {
        public UInt16 wVk;
        public UInt16 wScan;
        public UInt32 dwFlags;
        public UInt32 time;
        public IntPtr dwExtraInfo;
    }

    public struct MOUSEINPUT
    {
        public Int32 dx;
        public Int32 dy;
        public UInt32 mouseData;
        public UInt32 dwFlags;
        public UInt32 time;
        public IntPtr dwExtraInfo;
    }

    /// <summary>
    /// With explicit layout, mi and ki share offset 4 and overlay the same bytes, so the type field
    /// tells which one holds the data.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct INPUT32
    {
        [FieldOffset(0)]
        public int type; // 0 = INPUT_MOUSE, 1 = INPUT_KEYBOARD

        [FieldOffset(4)] // 4 for x86, 8 for x64
        public MOUSEINPUT mi;

        [FieldOffset(4)]
        public KEYBDINPUT ki;
    }
}
