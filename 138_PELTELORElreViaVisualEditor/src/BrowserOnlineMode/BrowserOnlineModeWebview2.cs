/*
 * Hosts a WebView2 browser that runs a web visualization page inside the editor while online, and
 * serves all of that page's traffic from inside the process. The constructor builds the browser,
 * exposes a host object to script, sends every resource request to ResourceHandler and navigates
 * to a localhost URL. GET requests return the generated main HTML, a JSON config or files from the
 * file provider. POST requests to the binary endpoint are decoded by their first byte and either
 * answered locally or forwarded as services to the online device. BrowserOnlineContext holds the
 * state all handlers share, while LogHandler turns page console output into editor messages and
 * KeyboardHandling reposts keys to the editor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    /// <summary>
    /// class which encapsulates access to the EmbeddedBrowser Control
    /// and its requests
    /// </summary>
    internal class BrowserOnlineModeWebview2 : IBrowserOnlineMode, IDisposable
    {
        /// <summary>
        /// Comes from BrowserFactory with CoreWebView2 already initialized, so the constructor and
        /// LogHandler can use CoreWebView2 at once; it is also shared with the context, which
        /// builds responses from it.
        /// </summary>
        private readonly WebView2 _browser;
        private readonly BrowserOnlineContext _context;
        /// <summary>
        /// Script reaches this object as window.ProgrammingSystemAccess; at dispose, its ExternId
        /// decides whether a client registration is removed from the device.
        /// </summary>
        private readonly BoundObjectProgrammingSystemAccessWebView2 _accessFromJS;
        [SuppressMessage("Critical Code Smell", "S4487:Unread \"private\" fields should be removed", Justification = "Object becomes active by assigning itself to callbacks. Therefore no further read access necessary")]
        private readonly LogHandler _logHandler;

        /// <summary>
        /// Name used both to register the host object and to copy its sync proxy onto window after
        /// each navigation.
        /// </summary>
        private const string JSInterobAccessObjectName = "ProgrammingSystemAccess";
        /// <summary>
        /// Global script variable that receives the zoom factor, so page code can read it.
        /// </summary>
        private const string JSInteropZoomFactor = "WindowZoomFactor";

        private bool disposedValue;
        /// <summary>
        /// Factor applied to the page body; 1 leaves the page unscaled.
        /// </summary>
        private float _zoomFactor = 1f;

        /// <summary>
        /// Lazy, static and shared by all instances: the command-line switch is checked once per
        /// process, and while it is present every new browser opens a DevTools window.
        /// </summary>
        private static Lazy<bool> s_showDevTools = new Lazy<bool>(() => APEnvironment.Engine.CommandLineManager.HasSwitch("visuonlinemodeopendevtools"));

        internal BrowserOnlineModeWebview2(CompoundVisualEditor host, Guid onlineApplicationGuid)
        {
            Debug.Assert(host != null, "host != null");

            // Must run before the context is created, because the context constructor calls
            // GetInformation for the same application.
            APEnvironment.WebvisuFileProvider.AssureInformationAvailable(onlineApplicationGuid);

            // The factory blocks until CoreWebView2 exists, so the following calls on CoreWebView2
            // do not meet a null.
            _browser = BrowserFactory.CreateAndCheckBrowser();
            if (s_showDevTools.Value)
            {
                _browser.CoreWebView2.OpenDevToolsWindow();
            }

            // The context takes the browser because response objects are created through its
            // CoreWebView2 environment.
            _context = new BrowserOnlineContext(host, onlineApplicationGuid, _browser);
            _accessFromJS = new BoundObjectProgrammingSystemAccessWebView2(_context);
            // Registered before Source is set below, so the first navigation can already reach the
            // object.
            _browser.CoreWebView2.AddHostObjectToScript(JSInterobAccessObjectName, _accessFromJS);

            // The "*" filter with context All sends every request of every kind (document, script,
            // image, XHR) to the handler, so the localhost URL needs no real server.
            _browser.CoreWebView2.AddWebResourceRequestedFilter("*", CoreWebView2WebResourceContext.All);
            ResourceHandler resourceHandler = new ResourceHandler(_context);
            // Nothing else holds the ResourceHandler; the event subscription keeps it alive as
            // long as the browser.
            _browser.CoreWebView2.WebResourceRequested += resourceHandler.OnWebResourceRequested;
            // After each navigation the script alias and the zoom are applied again to the new
            // document.
            _browser.NavigationCompleted += OnNavigationCompleted;

            // LogHandler subscribes to SourceChanged in its constructor; created before Source is
            // set, so it sees the first navigation.
            _logHandler = new LogHandler(_browser, _context);

            _browser.Source = new Uri(_context.WebvisuUrl);

            // All three option events go to one handler, which only reacts to a single option key.
            APEnvironment.OptionStorage.OptionCreated += OptionsRefresh;
            APEnvironment.OptionStorage.OptionDeleted += OptionsRefresh;
            APEnvironment.OptionStorage.OptionChanged += OptionsRefresh;
        }

        /// <summary>
        /// Runs after each navigation: copies the synchronous host-object proxy onto window so page
        /// code can call it as window.ProgrammingSystemAccess, then reapplies the zoom because a
        /// freshly loaded body carries none.
        /// </summary>
        private async void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Builds "window.ProgrammingSystemAccess =
            // window.chrome.webview.hostObjects.sync.ProgrammingSystemAccess;".
            string script = "window." + JSInterobAccessObjectName + " = window.chrome.webview.hostObjects.sync." + JSInterobAccessObjectName + ";";
            await _browser.CoreWebView2.ExecuteScriptAsync(script);
            UpdateZoomForBrowser();
        }

        /// <summary>
        /// The factory sets Dock to Fill, so the host only needs to add this control to a
        /// container.
        /// </summary>
        public Control Control { get => _browser; }

        public float ZoomFactor
        {
            get => _zoomFactor;
            // Each assignment is pushed to the page at once, through the deferred script path.
            set
            {
                _zoomFactor = value;
                UpdateZoomForBrowser();
            }
        }

        private void UpdateZoomForBrowser()
        {
            // en-US formatting keeps a decimal point: 1.25 becomes "1.25", not "1,25" as some
            // cultures would write it, which would not parse as one JavaScript number.
            string zoom = _zoomFactor.ToString(new CultureInfo("en-US"));
            // Guarded because the script may run before a document or body exists; with zoom 1.5
            // this sets document.body.style.zoom = 1.5.
            TriggerExecuteScriptAndSwallowResult("if (document && document.body) document.body.style.zoom = " + zoom);
            TriggerExecuteScriptAndSwallowResult("window." + JSInteropZoomFactor + " = " + zoom + ";");
        }

        /// <summary>
        /// Runs a script on a later WinForms timer tick on the UI thread instead of inline; each
        /// call gets its own one-shot timer, the result is discarded and failures are only traced.
        /// </summary>
        private void TriggerExecuteScriptAndSwallowResult(string script)
        {
            Guard.NotNull(script, "script");

            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Tick += async (s, e) =>
            {
                try
                {
                    // Stopped first so the script runs once even if the await yields and the timer
                    // could tick again.
                    timer.Stop();
                    // The browser may have been disposed between scheduling and the tick; the
                    // script is then skipped without error.
                    if (_browser?.CoreWebView2 != null)
                    {
                        await _browser.ExecuteScriptAsync(script);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("Unexpected Exception during TriggerExecuteScriptAndSwallowResult ({0}): {1}", script, ex));
                }
            };
            // A 1 ms interval makes the script run as soon as the message loop processes the next
            // timer message, after the current message has been handled.
            timer.Interval = 1;
            timer.Start();
        }

        /// <summary>
        /// Visible uses the editor-derived rate and hidden uses 10000 ms to slow page polling; with
        /// a rate of 200 the script calls changeUpdateRate(200), and the call is skipped if
        /// WebvisuInst does not exist yet.
        /// </summary>
        public void OnVisibilityChanged(bool bVisible)
        {
            int updateRate = bVisible ? _context.UpdateRateMs : 10000;
            TriggerExecuteScriptAndSwallowResult(string.Format("if (window && window.WebvisuInst) window.WebvisuInst.changeUpdateRate({0});", updateRate));
        }

        public bool IsBrowserControl(Control control)
        {
            Guard.NotNull(control, "control");
            // A pure type test: any WebView2 counts, not only this instance's browser.
            return control is WebView2;
        }

        /// <summary>
        /// Only the one option key is acted on; the new KeyboardUsageActive value lands in the
        /// context, where KeyboardHandling reads it on every key.
        /// </summary>
        private void OptionsRefresh(object sender, OptionEventArgs e)
        {
            if (e.OptionKey.Name == "{246001F4-279D-43AC-B241-948EB31120E1}")
            {
                _context.KeyboardUsageActive = OptionHelper.KeyboardUsageActive;
            }
        }

        /// <summary>
        /// disposedValue makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    APEnvironment.OptionStorage.OptionCreated -= OptionsRefresh;
                    APEnvironment.OptionStorage.OptionDeleted -= OptionsRefresh;
                    APEnvironment.OptionStorage.OptionChanged -= OptionsRefresh;

                    // Closed is set before the browser goes away, so service responses still in
                    // flight skip writing into a disposed browser.
                    _context.Closed = true;
                    _browser.Dispose();

                    // The client is removed only while the device is still connected and an
                    // ExternId other than uint.MaxValue was assigned.
                    if (_context.OnlineDevice.IsConnected && _accessFromJS != null && _accessFromJS.ExternId != uint.MaxValue)
                    {
                        VisuServiceHandler serviceHandler = new VisuServiceHandler(_context.OnlineDevice);
                        serviceHandler.RemoveClient(_accessFromJS.ExternId);
                    }
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Per-instance state computed once in the constructor and read by all handlers;
        /// construction throws OnlineConnectionException when the application or its device cannot
        /// be found.
        /// </summary>
        private class BrowserOnlineContext : IBrowserOnlineContextWebView2
        {
            private readonly CompoundVisualEditor _hostEd;
            private readonly IOnlineDevice9 _onlineDev;
            private readonly WebView2 _browser;
            private readonly int _commBufferSize;
            private readonly bool _motorolaByteOrder;
            private readonly int _sessionId;
            private readonly ConfigFileHelper _config;
            private readonly Guid _appGuid;
            private readonly IWebvisuFileApplicationInformation _fileAppInfo;
            private readonly int _updateRateMs;
            private readonly bool _logBelowWarning;
            private readonly IKeyboardHandling _keyboardHandling;

            /// <summary>
            /// Requests under this prefix are answered by ResourceHandler; RelativeURL recognizes
            /// them by this prefix.
            /// </summary>
            private const string BaseUrl = "http://localhost/";
            /// <summary>
            /// These names are the relative URLs that PerformGetRequest matches exactly.
            /// </summary>
            internal const string WebvisuHtm = "fakewebvisu.htm";
            internal const string WebvisuCfg = "fakewebvisu.cfg.json";
            internal const string ContentType = "Content-Type";

            /// <summary>
            /// The order of steps matters: the device is resolved first because buffer size and
            /// session id come from it, and ConfigFileHelper is built only after the fields it
            /// reads are set.
            /// </summary>
            internal BrowserOnlineContext(CompoundVisualEditor hostEd, Guid onlineApp, WebView2 browser)
            {
                Debug.Assert(hostEd != null, "hostEd != null");
                Debug.Assert(browser != null, "browser != null");

                _hostEd = hostEd;
                _appGuid = onlineApp;
                _browser = browser;

                IOnlineDevice dev = GetOnlineDevice(onlineApp);
                Debug.Assert(dev.IsConnected, "dev.IsConnected");
                Debug.Assert(dev is IOnlineDevice9, "dev is IOnlineDevice9");
                _onlineDev = (IOnlineDevice9)dev;

                _commBufferSize = _onlineDev.CommunicationBufferSize;
                // unchecked keeps the bit pattern: if the id does not fit an int, the cast wraps
                // instead of throwing in a checked build.
                _sessionId = unchecked((int)dev.SessionId);
                // The byte order comes from the target settings of the application's parent
                // device; it decides how session ids and service headers are swapped.
                _motorolaByteOrder = IsMotorolaByteorder(APEnvironment.Engine.Projects.PrimaryProject.Handle, onlineApp);

                var ed = hostEd.VisualEditor as VisualEditor;
                Debug.Assert(ed != null, "ed != null");
                // The editor derives the rate; it feeds the config's UpdateRate and the
                // visible-case rate in OnVisibilityChanged.
                _updateRateMs = ed.DeriveUpdateRate(_appGuid);
                // When this compiler define is set, the page URL asks for trace logging and
                // LogHandler forwards messages below warning.
                _logBelowWarning = Utilities.IsCompilerDefineSet("VISU_OVERLAY_EDITOR_LOGALLCATEGORIES", APEnvironment.Engine.Projects.PrimaryProject.Handle, _appGuid);

                // Receives this before construction ends; it reads HostEd, ApplicationGuid and
                // UpdateRateMs, all assigned above, so moving this line earlier would feed it
                // default values.
                _config = new ConfigFileHelper(this);
                _fileAppInfo = APEnvironment.WebvisuFileProvider.GetInformation(onlineApp);

                // Initial snapshot only; OptionsRefresh keeps it current afterwards.
                KeyboardUsageActive = OptionHelper.KeyboardUsageActive;
                _keyboardHandling = new KeyboardHandling(this);

                Closed = false;
            }

            internal string WebvisuUrl { get => (BaseUrl + WebvisuHtm + "?ProgrammingSystemMode=true" + (_logBelowWarning ? "&CFG_LogLevel=TRACE" : "")); }
            internal int CommBufferSize { get => _commBufferSize; }
            internal int SessionId { get => _sessionId; }
            internal bool MotorolaByteOrder { get => _motorolaByteOrder; }
            internal ConfigFileHelper ConfigFile { get => _config; }
            internal int UpdateRateMs { get => _updateRateMs; }
            internal bool LogBelowWarning { get => _logBelowWarning; }

            public WebView2 Browser { get => _browser; }
            public CompoundVisualEditor HostEd { get => _hostEd; }
            internal IOnlineDevice9 OnlineDevice { get => _onlineDev; }
            public Guid ApplicationGuid { get => _appGuid; }
            internal IWebvisuFileApplicationInformation FileInformation { get => _fileAppInfo; }

            public bool KeyboardUsageActive { get; set; }
            public IKeyboardHandling KeyboardHandling { get => _keyboardHandling; }
            /// <summary>
            /// Set by Dispose and checked before a service response is written.
            /// </summary>
            public bool Closed { get; set; }

            /// <summary>
            /// Walks from the application object to its parent device and reads the byte-order flag
            /// from that device's target settings.
            /// </summary>
            private static bool IsMotorolaByteorder(int projectHandle, Guid objectGuid)
            {
                var dev = Utilities.GetParentDevice(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid));
                ITargetSettings target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
                return LocalTargetSettings.MotorolaByteOrder.GetBoolValue(target);
            }

            /// <summary>
            /// Throws instead of returning null, so the constructor never continues without a
            /// device.
            /// </summary>
            private static IOnlineDevice GetOnlineDevice(Guid onlineApp)
            {
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(onlineApp);
                if (app == null)
                {
                    throw new OnlineConnectionException();
                }
                IOnlineDevice dev = app.OnlineDevice;
                if (dev == null)
                {
                    throw new OnlineConnectionException("Could not obtain OnlineDevice");
                }
                return dev;
            }

            internal string RelativeURL(string url)
            {
                Debug.Assert(url != null, "url != null");
                if (url.StartsWith(BaseUrl))
                {
                    Uri relativePath = new Uri(url);
                    return relativePath.LocalPath.Substring(1);
                }
                return null;
            }
        }

        /// <summary>
        /// Builds a WebView2 control whose CoreWebView2 is initialized before it is returned, and
        /// turns setup failures into the exception types the editor expects.
        /// </summary>
        private static class BrowserFactory
        {
            // 2022-02-05 : 95.0.1020.44
            //  Microsoft Edge WebView2 SDK version 0.9.1025.30
            //  https://docs.microsoft.com/en-us/microsoft-edge/webview2/release-notes/archive
            private const string MINIMAL_WEBVIEW_VERSION = "95";

            /// <summary>
            /// Scripting stays on because the page is JavaScript, while the default browser UI
            /// (context menus, status bar, zoom control, accelerator keys) is switched off.
            /// </summary>
            private static void AssignBrowserSettings(CoreWebView2Settings settings)
            {
                Guard.NotNull(settings, nameof(settings));

                settings.IsScriptEnabled = true;
                settings.AreDefaultContextMenusEnabled = false;
                settings.AreDevToolsEnabled = false;
                settings.IsStatusBarEnabled = false;
                settings.IsZoomControlEnabled = false;
                settings.AreBrowserAcceleratorKeysEnabled = false;
            }

            /// <summary>
            /// Unwraps an AggregateException so callers see the first inner exception type, which
            /// lets the specific catch clauses in CreateAndCheckBrowser match, e.g.
            /// WebView2RuntimeNotFoundException.
            /// </summary>
            private static void ExtractAndRaiseRelevantException(Exception ex)
            {
                if (ex is AggregateException ag)
                {
                    throw ag.InnerException;
                }
                throw ex;
            }

            private static void WebView2MinimalVersionCheck()
            {
                // returns i.e. "100.0.1113.0"
                // Major version 100 is Chromium
                // See: https://blogs.windows.com/msedgedev/2020/01/15/edge-release-cloudyness/
                string webview2Version = CoreWebView2Environment.GetAvailableBrowserVersionString();

                // A runtime reporting "100.0.1113.0" compares greater than "95" and passes; a
                // lower major version throws the not-supported exception carrying "95".
                if (CoreWebView2Environment.CompareBrowserVersions(webview2Version, MINIMAL_WEBVIEW_VERSION) < 0)
                {
                    throw new OnlineModeWebView2VersionNotSupportedException(MINIMAL_WEBVIEW_VERSION);
                }
            }

            /// <summary>
            /// Runtime-not-found and version errors propagate unchanged, and any other failure is
            /// wrapped in OverlayOnlineModeNotSupportedException.
            /// </summary>
            internal static WebView2 CreateAndCheckBrowser()
            {
                try
                {
                    WebView2MinimalVersionCheck();

                    // Each browser gets its own temp user-data folder named by a new Guid, so
                    // instances do not share one profile folder.
                    CoreWebView2CreationProperties cwProp = new CoreWebView2CreationProperties
                    {
                        // Set nulls to default values
                        BrowserExecutableFolder = null,
                        Language = null,
                        UserDataFolder = APEnvironment.Engine.TemporaryFileService.GetTempFolder(Guid.NewGuid().ToString())
                    };
                    WebView2 webBrowserCtrl = new WebView2 { CreationProperties = cwProp };

                    // Here be dragons
                    // For reason see: https://social.msdn.microsoft.com/Forums/ie/en-US/a8ae8a82-ad61-4ddb-80fb-ee89a404742e/silent-fail-when-navigating-to-a-site-in-a-dll-used-in-a-powershell-runspace?forum=Offtopic
                    DispatcherFrame Frame = new DispatcherFrame();

                    // EnsureCoreWebView2Async needs a running message loop, so PushFrame pumps
                    // messages in a nested frame until the continuation ends it.
                    var task = webBrowserCtrl.EnsureCoreWebView2Async();
                    // The continuation runs whether the task succeeds or fails, so the nested
                    // frame always ends.
                    task.ContinueWith((dummy) => Frame.Continue = false);
                    Frame.Continue = true;
                    Dispatcher.PushFrame(Frame);

                    // After the frame ends the task has finished; a fault is read from
                    // task.Exception instead of awaiting.
                    if (task.Exception != null)
                    {
                        ExtractAndRaiseRelevantException(task.Exception);
                    }

                    // Settings only exist after initialization, which is why this follows the
                    // wait.
                    AssignBrowserSettings(webBrowserCtrl.CoreWebView2.Settings);

                    // White is shown behind the page until it paints.
                    webBrowserCtrl.DefaultBackgroundColor = Color.White;

                    webBrowserCtrl.Name = "browser";
                    webBrowserCtrl.TabIndex = 1;
                    webBrowserCtrl.ZoomFactor = 1.0;
                    webBrowserCtrl.Dock = DockStyle.Fill;
                    return webBrowserCtrl;
                }
                catch (WebView2RuntimeNotFoundException)
                {
                    throw;
                }
                catch (OnlineModeWebView2VersionNotSupportedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Wrapping keeps the original exception as the inner cause.
                    throw new OverlayOnlineModeNotSupportedException(ex);
                }
            }
        }

        /// <summary>
        /// Maps file extensions to the Content-Type of served files; anything unknown is sent as
        /// binary.
        /// </summary>
        private static class SimpleMimeTypeMapper
        {
            internal const string MimeTypeBinary = "application/octet-stream";
            internal const string MimeTypeHtml = "text/html";
            internal const string MimeTypeJs = "text/javascript";

            internal static string GetMimeType(string fileName)
            {
                Guard.NotNull(fileName, "fileName");

                // "Logo.PNG" gives "png" and image/png; a name without an extension gives "" and
                // the binary type.
                string extension = Path.GetExtension(fileName).ToLowerInvariant().TrimStart(new[] { '.' });

                switch (extension)
                {
                    case "js":
                        return MimeTypeJs;

                    case "htm":
                    case "html":
                        return MimeTypeHtml;

                    case "png":
                        return "image/png";

                    case "bmp":
                        return "image/bmp";

                    case "gif":
                        return "image/gif";

                    case "ico":
                        return "image/x-icon";

                    case "jpe":
                    case "jpg":
                    case "jpeg":
                        return "image/jpeg";

                    case "tif":
                    case "tiff":
                        return "image/tiff";

                    case "svg":
                        return "image/svg+xml";

                    default:
                        return MimeTypeBinary;
                }
            }
        }

        /// <summary>
        /// Answers every intercepted request: GETs serve the page, config and files, and POSTs
        /// carry the binary protocol that reaches the device.
        /// </summary>
        private class ResourceHandler
        {
            private readonly BrowserOnlineContext _context;

            internal ResourceHandler(BrowserOnlineContext context)
            {
                Debug.Assert(context != null, "context != null");
                _context = context;
            }

            /// <summary>
            /// The deferral keeps the request open across the awaits so WebView2 waits for
            /// e.Response; disposing it at the end of the using block completes the request.
            /// </summary>
            internal async void OnWebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs e)
            {
                try
                {
                    using (e.GetDeferral())
                    {
                        switch (e.Request.Method)
                        {
                            case "GET":
                                await PerformGetRequest(e);
                                break;

                            case "POST":
                                await PerformPostRequest(e);
                                break;

                            default:
                                // E.g. a PUT or OPTIONS request gets a 400 page naming the method.
                                SendErrorResponse(e, HttpStatusCode.BadRequest, "Unexpected request method: '{0}'", e.Request.Method);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    string msg = string.Format("Unexpected exception during handling request '{0}': {1}", e.Request.Uri, ex.Message);
                    // After the browser is disposed CoreWebView2 is null and CreateResponse could
                    // not build a response, so the failure is only traced.
                    if (_context.Browser?.CoreWebView2 != null)
                    {
                        // this works only with active Browser control
                        // during window destroy we actually "should" do nothing here
                        SendErrorResponse(e, HttpStatusCode.BadRequest, msg);
                    }
                    else
                    {
                        Trace.WriteLine(msg + " + Stacktrace: " + ex.StackTrace);
                    }
                }
            }

            /// <summary>
            /// Only the "WebVisuV3.bin" endpoint accepts POSTs, and its whole body is copied into
            /// memory before decoding.
            /// </summary>
            private async Task PerformPostRequest(CoreWebView2WebResourceRequestedEventArgs e)
            {
                Guard.NotNull(e, "e");

                if (_context.RelativeURL(e.Request.Uri) == "WebVisuV3.bin")
                {
                    if (e.Request.Content == null)
                    {
                        SendErrorResponse(e, HttpStatusCode.BadRequest, "Missing post data");
                    }
                    else
                    {
                        ChunkedMemoryStream cms = new ChunkedMemoryStream();
                        await e.Request.Content.CopyToAsync(cms);
                        byte[] data = cms.ToArray();

                        // An empty body is rejected here because the interpreter reads its first
                        // byte as the request type.
                        if (data.Length > 0)
                        {
                            await PerformWebvisuRequest(e, data);
                        }
                        else
                        {
                            SendErrorResponse(e, HttpStatusCode.BadRequest, "Unexpected post data, empty");
                        }
                    }
                }
                else
                {
                    SendErrorResponse(e, HttpStatusCode.BadRequest, "Unexpected POST url: '{0}'", e.Request.Uri);
                }
            }

            /// <summary>
            /// Wraps the event args in a Request so the nested handlers can reach both the args and
            /// this ResourceHandler.
            /// </summary>
            private async Task PerformWebvisuRequest(CoreWebView2WebResourceRequestedEventArgs e, byte[] data)
            {
                Debug.Assert(data != null, "data != null");

                Request request = new Request(this, e);
                PostDataInterpreter handler = new PostDataInterpreter(request, data);
                await handler.PerformRequest();
            }

            private async Task PerformGetRequest(CoreWebView2WebResourceRequestedEventArgs e)
            {
                Guard.NotNull(e, "e");
                Guard.NotNull(e.Request, "Request");

                // null means the URL is outside the localhost prefix; otherwise the relative path
                // picks the main page, the config or a provider file.
                string relUrl = _context.RelativeURL(e.Request.Uri);
                switch (relUrl)
                {
                    case null:
                        SendErrorResponse(e, HttpStatusCode.BadRequest, "Unexpected request url: '{0}'", e.Request.Uri);
                        break;

                    case BrowserOnlineContext.WebvisuHtm:
                        // Delivery of Fake WebvisuMain Html
                        Size ceSize = _context.HostEd.VisuEditorSize;
                        WebvisuMainHtmArgs args = new WebvisuMainHtmArgs(BrowserOnlineContext.WebvisuHtm, ceSize.Width, ceSize.Height);
                        IWebvisuFile file = _context.FileInformation.GetWebvisuMainHtmFile(args);
                        Debug.Assert(file != null, "file != null");

                        await SendFileRequestResponse(e, file, SimpleMimeTypeMapper.MimeTypeHtml);
                        break;

                    case BrowserOnlineContext.WebvisuCfg:
                        // Delivery of config json
                        SendStringResponse(e, HttpStatusCode.OK, _context.ConfigFile.AsJson, SimpleMimeTypeMapper.MimeTypeHtml);
                        break;

                    default:
                        // Seems to be a file coming from Webvisu execution
                        IWebvisuFile referenced = _context.FileInformation.GetWebvisuFile(_context.RelativeURL(e.Request.Uri));
                        if (referenced != null)
                        {
                            await SendFileRequestResponse(e, referenced, SimpleMimeTypeMapper.GetMimeType(referenced.FileName));
                        }
                        else
                        {
                            SendErrorResponse(e, HttpStatusCode.NotFound, "File not found: '{0}'", e.Request.Uri);
                        }
                        break;
                }
            }

            /// <summary>
            /// GetContent returns object; the code expects a Task&lt;Stream&gt;, awaits it and
            /// sends the stream with status 200 and the given type.
            /// </summary>
            private async Task SendFileRequestResponse(CoreWebView2WebResourceRequestedEventArgs e, IWebvisuFile file, string mimeType)
            {
                Guard.NotNull(e, "e");
                Guard.NotNull(file, "file");

                // Configured file is an async file--we need to wait until we have streamed it
                object task = file.GetContent();
                Task<Stream> t = task as Task<Stream>;

                Debug.Assert(t != null, $"Result of IWebvisuFile.GetContent not of expected type 'System.Threading.Tasks{nameof(Task)}<Stream>' but instead '{task.GetType().Name}");

                Stream content = await t;
                e.Response = CreateResponse(content, HttpStatusCode.OK);
                e.Response.Headers.AppendHeader(BrowserOnlineContext.ContentType, mimeType);
            }

            private void SendErrorResponse(CoreWebView2WebResourceRequestedEventArgs e, HttpStatusCode httpStatus, string errorFormat, params object[] args)
            {
                Guard.NotNull(e, "e");
                Guard.NotNull(errorFormat, "errorFormat");

                string errorMessage = string.Format(errorFormat, args);
                string htmlResponse = $"<html>\r\n<head></head>\r\n<body>\r\nError {(int)httpStatus} ({httpStatus}): {errorMessage}\r\n</body>\r\n</html>";
                SendStringResponse(e, httpStatus, htmlResponse);
            }

            /// <summary>
            /// The writer is flushed but not disposed, because disposing it would also close the
            /// stream that the response still has to read.
            /// </summary>
            private void SendStringResponse(CoreWebView2WebResourceRequestedEventArgs e, HttpStatusCode httpStatus, string response, string optMimeType = null)
            {
                // Gets pushed inside an IStream which gets disposed after Response is disposed
                ChunkedMemoryStream cms = new ChunkedMemoryStream();
                StreamWriter sw = new StreamWriter(cms);
                sw.Write(response);
                sw.Flush();
                // Rewinds to the start; without this the response would start reading at the end
                // and send an empty body.
                cms.Seek(0, SeekOrigin.Begin);
                e.Response = CreateResponse(cms, httpStatus);
                if (optMimeType != null)
                {
                    e.Response.Headers.AppendHeader(BrowserOnlineContext.ContentType, optMimeType);
                }
            }

            /// <summary>
            /// Wraps the bytes as the body and always labels them application/octet-stream.
            /// </summary>
            private void SendBinaryResponse(CoreWebView2WebResourceRequestedEventArgs e, HttpStatusCode httpStatus, byte[] response)
            {
                ChunkedMemoryStream cms = new ChunkedMemoryStream(response);
                e.Response = CreateResponse(cms, httpStatus);
                e.Response.Headers.AppendHeader(BrowserOnlineContext.ContentType, SimpleMimeTypeMapper.MimeTypeBinary);
            }

            /// <summary>
            /// The reason phrase is just the numeric code, e.g. "200", and the header string is
            /// empty; callers append Content-Type afterwards.
            /// </summary>
            private CoreWebView2WebResourceResponse CreateResponse(Stream stream, HttpStatusCode httpStatus)
            {
                return _context.Browser.CoreWebView2.Environment.CreateWebResourceResponse(stream, (int)httpStatus, ((int)httpStatus).ToString(), string.Empty);
            }
            
            /// <summary>
            /// Arguments for generating the main HTML: the editor's size, with scaling to the
            /// display and clipping always off.
            /// </summary>
            private class WebvisuMainHtmArgs : IWebvisuMainHtmArguments2
            {
                private readonly string _fileName;
                private readonly int _width;
                private readonly int _height;

                internal WebvisuMainHtmArgs(string fileName, int width, int height)
                {
                    Debug.Assert(fileName != null, "fileName != null");
                    _fileName = fileName;
                    _width = width;
                    _height = height;
                }

                public string FileName { get => _fileName; }
                public int Height { get => _height; }
                public bool ScaleToDisplay { get => false; }
                public bool Clip { get => false; }
                public int Width { get => _width; }
            }

            /// <summary>
            /// Base for the nested handlers: holds the Request and takes the context from its
            /// ResourceHandler, so subclasses share one access path.
            /// </summary>
            private abstract class RequestHandlerBase
            {
                private readonly Request _request;

                private readonly BrowserOnlineContext _context;

                protected RequestHandlerBase(Request request)
                {
                    Guard.NotNull(request, "request");

                    _request = request;
                    _context = request.ResourceHandler._context;
                }

                protected ResourceHandler ResourceHandler { get => _request.ResourceHandler; }
                protected Request Request { get => _request; }
                protected CoreWebView2WebResourceRequestedEventArgs RequestArgs { get => _request.RequestArgs; }
                protected BrowserOnlineContext Context { get => _context; }
            }

            /// <summary>
            /// Decodes a POST body whose first byte selects the request kind; for service requests
            /// the part after a 4-byte header goes to the device.
            /// </summary>
            private class PostDataInterpreter : RequestHandlerBase
            {
                private readonly byte[] _data;
                private readonly Type _type;

                private const int WEBVISU_REQUEST_HEADER_SIZE = 4;

                internal PostDataInterpreter(Request request, byte[] data)
                    : base(request)
                {
                    Guard.NotNull(data, "data");
                    Debug.Assert(data.Length > 0, "data.Length > 0");

                    // The first byte is cast straight to the enum; values outside 1 to 4 reach the
                    // default branch, e.g. 7 gives "Unexpected service type: 7".
                    _type = (Type)data[0];
                    _data = data;
                }

                internal async Task PerformRequest()
                {
                    switch (_type)
                    {
                        case Type.OpenConn:
                            // With a 50000-byte buffer and Intel byte order the reply reads
                            // "|50000|0|0|false|false|".
                            ResourceHandler.SendStringResponse(RequestArgs, HttpStatusCode.OK, WriteOpenConnectionResult(), SimpleMimeTypeMapper.MimeTypeBinary);
                            break;

                        case Type.Service:
                            // For a 100-byte body this is offset 4, count 96 over the same array,
                            // with no copy, so the session-id patch writes straight into _data.
                            var requestData = new ArraySegment<byte>(_data, WEBVISU_REQUEST_HEADER_SIZE, _data.Length - WEBVISU_REQUEST_HEADER_SIZE);
                            var task = new RTSServiceResourceHandler(Request, requestData);
                            await task.EvaluateServiceAndSendResponse();
                            break;

                        case Type.RetrieveIp:
                            // We do not support webvisu-specific IP retrieval. However, the webvisu JS code
                            // tries to set up client communication and to this end requires an IP
                            ResourceHandler.SendBinaryResponse(RequestArgs, HttpStatusCode.OK, new byte[] { 0 });
                            break;

                        case Type.Dummy:
                            // Answers with the four bytes of this fixed value in the machine's
                            // byte order, as BitConverter produces them.
                            ResourceHandler.SendBinaryResponse(RequestArgs, HttpStatusCode.OK, BitConverter.GetBytes(0x08160917));
                            break;

                        default:
                            ResourceHandler.SendErrorResponse(RequestArgs, HttpStatusCode.BadRequest, "Unexpected service type: {0}", (int)_type);
                            break;
                    }
                }

                private string WriteOpenConnectionResult()
                {
                    return string.Format("|{0}|{1}|0|false|false|", Context.CommBufferSize, Context.MotorolaByteOrder ? 1 : 0);
                }

                /// <summary>
                /// The values match the first byte of the POST body; Min and Max are aliases for
                /// the range ends.
                /// </summary>
                private enum Type
                {
                    Min = OpenConn,
                    OpenConn = 1,
                    Service = 2,
                    RetrieveIp = 3,
                    Dummy = 4,

                    Max = Dummy
                }
            }

            /// <summary>
            /// Forwards a service request from the page to the online device and returns the
            /// device's answer, header and content, as the POST response.
            /// </summary>
            private class RTSServiceResourceHandler : RequestHandlerBase
            {
                private readonly ArraySegment<byte> _requestData;

                internal RTSServiceResourceHandler(Request request, ArraySegment<byte> data)
                    : base(request)
                {
                    _requestData = data;
                    AdjustDeviceSessionId();
                }

                /// <summary>
                /// Overwrites the four bytes at offset 8 of the segment, byte 12 of the body when
                /// the offset is 4, with this session's id after a byte-order swap by Swapper, so
                /// the request runs under the programming system's session.
                /// </summary>
                private void AdjustDeviceSessionId()
                {
                    byte[] sessionIdAsBytes = BitConverter.GetBytes(new Swapper(Context.MotorolaByteOrder).Swap(Context.SessionId));
                    Debug.Assert(_requestData.Array.Length - _requestData.Offset >= 8 + sessionIdAsBytes.Length, "_requestData.Length >= 8 + sessionIdAsBytes.Length");
                    for (int i = 0; i < sessionIdAsBytes.Length; i++)
                    {
                        _requestData.Array[_requestData.Offset + 8 + i] = sessionIdAsBytes[i];
                    }
                }

                /// <summary>
                /// If Dispose marked the context closed while the device was working, the answer is
                /// dropped instead of written to a disposed browser.
                /// </summary>
                internal async Task EvaluateServiceAndSendResponse()
                {
                    var responseData = await SendRequest();
                    Debug.Assert(responseData != null, "responseData != null");

                    if (!Context.Closed)
                    {
                        ResourceHandler.SendBinaryResponse(RequestArgs, HttpStatusCode.OK, responseData);
                    }
                }

                /// <summary>
                /// Bridges the device's Begin/End calls to a Task: the completion source travels as
                /// the async state and is completed by ResultCallback.
                /// </summary>
                internal async Task<byte[]> SendRequest()
                {
                    TaskCompletionSource<byte[]> completionSource = new TaskCompletionSource<byte[]>();
                    BeginSendRequest(completionSource);
                    return await completionSource.Task;
                }

                private void BeginSendRequest(TaskCompletionSource<byte[]> tcs)
                {
                    try
                    {
                        // A synchronous failure in BeginExecuteService faults the task instead of
                        // escaping, so the awaiting caller sees it.
                        Context.OnlineDevice.BeginExecuteService(new ByteBasedServiceWriter(_requestData), ResultCallback, tcs);
                    }
                    catch (Exception ex)
                    {
                        tcs.SetException(ex);
                    }
                }

                /// <summary>
                /// Any failure in EndExecuteService or while serializing faults the task; it then
                /// reaches the catch in OnWebResourceRequested and becomes a 400 page.
                /// </summary>
                private void ResultCallback(IAsyncResult asyncResult)
                {
                    TaskCompletionSource<byte[]> tcs = (TaskCompletionSource<byte[]>)asyncResult.AsyncState;
                    try
                    {
                        IServiceReader reader = Context.OnlineDevice.EndExecuteService(asyncResult);

                        ChunkedMemoryStream responseStream = new ChunkedMemoryStream();
                        WriteHeader(responseStream, reader.Header);
                        byte[] content = reader.GetContent();
                        // Write(byte[]) emits the raw bytes with no length prefix, placing the
                        // content directly after the header.
                        new BinaryWriter(responseStream).Write(content);

                        tcs.SetResult(responseStream.ToArray());
                    }
                    catch (Exception ex)
                    {
                        tcs.SetException(ex);
                    }
                }

                /// <summary>
                /// Writes four ushorts and two uints, each byte-order swapped, then header.Length
                /// minus 12 zero bytes: Length 12 adds none and Length 16 adds four. The writer
                /// leaves dest open so the content can follow.
                /// </summary>
                private void WriteHeader(Stream dest, IServiceHeader header)
                {
                    Debug.Assert(dest != null, "dest != null");
                    Debug.Assert(header != null, "header != null");

                    using (BinaryWriter writer = new BinaryWriter(dest, Encoding.ASCII, true))
                    {
                        Swapper swapper = new Swapper(Context.MotorolaByteOrder);
                        writer.Write(swapper.Swap((ushort)header.HeaderTag));
                        writer.Write(swapper.Swap((ushort)header.Length));
                        writer.Write(swapper.Swap((ushort)header.CommandGroup));
                        writer.Write(swapper.Swap((ushort)header.Command));
                        writer.Write(swapper.Swap((uint)header.DeviceSessionId));
                        writer.Write(swapper.Swap((uint)header.ContentLength));

                        for (int i = 12; i < header.Length; i++)
                        {
                            writer.Write((byte)0);
                        }
                    }
                }

                /// <summary>
                /// Passes the already encoded request bytes through unchanged: Size reports the
                /// segment length and WriteTo copies exactly that slice.
                /// </summary>
                private class ByteBasedServiceWriter : IServiceWriter, IServiceNodeWriter
                {
                    private readonly ArraySegment<byte> _data;

                    internal ByteBasedServiceWriter(ArraySegment<byte> data)
                    {
                        Debug.Assert(true, "data != null");
                        _data = data;
                    }

                    public int AvailableBytes { get => 0; }
                    public int MaxContentSize { get => 0; }
                    public IComplexNodeWriter Parent { get => null; }
                    public int Size { get => _data.Count; }

                    public void WriteTo(BinaryWriter writer)
                    {
                        writer.BaseStream.Write(_data.Array, _data.Offset, _data.Count);
                    }
                }
            }

            /// <summary>
            /// Pairs the intercepted request's event args with the ResourceHandler that sends its
            /// response.
            /// </summary>
            private class Request
            {
                private readonly ResourceHandler _rh;
                private readonly CoreWebView2WebResourceRequestedEventArgs _args;

                internal Request(ResourceHandler rh, CoreWebView2WebResourceRequestedEventArgs args)
                {
                    Guard.NotNull(rh, "rh");
                    Guard.NotNull(args, "args");
                    _rh = rh;
                    _args = args;
                }

                internal ResourceHandler ResourceHandler { get => _rh; }
                internal CoreWebView2WebResourceRequestedEventArgs RequestArgs { get => _args; }
            }
        }

        /// <summary>
        /// Collects the settings for the page's JSON config once, at construction; each value is
        /// stored already formatted as a JSON literal.
        /// </summary>
        private class ConfigFileHelper
        {
            private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();

            internal ConfigFileHelper(BrowserOnlineContext ctx)
            {
                Debug.Assert(ctx != null, "ctx != null");
                var hostEd = ctx.HostEd;
                Debug.Assert(hostEd != null, "hostEd != null");

                _settings["BestFit"] = Stringify(OptionHelper.BestFit);
                _settings["ScaleTypeIsotropic"] = Stringify(OptionHelper.ScaleTypeIsotropic);
                _settings["Application"] = Stringify(DeriveApplicationName(hostEd.ProjectHandle, ctx.ApplicationGuid));
                _settings["StartVisu"] = Stringify(DeriveObjectName(hostEd.ProjectHandle, hostEd.ObjectGuid));
                _settings["BestFitForDialogs"] = Stringify(OptionHelper.UseScalingOptionsForDialogs);   
                _settings["HasKeyboard"] = Stringify(true);
                _settings["ProgrammingSystemModeErrorText"] = Stringify(Strings.ErrorDuringVisualization);
                _settings["ProgrammingSystemModeWaitingText"] = Stringify(Strings.WaitingForVisuRegistration);
                _settings["UpdateRate"] = Stringify(ctx.UpdateRateMs);
                // Stored as a ready-made quoted literal instead of going through Stringify.
                _settings["ContentSecurityPolicyIncludeTrustedOrigins"] = "\"http://localhost\"";
            }

            /// <summary>
            /// Produces e.g. "{" followed by lines like "\t\"UpdateRate\" : 200" joined with ",\n"
            /// and a closing "}".
            /// </summary>
            internal string AsJson
            {
                get
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("{");
                    sb.Append(string.Join(",\n", _settings.Select(kvp => string.Format("\t\"{0}\" : {1}", kvp.Key, kvp.Value))));
                    sb.AppendLine("}");
                    return sb.ToString();
                }
            }

            private static string Stringify(bool b) { return b ? "true" : "false"; }
            /// <summary>
            /// Only wraps the text in double quotes.
            /// </summary>
            private static string Stringify(string s) { return string.Format("\"{0}\"", s); }
            private static string Stringify(int i) { return i.ToString(); }

            /// <summary>
            /// Takes the object's name, replaced by ApplicationName when the object is an
            /// IApplicationObject4.
            /// </summary>
            private static string DeriveObjectName(int projectHandle, Guid objectGuid)
            {
                var mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                Debug.Assert(mo != null);
                string name = mo.Name;
                if (mo.Object is IApplicationObject4 app4)
                    name = app4.ApplicationName;
                return name;
            }

            /// <summary>
            /// Resolves the application that owns the object first, then names it through
            /// DeriveObjectName.
            /// </summary>
            private static string DeriveApplicationName(int projectHandle, Guid objectGuid)
            {
                Guid app = Utilities.GetApplicationGuid(projectHandle, objectGuid);
                Debug.Assert(app != Guid.Empty, "app != Guid.Empty");
                return DeriveObjectName(projectHandle, app);
            }
        }

        /// <summary>
        /// Turns keys reported by the page into window messages for the editor, except for
        /// navigation keys and while keyboard usage is active.
        /// </summary>
        private class KeyboardHandling : IKeyboardHandling
        {
            private const int WM_SYSKEYDOWN = 0x0104;
            private const int WM_KEYDOWN = 0x0100;
            private const int WM_KEYUP = 0x0101;
            private const int WM_SYSKEYUP = 0x0105;

            /// <summary>
            /// Bit in keyFlags marking Alt held, which selects the system variant of the message.
            /// </summary>
            private const int ALT_FLAG = 2;

            private readonly BrowserOnlineContext _context;

            internal KeyboardHandling(BrowserOnlineContext context)
            {
                Guard.NotNull(context, "context");
                _context = context;
            }

            /// <summary>
            /// Returns false, meaning not handled, when keyboard usage is active or for Tab and the
            /// arrow keys; otherwise it posts a message and returns true, e.g. down with keyCode
            /// 0x41 and flags 2 raises WM_SYSKEYDOWN.
            /// </summary>
            public bool HandleKey(bool down, int keyCode, int keyFlags)
            {
                if (_context.KeyboardUsageActive)
                {
                    return false;
                }

                switch (keyCode)
                {
                    case 0x09: // TAB
                    case 0x25: // left
                    case 0x26: // up
                    case 0x27: // right
                    case 0x28: // down
                        return false;
                }

                int type = DeriveMessageType(down, keyFlags);
                RaiseKeyMsg(type, keyCode);

                return true;
            }

            /// <summary>
            /// Builds a message aimed at the editor's handle and runs it asynchronously on the
            /// primary thread: application message filters get it first, otherwise the editor's
            /// preprocessing.
            /// </summary>
            private void RaiseKeyMsg(int msgType, int keyCode)
            {
                PreProcessControlState state = PreProcessControlState.MessageNotNeeded;
                var ceControl = _context.HostEd;

                Utilities.InvokeInPrimaryAsync(delegate
                {
                    // Input from browser control must be forwarded to the main application to avoid deadlock
                    Message msg = new Message
                    {
                        HWnd = ceControl.Handle,
                        Msg = msgType,
                        WParam = new IntPtr(keyCode),
                        LParam = new IntPtr(0)
                    };

                    if (Application.FilterMessage(ref msg))
                    {
                        state = PreProcessControlState.MessageProcessed;
                    }
                    else
                    {
                        state = ceControl.PreProcessControlMessage(ref msg);
                    }
                });
            }

            /// <summary>
            /// down with the Alt bit set gives WM_SYSKEYDOWN, up without it gives WM_KEYUP, and so
            /// on for the other two cases.
            /// </summary>
            private int DeriveMessageType(bool down, int keyFlags)
            {
                if (down)
                {
                    // Alt key?
                    if ((keyFlags & ALT_FLAG) != 0)
                    {
                        return WM_SYSKEYDOWN;
                    }
                    return WM_KEYDOWN;
                }

                if ((keyFlags & ALT_FLAG) != 0)
                {
                    return WM_SYSKEYUP;
                }
                return WM_KEYUP;
            }
        }

        /// <summary>
        /// Captures the page's console output through the DevTools protocol and adds it to the
        /// editor's message storage.
        /// </summary>
        private class LogHandler
        {
            private readonly WebView2 _browser;
            private readonly BrowserOnlineContext _context;

            internal LogHandler(WebView2 browser, BrowserOnlineContext context)
            {
                Guard.NotNull(browser, nameof(browser));
                Guard.NotNull(browser.CoreWebView2, nameof(browser.CoreWebView2));
                Guard.NotNull(context, nameof(context));

                _browser = browser;
                _context = context;
                _browser.SourceChanged += OnSourceChanged;
            }

            /// <summary>
            /// Unsubscribes before initializing, so DevTools logging is set up only once, on the
            /// first source change.
            /// </summary>
            private async void OnSourceChanged(object sender, CoreWebView2SourceChangedEventArgs e)
            {
                _browser.SourceChanged -= OnSourceChanged;
                await Init();
            }

            /// <summary>
            /// Attaches the event receiver before sending Runtime.enable, so console events raised
            /// right after enabling are not missed.
            /// </summary>
            private async Task Init()
            {
                _browser.CoreWebView2.GetDevToolsProtocolEventReceiver(DEVTOOLS_EVENT_RUNTIME_CONSOLEAPPICALLED).DevToolsProtocolEventReceived += OnDevToolsProtocolEventReceived;
                await _browser.CoreWebView2.CallDevToolsProtocolMethodAsync(METHOD_RUNTIME_ENABLE, "{}");
            }

            #region DevToolsLogHandling
            const string METHOD_RUNTIME_ENABLE = "Runtime.enable";
            const string DEVTOOLS_EVENT_RUNTIME_CONSOLEAPPICALLED = "Runtime.consoleAPICalled";
                        
            /// <summary>
            /// Deserializes the consoleAPICalled parameters while ignoring unknown members; the
            /// comparison treats smaller Severity values as more severe, so only warnings and
            /// errors pass unless LogBelowWarning is set.
            /// </summary>
            private void OnDevToolsProtocolEventReceived(object sender, CoreWebView2DevToolsProtocolEventReceivedEventArgs e)
            {
                var settings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                var data = JsonConvert.DeserializeObject<LogData>(e.ParameterObjectAsJson, settings);
                if (data != null)
                {
                    if (ExtractMsgAndSeverity(data, out string msg, out Severity severity))
                    {
                        if (_context.LogBelowWarning || severity <= Severity.Warning)
                        {
                            Utilities.InvokeInPrimaryAsync(delegate
                            {
                                APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(severity, msg, _context.HostEd.ObjectGuid, _context.HostEd.ProjectHandle));
                            });
                        }
                    }
                }
            }

            /// <summary>
            /// Extracts message text and severity from the incoming console data
            /// </summary>
            /// <param name="data">the incoming data</param>
            /// <param name="msg">the message content to log</param>
            /// <param name="severity">the severity of the message</param>
            /// <returns>true when normal processing, false when it was an event that should be ignored</returns>
            private bool ExtractMsgAndSeverity(LogData data, out string msg, out Severity severity)
            {
                // Only calls with exactly one string argument are logged; console.log("a", 1) is
                // ignored.
                if ((data.args == null) || (data.args.Length != 1) || data.args[0].type != "string" || !(data.args[0].value is string))
                {
                    msg = null;
                    severity = Severity.Development;
                    return false;
                }
                string val = (string)data.args[0].value;

                // For "info", known prefixes set the severity and are cut off: "--DEBUG--x" gives
                // Development with "x".
                if (data.type == "info")
                {
                    if (val.StartsWith("--INFO--"))
                    {
                        severity = Severity.Information;
                        msg = val.Substring("--INFO--".Length);
                    }
                    else if (val.StartsWith("--DEBUG--"))
                    {
                        severity = Severity.Development;
                        msg = val.Substring("--DEBUG--".Length);
                    }
                    else if (val.StartsWith("--TRACE--"))
                    {
                        severity = Severity.Development;
                        msg = val.Substring("--TRACE--".Length);
                    }
                    else
                    {
                        severity = Severity.Information;
                        msg = val;
                    }
                }
                else if (data.type == "warning")
                {
                    severity = Severity.Warning;
                    msg = val;
                }
                else if (data.type == "error")
                {
                    severity = Severity.Error;
                    msg = val;
                }
                else
                {
                    // Other types keep their name in the text: console.log("x") arrives with type
                    // "log" and gives "log: x" at Development.
                    severity = Severity.Development;
                    msg = string.Format("{0}: {1}", data.type, data.args[0].value);
                }

                return true;
            }
            #endregion
        }
    }
}
