// Stand-in for the host's Win32 calls: the system double-click time and the cursor position.
using System.Runtime.InteropServices;

namespace Selnevel.VeinApp.Common.Win32
{
    /// <summary>
    /// Calls into user32.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// The longest time between the clicks of a double-click, in milliseconds.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint GetDoubleClickTime();

        /// <summary>
        /// The cursor position in screen pixels.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetCursorPos(out CursorPoint point);

        /// <summary>
        /// A point in screen pixels (POINT).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct CursorPoint
        {
            /// <summary>
            /// The coordinates.
            /// </summary>
            public int X, Y;
        }
    }
}
