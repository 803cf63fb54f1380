// Stand-in half of the host's visual editor plug-in (type IBrowserOnlineMode): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    /// <summary>The online mode of the visual editor that shows the running visualization in a browser.</summary>
    internal interface IBrowserOnlineMode : IDisposable
    {
        /// <summary>The browser control the editor shows.</summary>
        Control Control { get; }

        float ZoomFactor { get; set; }

        void OnVisibilityChanged(bool bVisible);

        bool IsBrowserControl(Control control);
    }
}
