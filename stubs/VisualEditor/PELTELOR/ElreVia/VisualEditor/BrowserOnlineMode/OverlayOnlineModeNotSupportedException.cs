// Stand-in half of the host's visual editor plug-in (type OverlayOnlineModeNotSupportedException): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;

namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    /// <summary>The browser of the online mode can't be created here (the inner exception says why).</summary>
    internal class OverlayOnlineModeNotSupportedException : Exception
    {
        public OverlayOnlineModeNotSupportedException(Exception inner)
            : base("The browser online mode is not supported here: " + (inner == null ? "" : inner.Message), inner)
        {
        }
    }
}
