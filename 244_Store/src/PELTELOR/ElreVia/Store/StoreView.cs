/*
 * Hosts an embedded Chromium browser that shows the regional online store and adds back, forward
 * and home buttons to it. The constructor launches the browser and subscribes to its events; once
 * the browser reports itself initialized, the home page and then the login page are loaded.
 * Page-load events start one-shot timers that fill the login form from saved options or, after a
 * completed order, read the license ticket table and open InstallAndLicenseDialog with the
 * products found. Store package downloads are taken away from the browser and queued for
 * DownloadManager, one at a time, on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.CommandLine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using TD.SandBar;
using System.Net;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Collections;
using System.Globalization;
using PELTELOR.ELREVIA.WebBrowserIntegration;

namespace PELTELOR.ElreVia.Store
{
    /// <summary>
    /// Main user interface for the ELREVIA Store
    /// </summary>
    [TypeGuid("{8E7E3879-694E-41B8-8B97-42A7FE87134B}")]
    [AssociatedOnlineHelpTopic("core_Store.chm::/_sto_f_store.htm")]
    public partial class StoreView : System.Windows.Forms.UserControl, IView, IStoreView, IWBIDownloadHandler
    {
        #region fields

        //URL
        private string _stNoConnectionHtm;
        /// <summary>
        /// Home pages per region; GetStoreHomeUrl picks one, and IsStoreUri uses the scheme and
        /// host of both to tell store pages from other sites.
        /// </summary>
        private const string STORE_HOME_URL = "https://shop.vendor.example/";
        private const string STORE_HOME_URL_US = "https://us.shop.vendor.example/";

        /// <summary>
        /// Regional login pages that DoTryLogin opens; the pair is chosen by the same StoreLocation
        /// option as the home pages.
        /// </summary>
        private const string STORE_LOGIN_URL = "https://shop.vendor.example//customer/account/login/referer/aHR0cHM6Ly9zdG9yZS5jb2Rlc3lzLmNvbS9kZS8%2C/";
        private const string STORE_LOGIN_URL_US = "https://us.shop.vendor.example//customer/account/login/referer/aHR0cHM6Ly91cy5zdG9yZS5jb2Rlc3lzLmNvbS9ldmVudHMuaHRtbA%2C%2C/";

        /// <summary>
        /// Downloads whose last path segment ends with this suffix are handled by the view's own
        /// download queue instead of the browser.
        /// </summary>
        public const string PACKAGE_EXTENSION = ".package";

        /// <summary>
        /// A finished page whose address ends with this path on a store host triggers the license
        /// ticket scan.
        /// </summary>
        public const string ORDER_SUCCESS_URL = "/checkout/onepage/success/";

        /// <summary>
        /// Section and key looked up in the OEM customization; when present, the key's value is
        /// appended to the version text handed to the browser.
        /// </summary>
        public const string OEM_STORE_SECTION = "StoreView";
        public const string OEM_STORE_ID = "OEMIdentifier";

        //Embedded Browser
        private IWBIChromiumWebBrowser2 _webBrowser = null;
        /// <summary>
        /// Same browser object seen through its second interface; it stays null when the browser
        /// does not implement it, and every user of it checks for that.
        /// </summary>
        private IWBIWebBrowser2 _iWBIWebBrowser2 = null;

        // we need a timer to scan ticket table after loading, this is the timer for an attempt
        private System.Timers.Timer _ticketReaderTimer = null;
        // timer to get email/pass fields
        private System.Timers.Timer _autoFillTimer = null;

        /// <summary>
        /// Store package URLs waiting for DownloadManager; it is only touched from code run on the
        /// UI thread.
        /// </summary>
        private Queue<Uri> _pendingDownloadUrls = new Queue<Uri>();

        /// <summary>
        /// Set by the browser's initialized event; WaitUntilBrowserIsInitialized polls it before
        /// any navigation.
        /// </summary>
        private bool _isInitialized = false;
        #endregion fields

        #region construction/destruction.
        /// <summary>
        /// Constructs the instance of the ELREVIA Store view
        /// </summary>
        public StoreView()
        {
            var isOEM = APEnvironment.Engine.OEMCustomization.HasValue(OEM_STORE_SECTION, OEM_STORE_ID);
            string customVersion = null;
            if (isOEM) customVersion = String.Format(" (ELREVIA V{0} OEM{1})", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version, APEnvironment.Engine.OEMCustomization.GetValue(OEM_STORE_SECTION, OEM_STORE_ID));
            else customVersion = String.Format(" (ELREVIA V{0})", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
            var browserSettings = new WBIBrowserSettings { Javascript = WBICefState.Enabled, Plugins = WBICefState.Enabled };
            WebProxy proxy = null;
            // A proxy is only built when a proxy URI is configured, using the user name and
            // password from the options.
            if (!string.IsNullOrEmpty(OptionsHelper.ProxyUri))
            {
                proxy = new WebProxy(OptionsHelper.ProxyUri,true, new string[] { ""}, new NetworkCredential(OptionsHelper.ProxyUsername, OptionsHelper.ProxyPassword));
            }

            // The browser must exist before InitializeComponent, which adds its control to the
            // panel only when it is not null.
            _webBrowser = APEnvironment.WebBrowserIntegration.LaunchBrowserForWindowsForms(String.Empty, this, true, true, customVersion, browserSettings, proxy) as IWBIChromiumWebBrowser2;

            InitializeComponent();

            _iWBIWebBrowser2 = _webBrowser as IWBIWebBrowser2;

            // Navigation buttons start disabled and are later driven by the browser's CanGoBack
            // and CanGoForward.
            _backButton.Enabled = false;
            _forwardButton.Enabled = false;

            InitializeBrowserEvents();
        }
        #endregion construction/destruction.

        #region IView Members
        /// <summary>
        /// Gets the control of this view.
        /// </summary>
        /// <value>this control</value>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the panes
        /// </summary>
        /// <value>Null</value>
        public Control[] Panes { get { return null; } }

        /// <summary>
        /// Gets the caption of this view.
        /// </summary>
        /// <value>I18N Store</value>>
        public string Caption
        {
            get
            {
                return Strings.Store;
            }
        }

        /// <summary>
        /// Gets the description of this view.
        /// </summary>
        /// <value>I18N  Store ELREVIA Store</value>
        public string Description
        {
            get
            {
                return Strings.ElreViaOnlineStore;
            }
        }

        /// <summary>
        /// Gets the small icon for this view.
        /// </summary>
        /// <value>Store-Small.ico in resources of the assembly.</value>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Store.Resources.StoreSmall.ico");
            }
        }

        /// <summary>
        /// Gets the large icon for this view.
        /// </summary>
        /// <value>Store-large.ico in resources of the current assembly.</value>>
        public Icon LargeIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Store.Resources.StoreLarge.ico");
            }
        }

        /// <summary>
        /// Determine whether the view supports the standard command or not.
        /// </summary>
        /// <param name="commandGuid">Guid of standard command</param>
        /// <returns>False</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // The view accepts no standard command, so ExecuteStandardCommand below is never meant
            // to do work.
            return false;
        }

        /// <summary>
        /// Performs the given standard command
        /// </summary>
        /// <param name="commandGuid">The standard command to execute.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {

        }

        /// <summary>
        /// Gets the default docking position
        /// </summary>
        /// <value>DockingPosition.Top</value> 
        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.Top;
            }
        }

        /// <summary>
        /// Gets the possible docking position(s).
        /// </summary>
        /// <value>DockingPosition.AnySide (any)</value> 
        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.AnySide;
            }
        }
        #endregion IView Members

        #region IWBDownloadHandler Members

        /// <summary>
        /// Store packages are routed into the view's own queue and the method answers false; every
        /// other download answers true.
        /// </summary>
        public bool OnBeforeDownload(IWBIWebBrowser chromiumWebBrowserWrapper, IWBIDownloadItem downloadItem)
        {
            var uri = new Uri(downloadItem.Url);

            // A package qualifies if either its own host or the page currently shown belongs to
            // the store, e.g. a link on the store page that points elsewhere.
            if (uri.Segments.Length > 0 && uri.Segments[uri.Segments.Length - 1].EndsWith(PACKAGE_EXTENSION) && IsStoreDownload(uri))
            {
                // This event can arrive off the UI thread, and the queue and the download loop
                // belong to the UI thread.
                APEnvironment.WebBrowserIntegration.InvokeOnUiThreadIfRequired(this, () => { EnqueueDownload(uri); });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the download URI first, then falls back to the current page address; an empty or
        /// non-absolute address counts as not a store page.
        /// </summary>
        private bool IsStoreDownload(Uri uri)
        {
            if (IsStoreUri(uri))
                return true;
            var address = _iWBIWebBrowser2 != null ? _iWBIWebBrowser2.Address : null;
            Uri pageUri;
            return !string.IsNullOrEmpty(address) && Uri.TryCreate(address, UriKind.Absolute, out pageUri) && IsStoreUri(pageUri);
        }

        /// <summary>
        /// Only scheme and host are compared, case-insensitively, so any path on either regional
        /// host matches, while http or another subdomain does not.
        /// </summary>
        private static bool IsStoreUri(Uri uri)
        {
            foreach (var storeUrl in new[] { STORE_HOME_URL, STORE_HOME_URL_US })
            {
                var storeUri = new Uri(storeUrl);
                if (string.Equals(uri.Scheme, storeUri.Scheme, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(uri.Host, storeUri.Host, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
        #endregion IWBDownloadHandler Members



        #region Form helper methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
        
        /// <summary>
        /// Browser events are unhooked before the temporary page file is deleted; any error in the
        /// deletion is swallowed so teardown completes.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            RemoveBrowserEvents();
            try
            {
                if (_stNoConnectionHtm != null)
                    AuthFile.Delete(_stNoConnectionHtm);
                _stNoConnectionHtm = null;
            }
            catch
            {
            }
        }

        #region webbrowser helper methods

        /// <summary>
        /// The home page is loaded first and TryLogin then immediately navigates to the login page
        /// when account options are present.
        /// </summary>
        private void OnIsBrowserInitializedChanged(object sender, WBIIsBrowserInitializedChangedEventArgs e)
        {
            if (e.IsBrowserInitialized)
            { 
                //Force the store home page if the webbrowser is full intialized
                _isInitialized = true;
                if (_webBrowser != null)
                {
                    _webBrowser.Load(GetStoreHomeUrl());
                        TryLogin();
                   
                }
            }
        }

        /// <summary>
        /// Runs on every change of loading state but acts only once a page has finished loading; it
        /// throws if the browser sends the plain event arguments.
        /// </summary>
        private void LoadingStateChanged(object sender, WBILoadingStateChangedEventArgs e)
        {
            var args = e as WBILoadingStateChangedEventArgs2;
            if (args == null)
                throw new Exception("Can not cast WBILoadingStateChangedEventArgs to WBILoadingStateChangedEventArgs2");


            // we want to do sth when browser is ready, for starters
            if (!args.IsLoading)
            {
                if (!string.IsNullOrEmpty(_iWBIWebBrowser2.Address))
                {
                    // The address of the page just finished, not the event sender, decides which
                    // follow-up is started.
                    var uri = new Uri(_iWBIWebBrowser2.Address);

                    // after an order succeded, we need to scan ticket table to install licenses
                    if (uri.AbsoluteUri.EndsWith(ORDER_SUCCESS_URL) && IsStoreUri(uri))
                    {
                        // start again if we need to try another time
                        _ticketReaderTimer = new System.Timers.Timer(500);
                        _ticketReaderTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnReadTickets);
                        _ticketReaderTimer.AutoReset = false;
                        _ticketReaderTimer.Enabled = true;
                        _ticketReaderTimer.Start();
                    }

                    // The null check keeps a second fill timer from starting while one is pending;
                    // OnFillStoreLoginForm clears the field again afterwards.
                    if (uri.AbsoluteUri.Contains("customer/account/login/referer") && IsStoreUri(uri) && _autoFillTimer == null)
                    {
                        _autoFillTimer = new System.Timers.Timer(1000);
                        _autoFillTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnFillStoreLoginForm);
                        _autoFillTimer.AutoReset = false;
                        _autoFillTimer.Enabled = true;
                        _autoFillTimer.Start();
                    }
                }

                // Button states are set on the UI thread because this event may be raised on a
                // browser thread.
                APEnvironment.WebBrowserIntegration.InvokeOnUiThreadIfRequired(this, () =>
                    {
                        _forwardButton.Enabled = args.CanGoForward;
                        _backButton.Enabled = args.CanGoBack;
                    });
            }
        }

        /// <summary>
        /// When the login form is posted, the email and password fields are read from the page
        /// before it leaves, and offered for saving.
        /// </summary>
        private void BeforeBrowse(object sender, WBIBeforeBrowseEventArgs e)
        {
            if (e.Url.Contains("/customer/account/loginPost/"))
            {
                APEnvironment.WebBrowserIntegration.InvokeOnUiThreadIfRequired(this, () =>
                    {
                        const string jsCode = "(function() { var result = document.getElementById(\"email\").value + \" \" + document.getElementById(\"pass\").value;  return result.toString();  })()";
                        var ext = _iWBIWebBrowser2 as IWBIWebbrowserExtension;
                        if (ext != null)
                        {
                            var response = ext.EvaluateScriptSync(jsCode, 10000);
                            if (!response.Success || response.Result == null)
                                return;

                            // The two values are joined with a single space, so an email or
                            // password containing a space gives more than two parts and nothing is
                            // saved.
                            var results = ((string)response.Result).Split(' ');
                            if (results.Length != 2)
                                return;
                            var email = results[0];
                            var password = results[1];
                            SaveCredentials(email, password);
                        }
                    });
            }
        }

        /// <summary>
        /// Empty values are ignored; the user is asked only when the values differ from the stored
        /// ones, and they are written only on OK.
        /// </summary>
        private void SaveCredentials(string email, string password)
        {
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
                return;

            if (OptionsHelper.StoreLoginname != email || OptionsHelper.StorePassword != password)
            {
                var res = APEnvironment.Engine.MessageService.Prompt(Strings.SaveLoginQuestion, PromptChoice.OKCancel, PromptResult.OK);
                if (res == PromptResult.OK)
                {
                    OptionsHelper.StoreLoginname = email;
                    OptionsHelper.StorePassword = password;
                }
            }
        }

        #endregion //webbrowser helper methods

        #region button methods

        private void BackButtonClicked(object sender, EventArgs e)
        {
            if (_iWBIWebBrowser2 != null)
                _iWBIWebBrowser2.Back();
        }

        private void HomeButtonClicked(object sender, EventArgs e)
        {
            if (_iWBIWebBrowser2 != null)
                Navigate(GetStoreHomeUrl());
        }

        /// <summary>
        /// Any location other than NorthAmerica falls back to the default store.
        /// </summary>
        private string GetStoreHomeUrl()
        {
            if (OptionsHelper.StoreLocation == StoreLocation.NorthAmerica)
                return STORE_HOME_URL_US;
            return STORE_HOME_URL;
        }

        private string GetStoreLoginUrl()
        {
            if (OptionsHelper.StoreLocation == StoreLocation.NorthAmerica)
                return STORE_LOGIN_URL_US;
            return STORE_LOGIN_URL;
        }

      

        private void ForwardButtonClicked(object sender, EventArgs e)
        {
            if (_iWBIWebBrowser2 != null)
                _iWBIWebBrowser2.Forward();
        }

        #endregion button methods

        #region public methods
        /// <summary>
        /// Login is only attempted when the options hold account data; otherwise the browser stays
        /// on the home page.
        /// </summary>
        private void TryLogin()
        {
            // if we don't have a login name or password, we can't try anything
            if (OptionsHelper.HasAccountOptions())
            {
                DoTryLogin();
            }
            
        }

        /// <summary>
        /// opens url in browser
        /// </summary>
        /// <param name="url"></param>
        public void Navigate(string url)
        {
            // Waiting can throw after about ten seconds; that exception is outside the try, while
            // load errors are swallowed.
            WaitUntilBrowserIsInitialized();
            try
            {
                if (_webBrowser != null)
                    _webBrowser.Load(url);
            }
            catch { }
        }

        internal void DoTryLogin()
        {
            WaitUntilBrowserIsInitialized();
            Navigate(GetStoreLoginUrl());
        }

        /// <summary>
        /// Sleeps in 100 ms steps while pumping messages so the initialized event can be handled on
        /// this same thread; it throws once ctr exceeds 100, about 10.1 seconds.
        /// </summary>
        private void WaitUntilBrowserIsInitialized()
        {
            // only open store home page if browser is really initialized
            int ctr = 0;
            while (!_isInitialized)
            {
                if (ctr > 100)
                {
                    throw new Exception("Browser was not initialized during 10s.");
                }
                Thread.Sleep(100);
                Application.DoEvents();
                ctr++;
            }
        }
        #endregion public methods

        #region private helpers
        /// <summary>
        /// Handlers are attached to whichever of the two interfaces is available;
        /// RemoveBrowserEvents detaches exactly the same set.
        /// </summary>
        private void InitializeBrowserEvents()
        {
            if (_webBrowser != null)
            {
                _webBrowser.WBIOnIsBrowserInitializedChanged += OnIsBrowserInitializedChanged;
            }
            if (_iWBIWebBrowser2 != null)
            {
                _iWBIWebBrowser2.LoadingStateChanged += LoadingStateChanged;
                _iWBIWebBrowser2.BeforeBrowse += BeforeBrowse;
            }
        }

        private void RemoveBrowserEvents()
        {
            if (_webBrowser != null)
            {
                _webBrowser.WBIOnIsBrowserInitializedChanged -= OnIsBrowserInitializedChanged;
            }
            if (_iWBIWebBrowser2 != null)
            {
                _iWBIWebBrowser2.LoadingStateChanged -= LoadingStateChanged;
                _iWBIWebBrowser2.BeforeBrowse -= BeforeBrowse;
            }
        }

        /// <summary>
        /// Only the call that finds the queue empty starts ExecuteDownload; because that loop pumps
        /// messages, later calls arriving during it just enqueue and are picked up by the running
        /// loop.
        /// </summary>
        private void EnqueueDownload(Uri uri)
        {
            var workToDo = _pendingDownloadUrls.Count == 0;
            _pendingDownloadUrls.Enqueue(uri);
            // if there was no work and we enqueued exactly one item, kick it off
            if (workToDo)
            {
                ExecuteDownload();
            }
        }

        /// <summary>
        /// invoked by ticker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnReadTickets(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a timer thread, so the dialog below is shown through the UI-thread invoke.
            if (_iWBIWebBrowser2 == null)
                return;

            // The script prefixes every cell of every row with ';', so the result begins with an
            // empty entry before the first cell.
            const string jsCode = "(function() { " +
                                     "var result = \"\";" +
                                     "var table = document.getElementById(\"license-ticket-table\");" +
                                     "var rows = table.rows;" +
                                     "for(var i = 0; i < rows.length; i++) {" +
                                     "    for (var j = 0; j < rows[i].cells.length; j++) { " +
                                     "            result = result + \";\" + rows[i].cells[j].innerHTML;" +
                                     "    } " +
                                     "}" +
                                     " return result.toString(); " +
                                     " })()";
            var ext = _iWBIWebBrowser2 as IWBIWebbrowserExtension;
            if (ext != null)
            {
                var response = ext.EvaluateScriptSync(jsCode, 10000);
                // The timer is one-shot and is stopped and disposed once the script has run,
                // whatever its result.
                _ticketReaderTimer.Stop();
                _ticketReaderTimer.Dispose();
                if (!response.Success || response.Result == null)
                    return;
                try
                {
                    var products = GetProducts((string) response.Result);
                    if (products.Count > 0)
                    {
                        APEnvironment.WebBrowserIntegration.InvokeOnUiThreadIfRequired(this, () =>
                            {
                                var dialog = new InstallAndLicenseDialog(products);
                                dialog.ShowDialog(Control);
                            });
                    }
                }
                catch (Exception exception)
                {
                    APEnvironment.Engine.MessageService.Error(exception.Message);
                }
            }
        }

        /// <summary>
        /// invoked by ticker
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFillStoreLoginForm(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a timer thread a second after a login page finished loading.
            if (_iWBIWebBrowser2 == null)
                return;

            var jsCode = "(function(){";
            // The password is only filled when a login name is present; the script returns -1 if a
            // field is missing and 0 otherwise, and that value is not used.
            if (!string.IsNullOrWhiteSpace(OptionsHelper.StoreLoginname))
            {
                jsCode += string.Format("var mailField = document.getElementById(\"email\"); if(mailField == null){{return -1;}} mailField.value = \"{0}\";", EscapeForJavaScript(OptionsHelper.StoreLoginname));
                if (!string.IsNullOrWhiteSpace(OptionsHelper.StorePassword))
                {
                    jsCode += string.Format("var passField = document.getElementById(\"pass\"); if(passField == null){{return -1;}} passField.value = \"{0}\";", EscapeForJavaScript(OptionsHelper.StorePassword));
                }
            }
            jsCode += "return 0;})()";

            var ext = _iWBIWebBrowser2 as IWBIWebbrowserExtension;
                        if (ext != null)
                {
                ext.EvaluateScriptSync(jsCode, 10000);
                // The timer is cleared so a later visit to a login page can start a new one.
                _autoFillTimer.Stop();
                _autoFillTimer.Close();
                _autoFillTimer.Dispose();
                _autoFillTimer = null;
            }
                        }

        /// <summary>
        /// escapes a value for use inside a double quoted script string literal
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeForJavaScript(string value)
        {
            var builder = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                if (c == '\\' || c == '"' || c == '\'')
                    builder.Append('\\').Append(c);
                else if (c < ' ' || c == '\u2028' || c == '\u2029' || c == '<' || c == '>')
                    builder.AppendFormat(CultureInfo.InvariantCulture, "\\u{0:x4}", (int)c);
                else
                    builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// deserializes html table that we have got after order success
        /// </summary>
        /// <param name="tableContent"></param>
        /// <returns></returns>
        private IList<Product> GetProducts(string tableContent)
        {
            // The leading ';' makes data[0] empty; with field starting at -1, that entry only
            // moves field to 0 so data[1] is the first cell.
            var data = tableContent.Split(';');

            string productId = "";
            string productName = "";
            string downloadLinkPath = "";

            int field = -1;
            // Starts true so the first row's three cells are passed over; field 2 of that row then
            // flips it to false.
            bool firstRowSkipped = true;

            IList<Product> list = new List<Product>();

            foreach (var item in data)
            {
                // field meanings
                // 0 name
                // 1 id
                // 2 download link and license
                if (field == 0)
                {
                    if (!firstRowSkipped)
                        productName = item;
                }
                else if (field == 1)
                {
                    if (!firstRowSkipped)
                        productId = item;
                }
                else if (field == 2)
                {
                    if (!firstRowSkipped)
                    {
                        // Takes the text between the first pair of double quotes in the cell's
                        // HTML, e.g. href="x" gives x.
                        downloadLinkPath = item.Split('"')[1];
                        list.Add(new Product(productId, productName, downloadLinkPath));
                    }
                    
                    // Each row is expected to have exactly three cells; after the third, field
                    // restarts at 0 for the next row's name.
                    field = 0;
                    firstRowSkipped = false;
                    continue;
                }
                field++;
            }
            return list;
        }

        /// <summary>
        /// Blocks on the UI thread while pumping messages, handing a URL to DownloadManager only
        /// when its state is Initialized and otherwise polling every 100 ms.
        /// </summary>
        private void ExecuteDownload()
        {
            // if where was no work to do so far, start it right away
            while (_pendingDownloadUrls.Count > 0)
            {
                if (DownloadManager.Instance().Downloadstate == DownloadState.Initialized)
                {
                    DownloadManager.Instance().Download(_pendingDownloadUrls.Dequeue(), Control, false);
                }
                Thread.Sleep(100);
                Application.DoEvents();
            }
        }

        #endregion private helpers
        #endregion Form helper methods
    }
}
