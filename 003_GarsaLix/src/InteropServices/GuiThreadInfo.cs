using System;
using System.Drawing;

namespace GarsaLix.InteropServices
{
    /// <summary>
    /// The GUITHREADINFO structure contains information about a GUI thread.
    /// </summary>
    public struct GUITHREADINFO
    {
        /// <summary>
        /// The size of the structure, in bytes. The calling application is responsible for setting this member.
        /// </summary>
        public int cbSize;

        /// <summary>
        /// The thread state.
        /// </summary>
        public int flags;

        /// <summary>
        /// The handle to the active window within the thread.
        /// </summary>
        public IntPtr hwndActive;

        /// <summary>
        /// The handle to the window that has the keyboard focus.
        /// </summary>
        public IntPtr hwndFocus;

        /// <summary>
        /// The handle to the window that has captured the mouse.
        /// </summary>
        public IntPtr hwndCapture;

        /// <summary>
        /// The handle to the window that owns any active menus.
        /// </summary>
        public IntPtr hwndMenuOwner;

        /// <summary>
        /// The handle to the window in a move or size loop.
        /// </summary>
        public IntPtr hwndMoveSize;

        /// <summary>
        /// The handle to the window that displays the caret.
        /// </summary>
        public IntPtr hwndCaret;

        /// <summary>
        /// The caret's bounding rectangle, in client coordinates, relative to the window that displays the caret.
        /// </summary>
        public Rectangle rcCaret;
    }
}
