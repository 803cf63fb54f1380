// Stand-in half of the host's visual editor plug-in (type OnlineModeWebView2VersionNotSupportedException): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;

namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    /// <summary>The installed browser runtime is older than the online mode needs.</summary>
    internal class OnlineModeWebView2VersionNotSupportedException : Exception
    {
        public OnlineModeWebView2VersionNotSupportedException(string stMinimalVersion)
            : base(string.Format("The browser runtime is too old for the online mode: version {0} or newer is needed.", stMinimalVersion))
        {
            MinimalVersion = stMinimalVersion;
        }

        public string MinimalVersion { get; }
    }
}
