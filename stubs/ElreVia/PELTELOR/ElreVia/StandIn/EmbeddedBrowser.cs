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
    /// back/forward history. HTML text given to LoadHtml is kept as the page: its control shows that text (the source,
    /// there is no engine to render it); nothing can be selected, so Copy and SelectAll do nothing.
    /// </summary>
    internal class EmbeddedBrowser : IWBIChromiumWebBrowser2, IWBIWebBrowser2, IWBIWebbrowserExtension, IWBIBrowser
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

        /// <summary>The HTML text shown as the page (address "about:blank").</summary>
        public void LoadHtml(string html)
        {
            Load("about:blank");
            _control.Text = html ?? string.Empty;
        }

        /// <summary>Nothing of the page can be selected in the stand-in: nothing is copied.</summary>
        public void Copy()
        {
        }

        public void SelectAll()
        {
        }

        public IWBIContextMenuHandler MenuHandler { get; set; }

        public IWBIBrowser GetBrowser()
        {
            return this;
        }

        /// <summary>The stand-in's browser has nothing to close beyond its control (see Dispose).</summary>
        public void CloseBrowser(bool forceClose)
        {
        }

        public bool IsDisposed
        {
            get { return _control.IsDisposed; }
        }

        public void Dispose()
        {
            _control.Dispose();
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
