// Stand-in half of the host's visual editor plug-in (type IBrowserOnlineContextWebView2): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using Microsoft.Web.WebView2.WinForms;

namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    /// <summary>What the script bridge of the browser online mode reaches: the browser, the editor, the keyboard.</summary>
    internal interface IBrowserOnlineContextWebView2
    {
        WebView2 Browser { get; }

        CompoundVisualEditor HostEd { get; }

        Guid ApplicationGuid { get; }

        bool KeyboardUsageActive { get; set; }

        IKeyboardHandling KeyboardHandling { get; }

        /// <summary>Set when the editor closed the browser: replies still under way are dropped.</summary>
        bool Closed { get; set; }
    }
}
