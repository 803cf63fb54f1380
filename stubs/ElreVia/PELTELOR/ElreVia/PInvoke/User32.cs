// Stand-in of the host (IDE core) type User32: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Threading;

namespace PELTELOR.ElreVia.PInvoke
{
    /// <summary>Window calls of Windows' user32, as plain stand-ins that work on Mono.</summary>
    public static class User32
    {
        /// <summary>
        /// Waits for window messages. Mono's WinForms has no wait call, so this waits a short
        /// moment and returns; callers pump the messages with Application.DoEvents.
        /// </summary>
        public static bool WaitMessage()
        {
            Thread.Sleep(20);
            return true;
        }

        /// <summary>
        /// Frees an icon handle made by Bitmap.GetHicon. Mono's System.Drawing keeps such icons
        /// itself, so there is nothing to free; true as for a freed handle.
        /// </summary>
        public static bool DestroyIcon(IntPtr hIcon)
        {
            return hIcon != IntPtr.Zero;
        }
    }
}
