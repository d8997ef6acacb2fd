/*
 * Win32 imports for dragging an image across the screen: an image-list drag is begun with an image
 * and hotspot, entered, moved and left at coordinates relative to a locking window, and ended. The
 * cursor position and the desktop window handle supply those coordinates and that window.
 */
using System;
using System.Runtime.InteropServices;

namespace BPAClientControl.BPAView.Controls
{
    /// <summary>Win32 calls of the object browser's drag into legacy tool dialogs: the drag
    /// image (comctl32 image lists) and the cursor position.</summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Sequential layout keeps the two 32-bit fields in the order Win32's POINT expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        /// <summary>
        /// Win32 BOOL is a 4-byte int; this marshalling turns it into a .NET bool.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(out POINT lpPoint);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// The hotspot offsets are measured from the drag image's top-left corner.
        /// </summary>
        [DllImport("comctl32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ImageList_BeginDrag(IntPtr himlTrack, int iTrack, int dxHotspot, int dyHotspot);

        /// <summary>
        /// x and y are relative to the top-left corner of the locking window.
        /// </summary>
        [DllImport("comctl32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ImageList_DragEnter(IntPtr hwndLock, int x, int y);

        [DllImport("comctl32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ImageList_DragMove(int x, int y);

        [DllImport("comctl32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ImageList_DragLeave(IntPtr hwndLock);

        /// <summary>
        /// Ends the drag and returns nothing to check.
        /// </summary>
        [DllImport("comctl32.dll")]
        public static extern void ImageList_EndDrag();
    }
}
