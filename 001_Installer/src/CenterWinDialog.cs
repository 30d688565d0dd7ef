/*
 * Moves the first standard dialog window on the owner's thread to the centre of the owner form.
 * The constructor posts FindDialog to the owner's message queue, so the search runs only once a
 * message loop handles it, such as the loop a modal dialog runs. A search that finds no dialog
 * posts itself again. CenterIfDialog is the callback for each window, and Dispose ends any search
 * still queued.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Installer
{
    /// <summary>
    /// Centres the next dialog that the owner's thread shows (a message box or a file dialog) on
    /// the owner form. Made just before the dialog is shown, it looks for the dialog once the
    /// message loop runs, trying again up to ten times until the dialog is there.
    /// </summary>
    internal sealed class CenterWinDialog : IDisposable
    {
        private readonly Form owner;
        private int tries;

        public CenterWinDialog(Form owner)
        {
            this.owner = owner;
            owner.BeginInvoke(new MethodInvoker(this.FindDialog));
        }

        private void FindDialog()
        {
            // Dispose sets tries to -1, so a call that is still queued after disposal does
            // nothing.
            if (this.tries < 0)
            {
                return;
            }
            // EnumThreadWindows returns true when the callback let it run to the end, which means
            // no dialog was found. The counter then caps the searches at ten.
            if (EnumThreadWindows(GetCurrentThreadId(), this.CenterIfDialog, IntPtr.Zero) && ++this.tries < 10)
            {
                this.owner.BeginInvoke(new MethodInvoker(this.FindDialog));
            }
        }

        private bool CenterIfDialog(IntPtr hWnd, IntPtr lParam)
        {
            StringBuilder className = new StringBuilder(260);
            GetClassName(hWnd, className, className.Capacity);
            // #32770 is the Windows class of standard dialog boxes. Returning true for any other
            // window lets the enumeration go on.
            if (className.ToString() != "#32770")
            {
                return true;
            }
            Rectangle ownerRect = new Rectangle(this.owner.Location, this.owner.Size);
            RECT dialogRect;
            GetWindowRect(hWnd, out dialogRect);
            int width = dialogRect.Right - dialogRect.Left;
            int height = dialogRect.Bottom - dialogRect.Top;
            // Centres on the owner's outer bounds. For example, an owner at (100, 100) sized
            // 800x600 and a 400x200 dialog give x = 100 + 200 = 300 and y = 100 + 200 = 300.
            // Returning false stops both the enumeration and the retries.
            MoveWindow(hWnd, ownerRect.Left + (ownerRect.Width - width) / 2, ownerRect.Top + (ownerRect.Height - height) / 2, width, height, true);
            return false;
        }

        public void Dispose()
        {
            this.tries = -1;
        }

        private delegate bool EnumThreadWndProc(IntPtr hWnd, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(int threadId, EnumThreadWndProc callback, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);
    }
}
