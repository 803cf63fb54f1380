// Stand-in of the host (IDE core) type EmbeddedBrowser: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ELREVIA.WebBrowserIntegration;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// A browser of the stand-in host: it has no engine, so it fetches and shows no page (its
    /// control shows the address) and runs no script. It is initialized when its control gets a
    /// window handle; loading an address raises BeforeBrowse and the loading events and keeps the
    /// back/forward history.
    /// </summary>
    internal class EmbeddedBrowser : IWBIChromiumWebBrowser2, IWBIWebBrowser2, IWBIWebbrowserExtension
    {
        readonly Label _control = new Label();
        readonly List<string> _history = new List<string>();
        int _nCurrent = -1;
        bool _bInitialized;

        public EmbeddedBrowser(string url)
        {
            _control.Dock = DockStyle.Fill;
            _control.HandleCreated += OnHandleCreated;
            if (!string.IsNullOrEmpty(url))
                Load(url);
        }

        public Control Control
        {
            get { return _control; }
        }

        public string Address
        {
            get { return _nCurrent < 0 ? null : _history[_nCurrent]; }
        }

        public event EventHandler<WBIIsBrowserInitializedChangedEventArgs> WBIOnIsBrowserInitializedChanged;

        public event EventHandler<WBILoadingStateChangedEventArgs> LoadingStateChanged;

        public event EventHandler<WBIBeforeBrowseEventArgs> BeforeBrowse;

        public void Load(string url)
        {
            if (url == null)
                throw new ArgumentNullException("url");
            BeforeBrowse?.Invoke(this, new WBIBeforeBrowseEventArgs(url));
            _history.RemoveRange(_nCurrent + 1, _history.Count - _nCurrent - 1);
            _history.Add(url);
            GoTo(_history.Count - 1);
        }

        public void Back()
        {
            if (_nCurrent > 0)
                GoTo(_nCurrent - 1);
        }

        public void Forward()
        {
            if (_nCurrent < _history.Count - 1)
                GoTo(_nCurrent + 1);
        }

        /// <summary>The stand-in host has no script engine: every script fails.</summary>
        public WBIJavascriptResponse EvaluateScriptSync(string script, int nTimeoutMilliseconds)
        {
            return new WBIJavascriptResponse { Success = false, Message = "The stand-in host has no browser engine to run scripts." };
        }

        void GoTo(int nIndex)
        {
            LoadingStateChanged?.Invoke(this, new WBILoadingStateChangedEventArgs2(true, nIndex > 0, nIndex < _history.Count - 1));
            _nCurrent = nIndex;
            _control.Text = _history[nIndex];
            LoadingStateChanged?.Invoke(this, new WBILoadingStateChangedEventArgs2(false, nIndex > 0, nIndex < _history.Count - 1));
        }

        void OnHandleCreated(object sender, EventArgs e)
        {
            if (_bInitialized)
                return;
            _bInitialized = true;
            WBIOnIsBrowserInitializedChanged?.Invoke(this, new WBIIsBrowserInitializedChangedEventArgs(true));
        }
    }
}
