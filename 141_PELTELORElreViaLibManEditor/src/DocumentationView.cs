/*
 * Shows library and object documentation in an embedded Chromium browser hosted in
 * `_panelBrowser`. Two browsers are created lazily, one with JavaScript for verified documentation
 * and one without, and `AddWebBrowser` swaps the chosen one into the panel before each page is
 * shown. The `Initialize` overloads either load a documentation URL or status page through
 * `ShowCachedDocumentationPage`, or build an HTML page for an object comment, a signature or a
 * property, which `DisplayHtml` strips of script, embed, object and iframe elements before
 * loading. In on-demand mode the page stays blank and a refresh button asks the stored provider
 * for the documentation, then re-runs `Initialize` in Normal mode. Copy and select-all reach the
 * browser through the generic interface extension calls, other extension events are forwarded to a
 * base provider, and both browsers are closed and disposed when the control's handle is destroyed.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModelUtilities;

using PELTELOR.ELREVIA.WebBrowserIntegration;
using PELTELOR.ElreVia.Core.GraphicalLanguageUtilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    #region -------------------------------------- class DocumentationView -----------------------------------

    /// <summary>
    /// Anzeige von Dokumentation mithilfe eines eingebetteten Chromium-Browsers
    /// </summary>
    public class DocumentationView :    System.Windows.Forms.UserControl,
                                        ILibManEditorViewHasExtendedFunctions,
                                        IGenericInterfaceExtensionProvider
    {
        #region ----- properties --------------------------------------------------------------------------------
        /// <summary>
        /// Command ids compared in `CanExecuteStandardCommand` and `ExecuteStandardCommand`;
        /// `CallFunction` parses a Guid from its XML input and matches it against these two.
        /// </summary>
        private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        private static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

        /// <summary>
        /// May stay null; `AttachToEvent`, `DetachFromEvent` and `RaiseEvent` then throw
        /// `NotSupportedException` instead of forwarding.
        /// </summary>
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider = null;

        /// <summary>
        /// Name, guid and version are kept from the library `Initialize` so that
        /// `OnDocumentationCreated` can query the provider again and the status page can show the
        /// existing version.
        /// </summary>
        private string _stDisplayName;
        private Guid _objectGuid;
        /// <summary>
        /// Read by `UpdateControlStates` and `OnLoadingStateChanged`; `OnDemand` hides the back
        /// button and shows the refresh controls, every other mode hides the refresh controls.
        /// </summary>
        private DocumentationInfoMode _docInfoMode;
        private Version _versionExisting;

        /// <summary>
        /// The browser currently shown in the panel; it is set only by `AddWebBrowser` and always
        /// refers to one of the two fields below, or is null when that one could not be created.
        /// </summary>
        private IWBIChromiumWebBrowser _webBrowser;
        /// <summary>
        /// Created at most once each and kept until the handle is destroyed, so switching between
        /// verified and unverified pages reuses the existing instances instead of creating new
        /// ones.
        /// </summary>
        private IWBIChromiumWebBrowser _webBrowserWithJs;
        private IWBIChromiumWebBrowser _webBrowserNoJs;

        /// <summary>
        /// Set only by `InitializeOnDemand` and read by the refresh button; while it is null a
        /// click does nothing except refresh the control states.
        /// </summary>
        private OnDemandConfiguration _config;

        /// <summary>
        /// Holds the arguments of `InitializeOnDemand` so that the provider call can wait until the
        /// user presses the refresh button.
        /// </summary>
        internal class OnDemandConfiguration
        {
            #region properties

            /// <summary>
            /// Provider asked for the documentation URL on refresh; when null the click shows the
            /// creating text but requests nothing.
            /// </summary>
            internal ILibraryDocumentationProvider Provider
            {
                get;
                set;
            }

            /// <summary>
            /// Passed back to `Initialize` as the existing library version after a successful
            /// refresh.
            /// </summary>
            internal Version Version
            {
                get;
                set;
            }

            internal string DisplayName
            {
                get;
                set;
            }

            internal Guid ObjectGuid
            {
                get;
                set;
            }

            /// <summary>
            /// Handed to `GetLibraryDocumentation` unchanged.
            /// </summary>
            internal bool ForceCreation
            {
                get;
                set;
            }

            /// <summary>
            /// Passed back to `Initialize`, so the page loaded after refresh uses the same browser
            /// (with or without JavaScript) that was chosen on demand.
            /// </summary>
            internal bool Verified
            {
                get;
                set;
            }

            #endregion
        }

        #endregion

        #region ----- construction ------------------------------------------------------------------------------
        /// <summary>
        /// Initialisierung des Controls
        /// </summary>
        public DocumentationView()
        {
            // Must run before any browser is created, since `CreateChromiumBrowser` reads
            // `_panelBrowser.Font` and `AddWebBrowser` adds controls to that panel.
            InitializeComponent();

            // The result may be null; the event-forwarding members check for that before every
            // call.
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }

        #endregion

        #region ----- IGenericInterfaceExtensionProvider implementation -----------------------------------------

        /// <summary>
        /// Nothing needs to happen here; the view's state is set up by the internal `Initialize`
        /// overloads instead.
        /// </summary>
        public void Initialize(bool firstCall)
        {
        }

        #endregion

        #region ----- public ------------------------------------------------------------------------------------

        /// <summary>
        /// Erzeugt einen Chromium-Webbrowser.
        /// </summary>
        /// <param name="bSupportJs">Zeigt an, ob Javascript aktiviert werden soll.</param>
        /// <returns>Der erzeugte Webbrowser oder null.</returns>
        private IWBIChromiumWebBrowser CreateChromiumBrowser(bool bSupportJs)
        {
            // Stays null when the browser integration is missing, returns nothing, or throws.
            IWBIChromiumWebBrowser webBrowser = null;

            try
            {
                // Both features start disabled; only JavaScript is switched on below when asked
                // for, plugins stay disabled in every case.
                var webBrowserSettings = new WBIBrowserSettings()
                {
                    Javascript = WBICefState.Disabled,
                    Plugins = WBICefState.Disabled
                };

                if (bSupportJs)
                {
                    webBrowserSettings.Javascript = WBICefState.Enabled;
                }

                // The null-conditional call yields null when no browser integration is present;
                // the browser starts with an empty address because every page is loaded later.
                webBrowser = APEnvironment.WebBrowserIntegrationOrNull?.LaunchBrowserForWindowsForms(string.Empty, webBrowserSettings);

                if (webBrowser == null)
                {
                    return null;
                }

                // Filling the panel and copying its font makes the browser take the panel's whole
                // area and look.
                webBrowser.Control.Dock = DockStyle.Fill;
                webBrowser.Control.Font = _panelBrowser.Font;
                // Lets the back button follow the browser's history; the handler is removed again
                // in `DisposeBrowserInstance`.
                webBrowser.LoadingStateChanged += OnLoadingStateChanged;
                // Every browser gets the same custom context-menu handler.
                webBrowser.MenuHandler = new MyCustomMenuHandler();
            }
            catch
            {
                // Any failure while creating or configuring is swallowed; callers see null and
                // `BrowserAvailable` then returns false.
                webBrowser = null;
            }

            return webBrowser;
        }

        /// <summary>
        /// Fügt einen Webbrowser hinzu.
        /// </summary>
        /// <param name="bVerified">Zeigt an, ob die Dokumentation bereits einmal von ElreVia angezeigt wurde.</param>
        private void AddWebBrowser(bool bVerified)
        {
            // the first part is for docu views which support JS
            if (bVerified && _webBrowserWithJs == null)
            {
                _webBrowserWithJs = CreateChromiumBrowser(true);
            }

            // the second part is for docu views which do not support JS
            else if (!bVerified && _webBrowserNoJs == null)
            {
                _webBrowserNoJs = CreateChromiumBrowser(false);
            }

            // Points at the browser for the requested kind, which is null when its creation
            // failed.
            _webBrowser = bVerified ? _webBrowserWithJs : _webBrowserNoJs;

            // The panel holds at most one browser control, so index 0 is the previous one;
            // removing it only detaches it, the instance remains in its field for later reuse.
            if (_panelBrowser.Controls.Count > 0)
            {
                _panelBrowser.Controls.RemoveAt(0);
            }

            // When no browser exists the panel stays empty and all later load calls are skipped by
            // their null checks.
            if (_webBrowser?.Control != null)
            {
                _panelBrowser.Controls.Add(_webBrowser.Control);
            }
        }

        /// <summary>
        /// Reflects only the most recent `AddWebBrowser` call, i.e. whether the browser for the
        /// last requested kind could be created.
        /// </summary>
        public bool BrowserAvailable
        {
            get
            {
                return _webBrowser != null;
            }
        }

        /// <summary>
        /// Wird aufgerufen, bevor das Fenster entgültig zerstört wird.
        /// Es wird der zugrunde liegende Webbrowser beendet und gelöscht.
        /// </summary>
        /// <param name="e">Wird nicht verwendet.</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Both instances are released, not only the active one, because the inactive one is
            // still alive in its field.
            DisposeBrowserInstance(_webBrowserWithJs);
            DisposeBrowserInstance(_webBrowserNoJs);

            // Cleared so that a later `AddWebBrowser` would create fresh instances instead of
            // touching disposed ones.
            _webBrowserWithJs = null;
            _webBrowserNoJs = null;

            base.OnHandleDestroyed(e);
        }

        private void DisposeBrowserInstance(IWBIChromiumWebBrowser browser)
        {
            if (browser != null)
            {
                // Unsubscribed first so that no loading event reaches this view while the browser
                // is closing.
                browser.LoadingStateChanged -= OnLoadingStateChanged;
                // The browser control is moved into a tiny, minimized form that is not in the
                // taskbar; adding it there removes it from the panel, and the form closes itself
                // after five seconds through its timer.
                var parkingWindow = new WorkaroundForClosingParkingWindowForm();
                parkingWindow.Add(browser.Control);
                parkingWindow.Show();

                try
                {
                    // Errors while closing are ignored so that `Dispose` below still runs.
                    browser.GetBrowser().CloseBrowser(true);
                }
                catch { }

                browser.Dispose();
            }
        }

        /// <summary>
        /// Initialisiert die Anzeige für die Dokumentation einer Library
        /// </summary>
        /// <param name="docInfoMode">Zeigt an, welches die Infomation zur Dokumentation
        /// ist, die in der Ansicht angezeigt werden soll.</param>
        /// <param name="versionExisting">Version der existierenden Library.</param>
        /// <param name="stDisplayName">Displayname der zu aktualisierenden Library in der ObjectOrganizer</param>
        /// <param name="objectGuid">Objektguid der zu aktualisierenden Library in der ObjectOrganizer</param>
        /// <param name="uriPage">Web-Addresse zu einer HTML-Seite, die die anzuzeigende
        /// Bibliotheksdokumentation enthält. Falls hier null angegeben ist, muss der
        /// Parameter docInfoMode von der Information zur Dokumentation wegführen.</param>
        /// <param name="bVerified">Zeigt an, ob die Dokumentation schon einmal von ElreVia angezeigt wurde.</param>
        internal void Initialize(DocumentationInfoMode docInfoMode, Version versionExisting,
                                    string stDisplayName, Guid objectGuid,
                                    Uri uriPage,
                                    bool bVerified)
        {
            // Stored before anything is shown, because `OnDocumentationCreated` and the version
            // message read these fields later.
            _docInfoMode = docInfoMode;
            _versionExisting = versionExisting;
            _stDisplayName = stDisplayName;
            _objectGuid = objectGuid;

            // The browser must be chosen before the page is set, since
            // `ShowCachedDocumentationPage` does nothing without a browser.
            AddWebBrowser(bVerified);
            SetUriPage(uriPage);

            // With a URL the given mode decides: only `Normal` loads the page, every other mode
            // shows its status text instead.
            if (!string.IsNullOrEmpty(UriString))
            {
                ShowCachedDocumentationPage(docInfoMode, null);
            }
            else
            {
                // While documentation is being (re)created the view waits for the provider's
                // event; the handler detaches itself on the first event, and each such call adds
                // one more subscription.
                if ((_docInfoMode == DocumentationInfoMode.Creating) || (_docInfoMode == DocumentationInfoMode.Recreating))
                {
                    Common.LibraryDocumentationProvider.DocumentationCreated += OnDocumentationCreated;
                }

                // Shows the status page for the mode, e.g. the creating text, or an empty page for
                // modes without a text.
                ShowCachedDocumentationPage(_docInfoMode, null);
            }

            // Called after the mode was stored, so a previous on-demand state is cleared and the
            // refresh controls are hidden.
            UpdateControlStates();
        }

        private void SetUriPage(Uri uriPage)
        {
            // Support for page anchors:
            // ElreVia does not allows anchors in library paths (like *.htm#Chapter1).
            // % is mapped to # to support this...
            if (uriPage != null)
            {
                // Every '%' in the URL text becomes '#', so for example a path ending in
                // "page.htm%Chapter1" is loaded as "page.htm#Chapter1".
                UriString = uriPage.ToString().Replace('%', '#');
            }
            else
            {
                // An empty string rather than null marks "no page", so callers only need
                // `IsNullOrEmpty`.
                UriString = string.Empty;
            }
        }

        /// <summary>
        /// Set only by `SetUriPage`; after the first `SetUriPage` call it is never null.
        /// </summary>
        private string UriString { get; set; }

        /// <summary>
        /// Füllt das Ansichtsfenster mit der Kommentardarstellung des entsprechenden Objektes
        /// </summary>
        /// <param name="docuProperty">Dokumentationseigenschaft die als Vorlage dient.</param>
        /// <param name="stObjectName">Name des Objektes dessen Kommentar angezeigt werden soll.</param>
        /// <param name="bIsFolder">Wird angegeben, um welche Art des Objektes es sich handelt, da
        /// Ordner einen anderen Titel als andere Objekte bekommen.</param>
        /// <param name="bActivateJs">Zeigt an, ob sich der Inhalte in der Ansicht ergeben soll.</param>
        internal void Initialize(IDocumentationProperty docuProperty, string stObjectName, bool bIsFolder, bool bActivateJs)
        {
            // The JavaScript flag only selects which browser shows the page; the page itself is
            // built the same way.
            AddWebBrowser(bActivateJs);

            // The object name and documentation text are inserted verbatim, so any HTML in them is
            // rendered as markup; `DisplayHtml` removes script, embed, object and iframe elements
            // afterwards.
            LStringBuilder stInnerHtml = new LStringBuilder();
            stInnerHtml.AppendLine("<html>");
            stInnerHtml.AppendLine("<head>");
            stInnerHtml.AppendLine("<meta http-equiv='Content-Type' content='text/html; charset=UTF-8' />");
            stInnerHtml.AppendLine("</head>");
            stInnerHtml.AppendLine("<body>");
            stInnerHtml.AppendLine("<font face='Tahoma, Arial' size='-1'>");
            stInnerHtml.AppendLine("<p style='background-color:rgb(224,224,224)'>");
            // Folders get a localized title prefix before the bold name; other objects show the
            // bold name alone.
            if (bIsFolder)
            {
                stInnerHtml.AppendFormat("{0} <strong>{1}</strong>", APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FolderObjectTitle"), stObjectName);
            }
            else
            {
                stInnerHtml.AppendFormat("<strong>{0}</strong>", stObjectName);
            }
            stInnerHtml.AppendLine("</p>");
            stInnerHtml.AppendLine("<p>");
            // A null property gives an empty paragraph rather than an error.
            stInnerHtml.AppendLine((docuProperty != null) ? docuProperty.Documentation : string.Empty);
            stInnerHtml.AppendLine("</p>");
            stInnerHtml.AppendLine("</font>");
            stInnerHtml.AppendLine("</body>");
            stInnerHtml.AppendLine("</html>");

            DisplayHtml(stInnerHtml.ToString());
        }

        /// <summary>
        /// Zeigt eine Methodensignatur als Dokumentationsseite in der webbasierten Dokumentation an.
        /// </summary>
        /// <param name="signOrPropInfo">Objekt mitsamt Informationen aus der die Dokumentationseite erzeugt werden soll.</param>
        /// <param name="bActivateJs">Zeigt das die Methodendokumentation eine Methode mit implementierter
        /// Javascript Schnittstelle ist.</param>
        /// <param name="appGuid">Guid of the application containing the signature. This Guid is needed for the evaluating of the
        /// signature / variable addresses.</param>
        internal void Initialize(SignatureOrPropertyInfo signOrPropInfo, bool bActivateJs, Guid appGuid)
        {
            // A null argument is rejected before any browser is selected.
            if (signOrPropInfo == null)
            {
                throw new ArgumentNullException(nameof(signOrPropInfo));
            }

            // When both are set the signature wins and the property info is ignored.
            if (signOrPropInfo.Signature != null)
            {
                Initialize(signOrPropInfo.Signature, bActivateJs, appGuid);
            }
            else if (signOrPropInfo.PropertyInfo != null)
            {
                Initialize(signOrPropInfo.PropertyInfo, bActivateJs);
            }
            else
            {
                // Neither part set is treated as a missing argument too, so callers always get a
                // page or an exception.
                throw new ArgumentNullException("signOrVar");
            }
        }

        /// <summary>
        /// Zeigt eine Methodensignatur als Dokumentationsseite in der webbasierten Dokumentation an.
        /// </summary>
        /// <param name="signature">Methode mitsamt Informationen aus der die Dokumentationseite erzeugt werden soll.</param>
        /// <param name="bActivateJs">Zeigt das die Methodendokumentation eine Methode mit implementierter
        /// Javascript Schnittstelle ist.</param>
        /// <param name="appGuid">Guid of the application containing the signature. This Guid is needed for the evaluating of the
        /// signature / variable addresses.</param>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high",
          Justification = "Will be fixed with CDS-79074")]
        private void Initialize(ISignature signature, bool bActivateJs, Guid appGuid)
        {
            // Builds a header line, an optional comment paragraph and a variable table, then hands
            // the page to `DisplayHtml`.
            AddWebBrowser(bActivateJs);

            LStringBuilder stInnerHtml = new LStringBuilder();
            stInnerHtml.AppendLine("<html>");
            stInnerHtml.AppendLine("<head>");
            stInnerHtml.AppendLine("<meta http-equiv='Content-Type' content='text/html; charset=UTF-8' />");
            stInnerHtml.AppendLine("</head>");
            stInnerHtml.AppendLine("<body>");
            stInnerHtml.AppendLine("<font face='Tahoma, Arial' size='-1'>");
            stInnerHtml.AppendLine("<p style='background-color:rgb(224,224,224)'>");
            // The header starts with the POU type text, the visibility text and the bold original
            // name of the signature.
            stInnerHtml.AppendFormat("{0} {1} <strong>{2}</strong>", Common.GetPOUTypeString(signature),
                                                                     Common.GetVisibilityString(signature),
                                                                     signature.OrgName);

            // Only `ISignature2` exposes base and interface expressions; plain signatures get no
            // EXTENDS or IMPLEMENTS part.
            ISignature2 signature2 = signature as ISignature2;
            if (signature2 != null)
            {
                if (signature2.BaseExpression != null)
                {
                    stInnerHtml.AppendFormat(" EXTENDS <strong>{0}</strong>", ((IExprement)signature2.BaseExpression).ToString());
                }

                if (signature2.InterfaceExpressions != null)
                {
                    // The first interface gets the keyword and the rest are comma separated, e.g.
                    // interfaces I1 and I2 give " IMPLEMENTS <strong>I1</strong>,
                    // <strong>I2</strong>".
                    for (int i = 0; i < signature2.InterfaceExpressions.Length; i++)
                    {
                        if (i == 0)
                        {
                            stInnerHtml.AppendFormat(" IMPLEMENTS <strong>{0}</strong>", ((IExprement)signature2.InterfaceExpressions[i]).ToString());
                        }
                        else
                        {
                            stInnerHtml.AppendFormat(", <strong>{0}</strong>", ((IExprement)signature2.InterfaceExpressions[i]).ToString());
                        }
                    }

                }
            }

            // With the RETURN flag the first entry of `All` is taken as the return value and its
            // type is appended after a colon; the length check keeps an empty list from throwing.
            if (signature.GetFlag(SignatureFlag.RETURN) && signature.All.Length > 0)
            {
                stInnerHtml.AppendFormat(" : {0}", signature.All[0].Type);
            }
            stInnerHtml.AppendLine("</p>");

            // The documentation comment takes precedence; the normal comment is shown only when no
            // documentation comment exists, and never both.
            if (signature.HasAttribute("''DOCU__COMMENT") ||
                signature.HasAttribute("''NORMAL__COMMENT"))
            {
                stInnerHtml.AppendLine("<p>");
                if (signature.HasAttribute("''DOCU__COMMENT"))
                {
                    stInnerHtml.AppendLine(signature.GetAttributeValue("''DOCU__COMMENT"));
                }
                else if (signature.HasAttribute("''NORMAL__COMMENT"))
                {
                    stInnerHtml.AppendLine(signature.GetAttributeValue("''NORMAL__COMMENT"));
                }
                stInnerHtml.AppendLine("</p>");
            }

            {
                // variables table
                stInnerHtml.AppendLine("<p>");
                // The header row defines six columns: name, type, inherited from, address, initial
                // value and comment; each data row below must write its cells in that order.
                stInnerHtml.AppendLine("<table style='border:1px solid rgb(0,0,0); border-collapse:collapse'>");
                stInnerHtml.AppendLine("<tr>");
                stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnName + "</font></td>");
                stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnType + "</font></td>");
                stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnInheritedFrom + "</font></td>");
                stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnAddress + "</font></td>");
                stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnInitial + "</font></td>");
                stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; background-color:rgb(224,224,224); border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'>" + Strings.ColumnComment + "</font></td>");
                stInnerHtml.AppendLine("</tr>");

                // Four variable lists are filled, but only the last one (`unres_ovVars`) is used
                // for the table.
                Common.GetAllVariables(APEnvironment.LMServiceProvider.PreCompileService.GetPrecompileSetOfSignature(signature),
                                                            signature,
                                                            appGuid,
                                                            out IList<VariableInfo> unres_lvVarsOfAssociated,
                                                            out IList<VariableInfo> unres_pvVarsOfAssociated,
                                                            out IList<VariableInfo> unres_ivVars,
                                                            out IList<VariableInfo> unres_ovVars);

                // Rows follow the pin order computed for this signature, not the order of the
                // list.
                IEnumerable<VariableInfo> orderedVars = GraphicalLanguagePinOrdering.OrderVariables(signature, unres_ovVars);

                foreach (VariableInfo varInfo in orderedVars)
                {
                    IVariable variable = varInfo.Variable;
                    // The hiding check gets every hiding flag except `Documentation`; variables
                    // reported hidden under that mask get no row.
                    if (VisibilityUtil.IsHiddenVariable(signature, variable, 
                        ~GUIHidingFlags.Documentation)) // documentation table shows retain / persistent attributes
                    {
                        continue;
                    }

                    // variables, properties or enumerations
                    if (variable.GetFlag(VarFlag.LOCATED) ||
                        variable.GetFlag(VarFlag.DUMMY) ||
                        variable.GetFlag(VarFlag.RETAIN) ||
                        variable.GetFlag(VarFlag.PERSISTENT) ||
                        variable.GetFlag(VarFlag.ADVANCED_RETAIN) ||
                        variable.GetFlag(VarFlag.HIDDEN) ||
                        (signature.POUType == Operator.ENUM) ||  // enumerations
                        signature.GetFlag(SignatureFlag.PROPERTY))  // properties
                    {
                        stInnerHtml.AppendLine("<tr>");
                        stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><b>" + variable.OrgName + "</b></font></td>");

                        // The type cell stays empty when no display type is known.
                        string stType = string.Empty;
                        if (varInfo.DisplayType != null)
                        {
                            // For enumerations only the base type is printed, so the value list
                            // does not fill the cell.
                            IEnumType2 enumType2 = varInfo.DisplayType as IEnumType2;
                            if (enumType2 != null)
                            {
                                // bei Enums steht im Type die Liste der Werte, die ist aber für
                                // die Klassendokumentation unwichtig. Deshalb wird hier nur ENUM als Basisklasse angezeigt.
                                stType = enumType2.BaseType.ToString(); // "ENUM" bzw "ENUM : BYTE"
                            }
                            else
                            {
                                stType = varInfo.DisplayType.ToString();
                            }
                        }
                        stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + stType + "</font></td>");

                        // A null `InheritedFrom` concatenates as an empty string, giving an empty
                        // cell.
                        string stInheritedFrom = varInfo.InheritedFrom;
                        stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + stInheritedFrom + "</font></td>");

                        // Address, initial value and comment each fall back to an empty cell when
                        // null.
                        string stAddress = variable.Address != null ? variable.Address.ToString() : string.Empty;
                        stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + stAddress + "</font></td>");

                        string stInitial = variable.Initial != null ? variable.Initial.ToString() : string.Empty;
                        stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + stInitial + "</font></td>");

                        string stComment = variable.Comment != null ? variable.Comment.ToString() : string.Empty;
                        stInnerHtml.AppendLine("<td valign='top' style='padding-left:8px; padding-right:8px; border-bottom-style:solid; border-bottom-width:1px; border-bottom-color:rgb(192,192,192);'><font size='-1'><font size='-1'>" + stComment +"</font></td>");

                        stInnerHtml.AppendLine("</tr>");
                    }
                }
                // The table is closed even when no variable qualified, leaving just the header
                // row.
                stInnerHtml.AppendLine("</table>");
                stInnerHtml.AppendLine("</p>");
            }

            stInnerHtml.AppendLine("</font>");
            stInnerHtml.AppendLine("</body>");
            stInnerHtml.AppendLine("</html>");

            DisplayHtml(stInnerHtml.ToString());
        }

        /// <summary>
        /// Reached only through the public overload, which has already checked that the property
        /// info is non-null.
        /// </summary>
        private void Initialize(PropertyInfo propertyInfo, bool bActivateJs)
        {
            AddWebBrowser(bActivateJs);

            LStringBuilder stInnerHtml = new LStringBuilder();
            stInnerHtml.AppendLine("<html>");
            stInnerHtml.AppendLine("<head>");
            stInnerHtml.AppendLine("<meta http-equiv='Content-Type' content='text/html; charset=UTF-8' />");
            stInnerHtml.AppendLine("</head>");
            stInnerHtml.AppendLine("<body>");
            stInnerHtml.AppendLine("<font face='Tahoma, Arial' size='-1'>");

            // `Trim` drops the blank left when the visibility text is empty, so "GET " becomes
            // "GET"; the same holds for the setter.
            string stGetterInfo = string.Empty;
            if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET))
            {
                stGetterInfo = ("GET " + Common.GetVisibilityString(propertyInfo.GetterVisibility)).Trim();
            }

            string stSetterInfo = string.Empty;
            if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
            {
                stSetterInfo = ("SET " + Common.GetVisibilityString(propertyInfo.SetterVisibility)).Trim();
            }

            // Accessors are combined in brackets, e.g. getter and setter both present give "(GET,
            // SET)"; neither present leaves the emphasis empty.
            string stPropertyInfo;
            if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET) &&
                propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
            {
                stPropertyInfo = "(" + stGetterInfo + ", " + stSetterInfo + ")";
            }
            else if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_GET))
            {
                stPropertyInfo = "(" + stGetterInfo + ")";
            }
            else if (propertyInfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_SET))
            {
                stPropertyInfo = "(" + stSetterInfo + ")";
            }
            else
            {
                stPropertyInfo = string.Empty;
            }

            stInnerHtml.AppendLine("<p style='background-color:rgb(224,224,224)'>");
            // Header line: keyword, bold original name, type and the accessor summary in italics.
            stInnerHtml.AppendFormat("PROPERTY <strong>{0}</strong>: {1} <em>{2}</em>", 
                                                                                        propertyInfo.Variable.OrgName, 
                                                                                        propertyInfo.Variable.Type,
                                                                                        stPropertyInfo);
            stInnerHtml.AppendLine("</p>");

            // Same comment rule as for signatures: the documentation comment first, otherwise the
            // normal comment.
            if (propertyInfo.Variable.HasAttribute("''DOCU__COMMENT") ||
                propertyInfo.Variable.HasAttribute("''NORMAL__COMMENT"))
            {
                stInnerHtml.AppendLine("<p>");
                if (propertyInfo.Variable.HasAttribute("''DOCU__COMMENT"))
                {
                    stInnerHtml.AppendLine(propertyInfo.Variable.GetAttributeValue("''DOCU__COMMENT"));
                }
                else if (propertyInfo.Variable.HasAttribute("''NORMAL__COMMENT"))
                {
                    stInnerHtml.AppendLine(propertyInfo.Variable.GetAttributeValue("''NORMAL__COMMENT"));
                }
                stInnerHtml.AppendLine("</p>");
            }

            stInnerHtml.AppendLine("</font>");
            stInnerHtml.AppendLine("</body>");
            stInnerHtml.AppendLine("</html>");

            DisplayHtml(stInnerHtml.ToString());
        }

        /// <summary>
        /// Prepares a blank page with a refresh button instead of asking the provider now; the
        /// actual request happens in `OnRefreshDocu_Click`.
        /// </summary>
        internal void InitializeOnDemand(Version versionExisting, 
                                string displayName, 
                                Guid objectGuid,
                                ILibraryDocumentationProvider libDocProvider, 
                                bool verified, 
                                bool forceCreation)
        {
            // The browser kind follows `verified`; without a browser the mode, label and stored
            // configuration keep their previous values.
            AddWebBrowser(verified);

            if (BrowserAvailable)
            {
                // Set OnDemand Mode
                _docInfoMode = DocumentationInfoMode.OnDemand;

                _lbRefreshDocu.Text = Strings.LibraryDocumentationOnDemand;

                // Replaces any earlier configuration; all values are used unchanged by the refresh
                // click.
                _config = new OnDemandConfiguration()
                {
                    Version = versionExisting,
                    DisplayName = displayName,
                    ObjectGuid = objectGuid,
                    Provider = libDocProvider,
                    Verified = verified,
                    ForceCreation = forceCreation
                };

                UpdateControlStates();
            }
        }

        /// <summary>
        /// Must be called after every change of `_docInfoMode`; it sets the visibility of the
        /// refresh label, refresh button and back button.
        /// </summary>
        private void UpdateControlStates()
        {
            if (_docInfoMode == DocumentationInfoMode.OnDemand)
            {
                _lbRefreshDocu.Visible = true;
                _btnRefreshDocu.Visible = true;
                _btnRefreshDocu.Enabled = true;
                _buttonBack.Visible = false;
                // Entering on-demand mode enables the refresh button, hides the back button and
                // blanks the page.
                _webBrowser?.LoadHtml(string.Empty);
            }
            else
            {
                // Outside on-demand mode only the refresh controls are hidden; the back button is
                // then driven by `OnLoadingStateChanged`.
                _lbRefreshDocu.Visible = false;
                _btnRefreshDocu.Visible = false;
            }
        }

        /// <summary>
        /// Borderless, zero-sized, minimized host that takes a browser control while it is being
        /// closed and shuts itself down after its timer fires.
        /// </summary>
        class WorkaroundForClosingParkingWindowForm : Form
        {
            private readonly Timer _assureShutdownTimer = new Timer();

            internal WorkaroundForClosingParkingWindowForm() : base()
            {
                Size = new Size(0, 0);
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Minimized;
                ShowInTaskbar = false;
            }

            /// <summary>
            /// The timer starts when the form loads; the first tick after 5000 ms closes the form.
            /// </summary>
            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);

                _assureShutdownTimer.Interval = 5000;
                _assureShutdownTimer.Start();
                _assureShutdownTimer.Tick += (s, ev) => { Close(); };
            }

            /// <summary>
            /// Stops the timer so that no further tick calls `Close` again.
            /// </summary>
            protected override void OnClosing(CancelEventArgs e)
            {
                _assureShutdownTimer.Stop();
            }

            /// <summary>
            /// Adding the control re-parents it, which takes it out of the view's panel.
            /// </summary>
            internal void Add(Control c)
            {
                Controls.Add(c);
            }
        }

        /// <summary>
        /// Requests on-demand documentation from the stored provider and reloads the view in Normal
        /// mode.
        /// </summary>
        private void OnRefreshDocu_Click(object sender, EventArgs e)
        {
            if (_config != null)
            {
                // Shows the creating text and disables the button while the request runs;
                // `UpdateControlStates` at the end re-enables it only if the view is still in
                // on-demand mode.
                _lbRefreshDocu.Text = Strings.LibraryDocumentationCreating + "..";
                _btnRefreshDocu.Enabled = false;

                IProgressCallback progressCallback = null;
                Cursor oldCursor = Cursor.Current;

                // Without a provider nothing is requested; the label keeps the creating text and
                // the final state update re-enables the button.
                if (_config.Provider != null)
                {
                    try
                    {
                        // Starts the host's progress display and a wait cursor around the call to
                        // the provider.
                        progressCallback = APEnvironment.Engine.StartLengthyOperation();
                        progressCallback.NextTask(Strings.LibraryDocumentationCreating, -1, string.Empty);
                        this.Cursor = Cursors.WaitCursor;
                        // The provider call runs on the UI thread, so the view is blocked until it
                        // returns or throws.
                        Uri uri = _config.Provider.GetLibraryDocumentation(_config.DisplayName, 
                                                                            _config.ObjectGuid,
                                                                            _config.ForceCreation, 
                                                                            progressCallback);
                        // On success the view is re-initialized with the returned URL in Normal
                        // mode, which loads the page and hides the refresh controls.
                        Initialize(DocumentationInfoMode.Normal, _config.Version, _config.DisplayName, _config.ObjectGuid, uri, _config.Verified);
                        _docInfoMode = DocumentationInfoMode.Normal;
                    }
                    catch (Exception ex)
                    {
                        // On failure the mode stays on-demand and the label shows the error text;
                        // the state update below blanks the page and re-enables the button for
                        // another try.
                        _lbRefreshDocu.Text = string.Format(Strings.LibraryDocumentationCannotShow, ex.Message); // OK; Inform user
                    }
                    finally
                    {
                        // Done in `finally` so that the progress display ends and the cursor is
                        // restored whether or not the call succeeded.
                        if (progressCallback != null)
                        {
                            progressCallback.Finish();
                        }
                        this.Cursor = oldCursor;
                    }
                }
            }

            // Runs in every case, including when no configuration exists.
            UpdateControlStates();
        }

        /// <summary>
        /// Zeigt einen Html-Quelltext in der Ansicht an
        /// </summary>
        private void DisplayHtml(string stHtml)
        {
            // Without a browser, generated pages are silently dropped.
            if (_webBrowser == null)
            {
                return;
            }

            // Script und Embedded-Elemente raus (die können ActiveX enthalten)
            stHtml = Sanitize(stHtml, "script", false);
            stHtml = Sanitize(stHtml, "embed", false);
            stHtml = Sanitize(stHtml, "object", true);
            stHtml = Sanitize(stHtml, "iframe", true);

            _webBrowser.LoadHtml(stHtml);
        }

        /// <summary>
        /// Repeatedly removes the first occurrence of the tag, from its opening "&lt;tag" up to the
        /// start of its closing "&lt;/tag", until nothing more matches or no end can be found.
        /// </summary>
        private string Sanitize(string stHtml, string stTag, bool bEndTagRequired)
        {
            System.Diagnostics.Debug.Assert(stHtml != null);

            while (true)
            {
                // Case-insensitive prefix search, so any tag name starting with the given name
                // matches as well.
                int iBegin = stHtml.IndexOf("<" + stTag, System.StringComparison.OrdinalIgnoreCase);
                if (iBegin < 0)
                    break;

                // The closing tag is searched only after the opening one.
                int iEnd = stHtml.IndexOf("</" + stTag, iBegin + 1, System.StringComparison.OrdinalIgnoreCase);
                // Fallback end just after the next '>', e.g. "a<embed src=x>b" loses "<embed
                // src=x>" and becomes "ab"; with no '>' the result is -1 + 1 = 0.
                if (iEnd == -1 && !bEndTagRequired)
                    iEnd = stHtml.IndexOf('>', iBegin + 1) + 1;

                // An end of -1 or 0 cannot lie after the start, so the loop ends and the string is
                // returned with that occurrence left in place.
                if (iEnd <= iBegin)
                    break;

                // The removed range stops before "</", e.g. "a<iframe src=x>b</iframe>c" becomes
                // "a</iframe>c"; the remaining text no longer starts with "<iframe" and is not
                // matched again.
                stHtml = stHtml.Remove(iBegin, iEnd - iBegin);
            }
            return stHtml;
        }

        #endregion

        #region ----- IGenericInterfaceExtensionProvider implementation -----------------------------------------

        /// <summary>
        /// Determines if the given command is usable within the current document.
        /// </summary>
        /// <param name="commandGuid">Standard command which should be checked.</param>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Only copy and select-all are reported as executable; this does not depend on whether
            // a browser exists.
            if (commandGuid == GUID_EDITCOPY)
            {
                return true;
            }

            if (commandGuid == GUID_EDITSELECTALL)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Execute the given command.
        /// </summary>
        /// <param name="commandGuid">Standard command to be executed.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Without a browser both commands are ignored.
            if (_webBrowser == null)
            {
                return;
            }

            if (commandGuid == GUID_EDITCOPY)
            {
                _webBrowser.Copy();
            }
            else if (commandGuid == GUID_EDITSELECTALL)
            {
                _webBrowser.SelectAll();
            }
        }

        /// <summary>
        /// Forwarded to the base provider; not supported without one.
        /// </summary>
        /// <param name="stEvent">Name of the event.</param>
        /// <param name="callback">Callback to attach.</param>
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            // Event handling is entirely delegated to the base provider.
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Forwarded to the base provider; not supported without one.
        /// </summary>
        /// <param name="stEvent">Name of the event.</param>
        /// <param name="callback">Callback to detach.</param>
        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Forwarded to the base provider; not supported without one.
        /// </summary>
        /// <param name="stEvent">Name of the event.</param>
        /// <param name="eventData">Data of the event.</param>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Determines if the given function is available within the current view.
        /// </summary>
        /// <param name="stFunction">Name of the function to be checked. Names are case-sensitive.</param>
        public bool IsFunctionAvailable(string stFunction)
        {
            // Only these two names are supported; string equality here is ordinal and
            // case-sensitive.
            if (stFunction == null)
            {
                throw new ArgumentNullException(nameof(stFunction));
            }

            // Supported "overrides" (because of different implementation)
            if ((stFunction == "CanExecuteStandardCommand") ||
                (stFunction == "ExecuteStandardCommand"))
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Call the function.
        /// </summary>
        /// <param name="stFunction">Name of the function which should be executed. Function names are case-sensitive.</param>
        /// <param name="functionData">Data passed to the function.</param>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException(nameof(stFunction));
            }

            if (functionData == null)
            {
                throw new ArgumentNullException(nameof(functionData));
            }

            // The result always has an "Output" root; it stays empty for `ExecuteStandardCommand`
            // and for unknown function names.
            XmlDocument returnVal = new XmlDocument();
            returnVal.AppendChild((XmlNode)returnVal.CreateElement("Output"));

            switch (stFunction)
            {
                case "CanExecuteStandardCommand":
                    // Expects a "commandGuid" child element under the root; a missing element
                    // makes the indexer return null and an invalid text makes the Guid constructor
                    // throw.
                    Guid commandGuid = new Guid(functionData.DocumentElement["commandGuid"].InnerText);
                    // The boolean is written in XML form, "true" or "false".
                    returnVal.DocumentElement.InnerText = XmlConvert.ToString(CanExecuteStandardCommand(commandGuid));
                    break;

                case "ExecuteStandardCommand":
                    Guid commandGuid2 = new Guid(functionData.DocumentElement["commandGuid"].InnerText);
                    ExecuteStandardCommand(commandGuid2);
                    break;
            }

            return returnVal;
        }
        #endregion

        #region ----- internals ---------------------------------------------------------------------------------

        /// <summary>
        /// Zeigt die Dokumentationsseite oder eine Statusmeldung zur Dokumentation an.
        /// </summary>
        /// <param name="docInfoMode">Information zur Dokumentation, die angezeigt werden soll.</param>
        /// <param name="stAlternativeMessage">Fehlermeldung, die bei einem Erstellungsfehler angezeigt wird.</param>
        internal void ShowCachedDocumentationPage(DocumentationInfoMode docInfoMode, string stAlternativeMessage)
        {
            // Nothing is shown when the browser is missing or already disposed.
            if (_webBrowser == null || _webBrowser.IsDisposed)
            {
                return;
            }

            // A URL is loaded only in Normal mode; every other mode, or an empty URL, produces a
            // generated status page.
            if (!string.IsNullOrEmpty(UriString) && docInfoMode == DocumentationInfoMode.Normal)
            {
                _webBrowser.Load(UriString);
            }
            else
            {
                // A null message becomes empty so that the format call for the error text still
                // works.
                if (stAlternativeMessage == null)
                {
                    stAlternativeMessage = string.Empty;
                }

                LStringBuilder stInnerHtml = new LStringBuilder();
                stInnerHtml.AppendLine("<html>");
                stInnerHtml.AppendLine("<body>");
                stInnerHtml.AppendLine("<font face='Tahoma, Arial' size='-1'>");

                // Modes without a case (Normal without a URL, OnDemand and any others) give a page
                // with an empty body.
                switch (docInfoMode)
                {
                    case DocumentationInfoMode.Creating:
                    case DocumentationInfoMode.Recreating:
                        stInnerHtml.AppendLine("<p style='color:blue'><i>");
                        stInnerHtml.AppendLine(Strings.LibraryDocumentationCreating);
                        stInnerHtml.AppendLine("</i></p>");
                        break;
                    case DocumentationInfoMode.NoDocumentation:
                        stInnerHtml.AppendLine("<p>");
                        stInnerHtml.AppendLine(Strings.LibraryDocumentationMissing);
                        stInnerHtml.AppendLine("</p>");
                        break;
                    case DocumentationInfoMode.UpdateImpossibleNewerLibrary:
                        stInnerHtml.AppendLine("<p>");
                        // The version stored by the library `Initialize` is inserted into the
                        // localized text.
                        stInnerHtml.AppendLine(string.Format(Strings.UpdateImpossibleNewerLibrary, _versionExisting));
                        stInnerHtml.AppendLine("</p>");
                        break;
                    case DocumentationInfoMode.CreationError:
                        stInnerHtml.AppendLine("<p>");
                        stInnerHtml.AppendLine(string.Format(Strings.LibraryDocumentationCannotShow, stAlternativeMessage));
                        stInnerHtml.AppendLine("</p>");
                        break;
                    default:
                        break;
                }

                stInnerHtml.AppendLine("</font>");
                stInnerHtml.AppendLine("</body>");
                stInnerHtml.AppendLine("</html>");

                _webBrowser.LoadHtml(stInnerHtml.ToString());
            }
        }

        /// <summary>
        /// Das Event wird abgefeuert, wenn das DokumentErstellungsWzd eine neue Doku angelegt hat
        /// </summary>
        /// <param name="sender">Wird nicht ausgewertet.</param>
        /// <param name="e">Wird verwendet um festzustellen, ob ein Fehler in der Doku aufgetreten ist.</param>
        public void OnDocumentationCreated(object sender, LibraryDocumentationEventArgs e)
        {
            // The handler unsubscribes before doing anything else, so one subscription handles
            // exactly one event.
            ILibraryDocumentationProvider libDocProvider = Common.LibraryDocumentationProvider;
            libDocProvider.DocumentationCreated -= OnDocumentationCreated;

            switch (e.Status)
            {
                case DocumentationCreationStatus.Completed:
                    bool bNoDocumentaion;
                    Version versionExisting;
                    // Asks the provider again using the name and guid stored by `Initialize`; the
                    // returned URL replaces the current one.
                    Uri uri = libDocProvider.TryGetLibraryDocumentation(_stDisplayName,
                                                                        _objectGuid,
                                                                        out bNoDocumentaion,
                                                                        out versionExisting);
                    SetUriPage(uri);

                    // The missing-documentation text is shown only when the provider reports none
                    // and no URL came back; otherwise Normal mode is shown, which is an empty page
                    // if the URL is empty.
                    if (bNoDocumentaion && string.IsNullOrEmpty(UriString))
                    {
                        ShowCachedDocumentationPage(DocumentationInfoMode.NoDocumentation, null);
                    }
                    else
                    {
                        ShowCachedDocumentationPage(DocumentationInfoMode.Normal, null);
                    }
                    break;

                case DocumentationCreationStatus.Failed:
                    // The event's message is inserted into the localized error text.
                    ShowCachedDocumentationPage(DocumentationInfoMode.CreationError, e.Message);
                    break;
                default:
                    break;
            }
        }

        private void OnLoadingStateChanged(object sender, WBILoadingStateChangedEventArgs args)
        {
            // In on-demand mode loading events are ignored, so the back button stays hidden.
            if (_docInfoMode == DocumentationInfoMode.OnDemand)
            {
                return;
            }

            // The event may arrive off the UI thread, so the button update is marshalled; without
            // browser integration nothing happens.
            APEnvironment.WebBrowserIntegrationOrNull?.InvokeOnUiThreadIfRequired(this, () =>
            {
                _buttonBack.Visible = args.CanGoBack;
            });
        }

        #endregion

        #region ----- events ------------------------------------------------------------------------------------

        /// <summary>
        /// Zurück-Schaltknopf gedrückt
        /// </summary>
        /// <param name="sender">Wird nicht ausgewertet.</param>
        /// <param name="e">Wird nicht ausgewertet.</param>
        private void OnBackClick(object sender, EventArgs e)
        {
            // Navigates back in the active browser's history, if one exists.
            _webBrowser?.Back();
        }
        #endregion

        #region ----- windows designer generated code -----------------------------------------------------------

        /// <summary>
        /// Bereinigt alle verwendeten Ressourcen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components are disposed here; the browsers are released in
            // `OnHandleDestroyed`.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Der Designer unterstützt dieses Control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentationView));
            this._buttonBack = new System.Windows.Forms.Button();
            this._panelBrowser = new System.Windows.Forms.Panel();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._btnRefreshDocu = new System.Windows.Forms.Button();
            this._lbRefreshDocu = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _buttonBack
            // 
            resources.ApplyResources(this._buttonBack, "_buttonBack");
            this._buttonBack.BackColor = System.Drawing.Color.Transparent;
            this._buttonBack.Name = "_buttonBack";
            this._toolTip.SetToolTip(this._buttonBack, resources.GetString("_buttonBack.ToolTip"));
            this._buttonBack.UseVisualStyleBackColor = false;
            this._buttonBack.Click += new System.EventHandler(this.OnBackClick);
            // 
            // _panelBrowser
            // 
            resources.ApplyResources(this._panelBrowser, "_panelBrowser");
            this._panelBrowser.Name = "_panelBrowser";
            // 
            // _toolTip
            // 
            this._toolTip.AutomaticDelay = 400;
            // 
            // _btnRefreshDocu
            // 
            this._btnRefreshDocu.BackColor = System.Drawing.Color.Transparent;
            this._btnRefreshDocu.Image = global::PELTELOR.ElreVia.LibManEditor.Strings.RefreshDocu;
            resources.ApplyResources(this._btnRefreshDocu, "_btnRefreshDocu");
            this._btnRefreshDocu.Name = "_btnRefreshDocu";
            this._btnRefreshDocu.UseVisualStyleBackColor = false;
            this._btnRefreshDocu.Click += new System.EventHandler(this.OnRefreshDocu_Click);
            // 
            // _lbRefreshDocu
            // 
            resources.ApplyResources(this._lbRefreshDocu, "_lbRefreshDocu");
            this._lbRefreshDocu.BackColor = System.Drawing.Color.White;
            this._lbRefreshDocu.Name = "_lbRefreshDocu";
            // 
            // DocumentationView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._lbRefreshDocu);
            this.Controls.Add(this._btnRefreshDocu);
            this.Controls.Add(this._buttonBack);
            this.Controls.Add(this._panelBrowser);
            this.Name = "DocumentationView";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

        #region ----- data members ------------------------------------------------------------------------------
        /// <summary>
        /// Designer container; it owns the tooltip and is disposed in `Dispose`.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _buttonBack;
        /// <summary>
        /// Host panel that holds at most one browser control at a time, managed by `AddWebBrowser`.
        /// </summary>
        private System.Windows.Forms.Panel _panelBrowser;
        private System.Windows.Forms.ToolTip _toolTip;
        /// <summary>
        /// The refresh button and label are visible only in on-demand mode, as set by
        /// `UpdateControlStates`.
        /// </summary>
        private System.Windows.Forms.Button _btnRefreshDocu;
        private System.Windows.Forms.Label _lbRefreshDocu;
        #endregion
    }
    #endregion
}
