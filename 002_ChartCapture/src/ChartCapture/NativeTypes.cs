using System.Runtime.InteropServices;

namespace ChartCapture
{
    /// <summary>
    /// The Win32 RECT layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// The Win32 window handle type; only pointers to it are used.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct HWND__
    {
        public int unused;
    }
}
