/*
 * Sequential-layout structs describing a drag image (its size, cursor offset, bitmap handle and
 * color key), with 32-bit integer fields so the layout matches native memory when marshaled.
 */
using System;
using System.Runtime.InteropServices;

namespace DragDropLib
{
    [StructLayout(LayoutKind.Sequential)]
    public struct ShDragImage
    {
        public Win32Size sizeDragImage;
        public Win32Point ptOffset;

        public IntPtr hbmpDragImage;

        public Int32 crColorKey;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Win32Point
    {
        public Int32 x;
        public Int32 y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Win32Size
    {
        public Int32 cx;
        public Int32 cy;
    }
}
