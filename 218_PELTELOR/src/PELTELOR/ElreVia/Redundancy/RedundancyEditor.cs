/*
 * Hosts a tabbed document editor for a redundancy object. The tabs are gathered from several
 * sources: its own communication, settings and registered-areas pages, selected pages of a direct
 * communication editor for the linked device object, and pages from each registered redundancy
 * page factory. The pages are filtered and ordered by the object's allowed-page list. Reload is
 * the central path: it saves pending edits, disposes the old editors, builds either a plain
 * TabControl or a VerticalTabControl inside a panel, and fills it again. The redundancy and device
 * meta objects are cached in two fields; Save writes them back and clears both. Option events, tab
 * switches and online state changes lead into Reload, Save, page visibility updates and the
 * recursive locking of page controls while online.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceCommunicationEditor;

namespace PELTELOR.ElreVia.Redundancy
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_obj_redundancy.htm")]
    public partial class RedundancyEditor : UserControl, IEditor, IEditorView, IRedundancyEditorFrame, IEditorFrameBase, INotifyOnVisibilityChanged, IHasOnlineMode2
    {
        #region static constants

        /// <summary>
        /// Factory looked up in GetDeviceObjectToRead and GetDeviceObjectToModify to create the
        /// device object when the one the redundancy object points to does not exist in the
        /// project.
        /// </summary>
        private static readonly Guid GUID_DEVICEOBJECTFACTORY =
            new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}"); // _guidObjFactoryDev__ from basedevicelibrary
        /// <summary>
        /// Passed as the fifth element of the device factory's argument array, after type, id,
        /// version and an empty string.
        /// </summary>
        private static readonly string CREATEDEVFLAG_HIDDEN = "2";
        /// <summary>
        /// Allowed-page entry that SortEditorPages and CheckPageAppearance treat as an alias for
        /// RedundancyCommunicationPage.PAGE_IDENTIFIER, so an allowed list containing this exact,
        /// case-sensitive value admits the redundancy communication page.
        /// </summary>
        private static readonly string COMMUNICATIONPAGE_IDENTIFIER = "CommunicationPage";
        /// <summary>
        /// Together with the next three identifiers, this decides which device communication editor
        /// pages Reload keeps; every other page of that editor is dropped. TriggerActivePathChanged
        /// checks the same four identifiers.
        /// </summary>
        private static readonly string LOGGERPAGE_IDENTIFIER = "LoggerPage";
        private static readonly string UPDOWNLOADPAGE_IDENTIFIER = "UpDownloadPage";
        private static readonly string APPLICATIONPAGE_IDENTIFIER = "ApplicationsPage";
        private static readonly string PLCSHELLPAGE_IDENTIFIER = "PLCShellPage";

        #endregion

        #region private fields

        /// <summary>
        /// Cached meta object of the edited redundancy object, either read-only or modifiable. Save
        /// and SetObject set it to null, so the next GetObjectToRead or GetObjectToModify fetches
        /// it again from the object manager.
        /// </summary>
        private IMetaObject _metaObject = null;
        /// <summary>
        /// Cached meta object of the device referenced by the redundancy object's DeviceObjectGuid.
        /// It is filled by the GetDeviceObject methods, and Save writes it back when it is
        /// modifiable and then clears it.
        /// </summary>
        private IMetaObject _metaObjectDev = null;
        /// <summary>
        /// Last value of the UseClassicComPage option seen by this editor; CheckReload compares it
        /// with the current value to decide whether to rebuild.
        /// </summary>
        private bool _bUseClassicComPage;
        /// <summary>
        /// Value that CheckReload compares with the UseHorizontalTabPages option. It starts at
        /// false and is only updated inside CheckReload.
        /// </summary>
        private bool _bShowClassicDeviceEditor;
        /// <summary>
        /// Becomes true at the end of the first Reload. After that, every tab control that Reload
        /// creates is passed to the DPI adapter.
        /// </summary>
        private bool _bFirstReloadDone = false;
        /// <summary>
        /// Online state set by the host through the OnlineState property. Any OnlineApplication
        /// other than Guid.Empty is treated as online when page controls are locked.
        /// </summary>
        private OnlineState _onlineState;
        /// <summary>
        /// Stays at -1 until SetObject gives the editor its target.
        /// </summary>
        private int _nProjectHandle = -1;
        private Guid _objectGuid = Guid.Empty;
        private bool _bVisible = true;
        /// <summary>
        /// Maps each control that online mode disabled to its Enabled value from before, so going
        /// offline can restore it. DoOnlineStatePages empties it after an offline pass.
        /// </summary>
        private Hashtable _htControlState = new Hashtable();
        /// <summary>
        /// Editors that currently contribute pages. Reload rebuilds the list, and Save, visibility
        /// changes, selection and online locking all walk it.
        /// </summary>
        private EditorList _editorList = new EditorList();
        /// <summary>
        /// Pages that were actually added as tabs, in tab order; the Pages property returns a copy
        /// of this list.
        /// </summary>
        private LList<IEditorPage> _visiblePages = new LList<IEditorPage>();
        /// <summary>
        /// Maps each tab whose page implements IVisibleEditor to that page, so
        /// UpdateComponentVisibility can hide every page except the selected one.
        /// </summary>
        private LDictionary<TabPage, IVisibleEditor> _visibleComponents = new LDictionary<TabPage, IVisibleEditor>();

        #endregion

        #region Construction/Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="RedundancyEditor"/> class.
        /// </summary>
        public RedundancyEditor()
        {
            // Creates the plain tab control and the panel for the vertical layout; Reload may
            // later replace the tab control with another instance.
            InitializeComponent();
        }

        /// <summary>
        /// See <see cref="Object"></see>.
        /// </summary>
        /// <param name="obj">See <see cref="Object"></see>.</param>
        /// <returns>See <see cref="Object"></see>.</returns>
        public override bool Equals(Object obj)
        {
            // Two editors are equal when they target the same project handle and object GUID,
            // whatever pages they have loaded; an object of any other type gives false.
            RedundancyEditor editor = obj as RedundancyEditor;

            if (editor != null)
            {
                return this._nProjectHandle == editor._nProjectHandle && this._objectGuid == editor._objectGuid;
            }

            return false;
        }

        /// <summary>
        /// See <see cref="Object"></see>.
        /// </summary>
        /// <returns>See <see cref="Object"></see>.</returns>
        public override int GetHashCode()
        {
            // XOR of both hashes, so editors that Equals treats as equal also get the same hash
            // code.
            return this._nProjectHandle.GetHashCode() ^ this._objectGuid.GetHashCode();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.UserControl.Load"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Records the option at load time so that later option events trigger a reload only
            // when the value really changed.
            _bUseClassicComPage = OptionsHelper.UseClassicComPage;

            // Any option that is created, changed or deleted runs CheckReload. The handlers are
            // detached again in OnHandleDestroyed so the option storage stops calling this control
            // once its handle is gone.
            APEnvironment.OptionStorage.OptionCreated += OnOptionCreated;
            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
            APEnvironment.OptionStorage.OptionDeleted += OnOptionDeleted;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.HandleDestroyed"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Undoes the three subscriptions made in OnLoad, in the same order.
            APEnvironment.OptionStorage.OptionCreated -= OnOptionCreated;
            APEnvironment.OptionStorage.OptionChanged -= OnOptionChanged;
            APEnvironment.OptionStorage.OptionDeleted -= OnOptionDeleted;

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// The three option handlers all lead to CheckReload, which reads only the two options it
        /// tracks and ignores everything else.
        /// </summary>
        private void OnOptionCreated(object sender, OptionEventArgs e)
        {
            CheckReload();
        }

        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            CheckReload();
        }

        private void OnOptionDeleted(object sender, OptionEventArgs e)
        {
            CheckReload();
        }

        /// <summary>
        /// Rebuilds only when either tracked option differs from its stored value. Because the
        /// stored orientation value starts at false, the first option event while horizontal tabs
        /// are enabled causes one reload even if nothing relevant changed.
        /// </summary>
        private void CheckReload()
        {
            bool bNewValue = OptionsHelper.UseClassicComPage;
            bool bNewView = OptionsHelper.UseHorizontalTabPages;
            if (bNewValue != _bUseClassicComPage || bNewView != _bShowClassicDeviceEditor)
            {
                _bUseClassicComPage = bNewValue;
                _bShowClassicDeviceEditor = bNewView;
                Reload();
            }
        }

        #endregion

        #region IRedundancyEditorFrame

        /// <summary>
        /// Called if visibility changed.
        /// </summary>
        /// <param name="bVisible">visible.</param>
        public void OnVisibilityChanged(bool bVisible)
        {
            _bVisible = bVisible;

            // Identifies the selected tab's page so that, while the control is visible, only that
            // page is left visible.
            IEditorPage activePage = null;

            // The tab control can be disposed during a rebuild, so it is only read while it is
            // still alive.
            if (_tabControl != null && !_tabControl.IsDisposed)
            {
                TabPage page = _tabControl.SelectedTab;

                if (page != null)
                {
                    activePage = page.Tag as IEditorPage;
                }
            }

            // Updates each editor and its pages. An exception for one editor is swallowed so the
            // remaining editors are still updated.
            foreach (EditorInfo info in _editorList)
            {

                try
                {
                    IVisibleEditor visibleEditor = null;

                    // Editor-level hidden flags simply follow the control's own visibility.
                    if (info.BaseDeviceEditor != null)
                    {
                        visibleEditor = info.BaseDeviceEditor as IVisibleEditor;
                    }

                    if (visibleEditor != null)
                    {
                        visibleEditor.IsHidden = !bVisible;
                    }

                    // When there is no redundancy editor, visibleEditor still refers to the device
                    // editor, which then receives the same value a second time.
                    if (info.BaseRedundancyEditor != null)
                    {
                        visibleEditor = info.BaseRedundancyEditor as IVisibleEditor;
                    }

                    if (visibleEditor != null)
                    {
                        visibleEditor.IsHidden = !bVisible;
                    }

                    if (info.Pages != null)
                    {
                        foreach (IEditorPage page in info.Pages)
                        {
                            IVisibleEditor visibleEditor2 = page as IVisibleEditor;

                            if (visibleEditor2 != null)
                            {
                                // Example: control visible and this page selected gives IsHidden
                                // false; control visible and another tab selected gives true;
                                // control hidden gives true for every page.
                                visibleEditor2.IsHidden = page != activePage || !bVisible;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Enables the notification of visibility changes.
        /// </summary>
        public void EnableVisibilityChangeNotification()
        {
        }

        /// <summary>
        /// Gets the object to modify.
        /// </summary>
        /// <returns>Meta Object to Modify.</returns>
        public IMetaObject GetObjectToModify()
        {
            // Returns null once the object no longer exists in the project, so callers must handle
            // null.
            if (!APEnvironment.ObjectMgr.ExistsObject(this._nProjectHandle, this._objectGuid))
            {
                return null;
            }

            // A cached read-only object is replaced by a modifiable one; a cached object that is
            // already modifiable is reused.
            if (_metaObject == null || !_metaObject.IsToModify)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(this._nProjectHandle, this._objectGuid);
            }

            return _metaObject;
        }

        /// <summary>
        /// Gets the object to read.
        /// </summary>
        /// <returns>Meta Object to Read.</returns>
        public IMetaObject GetObjectToRead()
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(this._nProjectHandle, this._objectGuid))
            {
                return null;
            }

            // Any cached object is returned as it is, whether it was opened for reading or for
            // modifying.
            if (_metaObject == null)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectHandle, this._objectGuid);
            }

            return _metaObject;
        }

        /// <summary>
        /// Gets the object GUID.
        /// </summary>
        /// <value>The object GUID.</value>
        public Guid ObjectGuid
        {
            get 
            { 
                return _objectGuid; 
            }
        }

        /// <summary>
        /// Gets the handle of the project that contains the current object.
        /// </summary>
        /// <value>The project handle.</value>
        public int ProjectHandle
        {
            get
            {
                return _nProjectHandle;
            }
        }

        /// <summary>
        /// Reload all pages.
        /// </summary>
        public void Reload()
        {
            // Hidden during the rebuild and shown again at the end, after the finally block.
            this.Visible = false;

            // Remembered so the same tab position can be selected again after the rebuild, as long
            // as the new tab list is long enough.
            int iSelectedIndex = _tabControl.SelectedIndex;
            
            // Commits pending edits and clears both meta object caches, so the new editors work on
            // freshly read objects.
            Save(true);

            // dispose old editors
            foreach (EditorInfo info in _editorList)
            {
                if (info.Pages != null)
                {
                    foreach (IEditorPage page in info.Pages)
                    {
                        page.Control.Dispose();
                    }

                }
            }

            // Both possible containers are detached here; the branch below adds back the one that
            // matches the chosen orientation.
            this.Controls.Remove(_tabControl);
            this.Controls.Remove(_pnlVerticalTabControl);

            try
            {
                if (_tabControl != null && !_tabControl.IsDisposed)
                {
                    _tabControl.TabPages.Clear();
                }

                // Horizontal tabs use a TabControl placed directly on this control; otherwise a
                // VerticalTabControl is hosted inside the panel.
                bool bUseHorizontal = OptionsHelper.UseHorizontalTabPages;

                // Disposes the previous pages and editors and empties the list of visible pages,
                // so Pages returns nothing until tabs are added again.
                ClearEditorList();
                _visiblePages.Clear();

                 if (bUseHorizontal)
                 {
                     // The existing control is replaced only when it is of the wrong kind or
                     // already disposed. The new one fills this control, and the padding is zero.
                     if (_tabControl is VerticalTabControl || _tabControl.IsDisposed)
                     {
                         _pnlVerticalTabControl.Visible = false;
                         this.Controls.Remove(_pnlVerticalTabControl);
                         _tabControl.Dispose();
                         this.Padding = new Padding(0); 
                         _tabControl = new TabControl();
                         // Each newly created tab control gets the handler that saves, updates
                         // page visibility and reapplies online locking when the selection
                         // changes.
                         _tabControl.SelectedIndexChanged += OnTabControlSelectedIndexChanged;
                         _tabControl.Dock = DockStyle.Fill;
                         _tabControl.ImageList = new ImageList();

                         // The first reload skips DPI adaptation; every later replacement is
                         // adapted when it is created.
                         if (_bFirstReloadDone)
                         {
                             APEnvironment.DpiAdapter.AdaptControl(_tabControl);
                         }
                     }

                     // Added back because it was removed above; when it was not replaced, the same
                     // instance is added again.
                     this.Controls.Add(_tabControl);
                 }
                 else
                 {
                     // The vertical control sits inside the panel, and this control gets 5 pixels
                     // of padding around it.
                     if (!(_tabControl is VerticalTabControl) || _tabControl.IsDisposed)
                     {
                         this.Controls.Remove(_tabControl);
                         _tabControl.Dispose();
                         this.Padding = new Padding(5); 
                         _tabControl = new VerticalTabControl();
                         _tabControl.SelectedIndexChanged += OnTabControlSelectedIndexChanged;
                         _tabControl.Dock = DockStyle.Fill;
                         _tabControl.ImageList = new ImageList();
                         _pnlVerticalTabControl.Controls.Add(_tabControl);
                         this.Controls.Add(_pnlVerticalTabControl);
                         _pnlVerticalTabControl.Visible = true;

                         if (_bFirstReloadDone)
                         {
                             APEnvironment.DpiAdapter.AdaptControl(_tabControl);
                         }
                     }

                     this.Controls.Add(_pnlVerticalTabControl);

                 }

                // Save cleared the cache, so this reads the redundancy object again.
                _metaObject = GetObjectToRead();

                // Creates new editors, whose pages are not loaded yet; _editorList is filled
                // separately below with the editors that supply pages.
                EditorList editorList = CreateEditorList(_metaObject);

                // Starting from zero means the maximum page size below comes only from the pages
                // themselves.
                const int _cnDefaultWidth = 0;
                const int _cnDefaultHeight = 0;

                LList<IEditorPage> allPages = new LList<IEditorPage>();

                // Ordering list taken from the redundancy object; SortEditorPages uses it after
                // all pages have been collected.
                string[] allowedPages = GetAllowedPages();


                // Reloads each editor and collects its pages. If an editor throws, it is skipped
                // entirely: it shows no tabs and is not added to _editorList.
                foreach (EditorInfo editorInfo in editorList)
                {
                    try
                    {
                        // A device communication editor contributes only its logger, up/download,
                        // applications and PLC shell pages. Its other pages never get a tab and
                        // are not covered by visibility or online handling.
                        if (editorInfo.BaseDeviceEditor != null)
                        {
                            editorInfo.BaseDeviceEditor.Reload();
                            LList<IEditorPage> pages = new LList<IEditorPage>();
                            foreach (IEditorPage editorPage in editorInfo.BaseDeviceEditor.Pages)
                            {
                                if (editorPage is IEditorPageAppearance)
                                {
                                    IEditorPageAppearance pageAppearance = editorPage as IEditorPageAppearance;
                                    if (pageAppearance.PageIdentifier == LOGGERPAGE_IDENTIFIER ||
                                        pageAppearance.PageIdentifier == UPDOWNLOADPAGE_IDENTIFIER ||
                                        pageAppearance.PageIdentifier == APPLICATIONPAGE_IDENTIFIER ||
                                        pageAppearance.PageIdentifier == PLCSHELLPAGE_IDENTIFIER)
                                    {
                                        pages.Add(editorPage);
                                    }
                                }
                            }
                            editorInfo.Pages = pages.ToArray();
                        }
                        else if (editorInfo.BaseRedundancyEditor != null)
                        {
                            // Redundancy editors contribute all of their pages as they are.
                            editorInfo.BaseRedundancyEditor.Reload();
                            editorInfo.Pages = editorInfo.BaseRedundancyEditor.Pages;
                        }

                        // Editors without pages are not added to _editorList, so later calls to
                        // Save, Select and the online handling never reach them.
                        if (editorInfo.Pages != null)
                        {
                            foreach (IEditorPage editorPage in editorInfo.Pages)
                            {
                                // Each page is checked against the allowed list on its own;
                                // ShowEditor ends up holding the result for the editor's last
                                // page.
                                editorInfo.ShowEditor = CheckEditorInfoVisibility(editorPage);

                                if (editorInfo.ShowEditor)
                                {
                                    allPages.Add(editorPage);
                                }
                            }

                            // The editor is kept once it has pages, even when none of them passed
                            // the allowed-page check.
                            _editorList.AddEditor(editorInfo);
                        }
                    }
#pragma warning disable 168
                    catch (Exception e)
#pragma warning restore 168
                    {

                    }
                }

                // Matches to the allowed list come first, in the list's order, and the remaining
                // pages follow in the order they were collected.
                LList<IEditorPage> sortedPages = SortEditorPages(allPages, allowedPages);

                Size maxPageSize = new Size(_cnDefaultWidth, _cnDefaultHeight);

                {
                    // Rebuilt together with the tabs so it never refers to tab pages from before
                    // the rebuild.
                    _visibleComponents.Clear();

                    foreach (IEditorPage page in sortedPages)
                    {
                        // CreateTabPage moves the page control into the new tab and stores the
                        // page in the tab's Tag, which the selection and command code later read.
                        TabPage tabPage = CreateTabPage(page);
                        _tabControl.TabPages.Add(tabPage);
                        _visiblePages.Add(page);

                        // The widest and tallest page sizes are kept for the scroll minimum set
                        // below.
                        maxPageSize.Width = Math.Max(page.Control.Size.Width, maxPageSize.Width);
                        maxPageSize.Height = Math.Max(page.Control.Size.Height, maxPageSize.Height);

                        IVisibleEditor visibleEditor = page as IVisibleEditor;

                        if (visibleEditor != null)
                        {
                            _visibleComponents[tabPage] = visibleEditor;
                        }
                    }

                    // refresh the selected tab to have the corresponding signals from the frame
                    if (iSelectedIndex >= 0 && _tabControl.TabCount > iSelectedIndex && APEnvironment.Engine.Frame.ActiveView != null)
                    {
                        // Selecting the tab can change the frame's active view, so it is captured
                        // first and assigned back afterwards. This only runs when the old index
                        // exists in the new tab list and a view is active.
                        IView activeView = APEnvironment.Engine.Frame.ActiveView;

                        _tabControl.SelectedTab = _tabControl.TabPages[iSelectedIndex];

                        APEnvironment.Engine.Frame.ActiveView = activeView;
                    }

                    // Sizes are scaled by DpiX/96 for both axes. Example: at 144 dpi, a widest
                    // page of 400 and an ItemSize.Height of 30 give a minimum width of 1.5 × 430 =
                    // 645.
                    using(Graphics g = this.CreateGraphics())
                    {
                        if (_tabControl is VerticalTabControl)
                        {
                            // In vertical mode the panel scrolls; in horizontal mode this control
                            // scrolls.
                            _pnlVerticalTabControl.AutoScrollMinSize = new Size((int)((g.DpiX / 96) * (maxPageSize.Width + _tabControl.ItemSize.Height)),
                                (int)((g.DpiX / 96) * _tabControl.MinimumSize.Height));
                        }
                        else
                        {
                            this.AutoScrollMinSize = new Size((int)((g.DpiX / 96) * (maxPageSize.Width + _tabControl.ItemSize.Height)),
                                (int)((g.DpiX / 96) * _tabControl.MinimumSize.Height));

                        }
                    }

                    // Marks every IVisibleEditor tab except the selected one as hidden.
                    UpdateComponentVisibility();
                }
            }
            catch
            {
                // After a failure the tab control is put back into its container, so a partly
                // built editor still shows its tabs.
                if (_tabControl != null)
                {
                    if (_tabControl is VerticalTabControl)
                    {
                        _pnlVerticalTabControl.Visible = true;
                        if (!_pnlVerticalTabControl.Controls.Contains(_tabControl))
                        {
                            _pnlVerticalTabControl.Controls.Add(_tabControl);
                        }
                    }
                    else
                    {
                        _pnlVerticalTabControl.Visible = false;
                        if (!this.Controls.Contains(_tabControl))
                        {
                            this.Controls.Add(_tabControl);
                        }
                    }
                }
            } 
            finally
            {
                // Runs whether or not the rebuild succeeded, so the new page controls are locked
                // or released to match the current online state.
                DoOnlineStatePages((_onlineState.OnlineApplication != Guid.Empty));
            }

            this.Visible = true;
             // From now on, tab controls created by Reload are DPI-adapted.
             _bFirstReloadDone = true; 
        }

        /// <summary>
        /// Retrigger the RedundancyCommunicationSettingsPage.ActivePathChanged event by invoking it.
        /// Do not trigger for CommunicationPages of child objects.
        /// </summary>
        internal void TriggerActivePathChanged()
        {
            // Freezes painting of this window while events are raised and the pages are rebuilt;
            // the finally block passes IntPtr.Zero to unlock it.
            try
            {
                RedundancyEditor.LockWindowUpdate(this.Handle);

                // The event is raised only if at least one visible page is one of the four kept
                // device communication pages, and the break makes sure it happens at most once.
                foreach (IEditorPage page in _visiblePages)
                {
                    if (page is IEditorPageAppearance)
                    {
                        IEditorPageAppearance pageAppearance = page as IEditorPageAppearance;
                        if (pageAppearance.PageIdentifier == LOGGERPAGE_IDENTIFIER ||
                            pageAppearance.PageIdentifier == UPDOWNLOADPAGE_IDENTIFIER ||
                            pageAppearance.PageIdentifier == APPLICATIONPAGE_IDENTIFIER ||
                            pageAppearance.PageIdentifier == PLCSHELLPAGE_IDENTIFIER)
                        {
                                // Every device editor page that implements
                                // IDeviceCommunicationEditor is checked for a private instance
                                // field named ActivePathChanged. GetField looks only at the page's
                                // runtime type, so when no such field is declared there, fi is
                                // null and the page is skipped.
                                foreach (EditorInfo info in _editorList)
                                {
                                    if (info.BaseDeviceEditor != null)
                                    {
                                        if (info.BaseDeviceEditor.Pages != null)
                                        {
                                            foreach (IEditorPage editorPage in info.BaseDeviceEditor.Pages)
                                            {
                                                if (editorPage is IDeviceCommunicationEditor)
                                                {
                                                    FieldInfo fi = editorPage.GetType().GetField("ActivePathChanged", BindingFlags.NonPublic | BindingFlags.Instance);

                                                    if (fi != null)
                                                    {
                                                        MulticastDelegate value = fi.GetValue(editorPage) as MulticastDelegate;

                                                        if (value != null)
                                                        {
                                                            foreach (var item in value.GetInvocationList())
                                                            {
                                                                // Each subscriber is called with the page as sender
                                                                // and an empty EventArgs. An exception from a
                                                                // subscriber reaches the catch below, which also
                                                                // skips the Reload.
                                                                item.Method.Invoke(item.Target, new Object[] { editorPage, new EventArgs() });
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                break;
                            }
                    }
                }

                // Rebuilds the tabs after the event, including when no matching page was found.
                Reload();
            }
            catch
            {
                // Any failure gives up on the remaining invocations and on the Reload; the window
                // is still unlocked in the finally block.
                return;
            }
            finally
            {
                RedundancyEditor.LockWindowUpdate(System.IntPtr.Zero);
            }
        }

        /// <summary>
        /// Performs a save on the object.
        /// </summary>
        /// <param name="bCommit">Commit.</param>
        public void Save(bool bCommit)
        {
            // Only a modifiable cached object is written back; a read-only cache is just dropped
            // at the end.
            if (_metaObject != null && _metaObject.IsToModify)
            {
                // Redundancy editors save first, before the object itself is written.
                foreach (EditorInfo editorInfo in _editorList)
                {
                    if (editorInfo.BaseRedundancyEditor != null)
                    {
                        editorInfo.BaseRedundancyEditor.Save(bCommit);
                    }
                }

                // Groups the write into one undo step named after this control. If SetObject
                // throws, complete stays false and the step is undone before the exception goes on
                // to the caller.
                IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(_metaObject.ProjectHandle);
                bool complete = false;

                try
                {
                    undoManager.BeginCompoundAction(this.Name);
                    APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
                    complete = true;
                }
                finally
                {
                    undoManager.EndCompoundAction();
                    if (!complete) undoManager.Undo();
                }
            }

            // Same sequence for the device object, with the device editors saving first.
            if (_metaObjectDev != null && _metaObjectDev.IsToModify)
            {
                foreach (EditorInfo editorInfo in _editorList)
                {
                    if (editorInfo.BaseDeviceEditor != null)
                    {
                        editorInfo.BaseDeviceEditor.Save(bCommit);
                    }
                }

                IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(_metaObjectDev.ProjectHandle);
                bool complete = false;

                try
                {
                    undoManager.BeginCompoundAction(this.Name);
                    APEnvironment.ObjectMgr.SetObject(_metaObjectDev, bCommit, this);
                    complete = true;
                }
                finally
                {
                    undoManager.EndCompoundAction();
                    if (!complete) undoManager.Undo();
                }
            }

            // Both caches are cleared after every call, so the next access reads the objects
            // again.
            _metaObject = null;
            _metaObjectDev = null;
        }

        /// <summary>
        /// Sets the object.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="objectGuid">The object GUID.</param>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Points the editor at another object. Only the redundancy object's cache is dropped;
            // the tabs stay as they are until Reload runs.
            this._nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _metaObject = null;
        }
#endregion

#region IEditorView implementation

        /// <summary>
        /// Compares the positions.
        /// </summary>
        /// <param name="nPosition1">The n position1.</param>
        /// <param name="nPosition2">The n position2.</param>
        /// <returns></returns>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            // Returns 0 for any two positions, so all positions count as equal.
            return 0;
        }

        /// <summary>
        /// Gets the editor.
        /// </summary>
        /// <value>The editor.</value>
        public IEditor Editor
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the object to edit.
        /// </summary>
        /// <param name="nPosition">The n position.</param>
        /// <param name="nLength">Length of the n.</param>
        public void GetSelection(out long nPosition, out int nLength)
        {
            // Reports an empty selection at position 0.
            nPosition = 0;
            nLength = 0;
        }

        /// <summary>
        /// Toggles the mark.
        /// </summary>
        /// <param name="nPosition">The n position.</param>
        /// <param name="nLength">Length of the n.</param>
        /// <param name="tag">The tag.</param>
        public void Mark(long nPosition, int nLength, Object tag)
        {
        }

        /// <summary>
        /// Selects the specified n position.
        /// </summary>
        /// <param name="nPosition">The n position.</param>
        /// <param name="nLength">Length of the n.</param>
        public void Select(long nPosition, int nLength)
        {
            // Splits the position into a UID and info bits and offers them to every
            // RegisteredAreasPage and RedundancySettingsPage. The last page that accepts becomes
            // the one to show.
            IEditorPage editorPageToSelect = null;

            long lngUID;
            short shInfoBits;
            PositionHelper.SplitPosition(nPosition, out lngUID, out shInfoBits);

            foreach (EditorInfo info in _editorList)
            {
                if (info.Pages != null)
                {
                    foreach (IEditorPage page in info.Pages)
                    {
                        if ((page is RegisteredAreasPage) && (page as RegisteredAreasPage).TrySelect(lngUID, shInfoBits, nLength))
                        {
                            editorPageToSelect = page;
                        }
                        if ((page is RedundancySettingsPage) && (page as RedundancySettingsPage).TrySelect(lngUID, shInfoBits, nLength))
                        {
                            editorPageToSelect = page;
                        }
                    }
                }
            }


            // If that page has no tab, for example because it was filtered out, no tab matches and
            // the selection is left unchanged.
            if (editorPageToSelect != null && !_tabControl.IsDisposed)
            {
                // select page in tab control
                foreach (TabPage tabPage in _tabControl.TabPages)
                {
                    if (tabPage.Tag == editorPageToSelect)
                    {
                        _tabControl.SelectedTab = tabPage;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Removes all marks.
        /// </summary>
        /// <param name="tag">The tag.</param>
        public void UnmarkAll(Object tag)
        {
        }


        /// <summary>
        /// Determine whether the given standard command is supported.
        /// </summary>
        /// <param name="commandGuid">The standard command GUID.</param>
        /// <returns><b>true</b> if the command can be executed; <b>false</b> otherwise.</returns>
        public Boolean CanExecuteStandardCommand(Guid commandGuid)
        {
            // Gives false when there is no tab control, no selected tab, or the selected page does
            // not implement IEditorPage3; otherwise the page decides.
            if (_tabControl != null && !_tabControl.IsDisposed)
            {
                if (_tabControl.SelectedTab == null) return false;

                IEditorPage3 editor = _tabControl.SelectedTab.Tag as IEditorPage3;

                if (editor == null) return false;

                return editor.CanExecuteStandardCommand(commandGuid);
            }

            return false;
        }

#endregion

#region IEditor implementation

        /// <summary>
        /// Gets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption
        {
            get
            {
                // Looks up the object's stub on every read, so the caption follows renames.
                IMetaObjectStub redundancyDeviceMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(this._nProjectHandle, this._objectGuid);
                return redundancyDeviceMetaObject.Name;
            }
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <value>The control.</value>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets the default docking position.
        /// </summary>
        /// <value>The default docking position.</value>
        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.Document;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public String Description
        {
            get
            {
                return Resources.RedundancyEditorDescription;
            }
        }

        /// <summary>
        /// Execute the given standard command.
        /// </summary>
        /// <param name="commandGuid">The standard command GUID.</param>
        /// <exception cref="InvalidOperationException">If the command cannot be executed the call causes an <see cref="InvalidOperationException"/>.</exception>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Does nothing when the tab control is disposed. Otherwise it throws in the same cases
            // where CanExecuteStandardCommand gives false.
            if (!_tabControl.IsDisposed)
            {
                if (_tabControl.SelectedTab == null) throw new InvalidOperationException("Standard Commmands not allowed.");

                IEditorPage3 editor = _tabControl.SelectedTab.Tag as IEditorPage3;

                if (editor == null) throw new InvalidOperationException("Standard Commmands not allowed.");

                editor.ExecuteStandardCommand(commandGuid);
            }
        }


        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <value>The large icon.</value>
        public Icon LargeIcon
        {
            get
            {
                // Both icon sizes return the same small icon resource.
                return SmallIcon;
            }
        }

        /// <summary>
        /// Gets the panes.
        /// </summary>
        /// <value>The panes.</value>
        public System.Windows.Forms.Control[] Panes
        {
            get
            {
                // The whole editor is a single pane.
                return new System.Windows.Forms.Control[] { this };
            }
        }


        /// <summary>
        /// Gets the possible docking positions.
        /// </summary>
        /// <value>The possible docking positions.</value>
        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.Document;
            }
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <value>The small icon.</value>
        public Icon SmallIcon
        {
            get
            {
                return Resources.RedundancyIconSmall;
            }
        }

        #endregion

#region IHasOnlineMode2 implementation

        /// <summary>
        /// Check if the connecting dialog box is needed for this view.
        /// If so, changes to the online state are not realised directly but with the OnlineState property.
        /// </summary>
        /// <param name="uiServices">object that can be used to show the connecting dialog box.</param>
        /// <param name="onlineState">the actual online state of the view if the dialog was shown automatically.</param>
        /// <returns> <b>true</b> if no connecting dialog is needed; <b>false</b> otherwise. In all cases if the function returns <b>false</b> the online state is chnanged automatically.</returns>
        public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
        {
            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }

            onlineState = new OnlineState(); // the host's SelectOnlineState takes it by ref (as 178 calls it)
            // Lets the host's UI services decide, using this editor's project and object.
            // onlineState starts as a default value and receives whatever the host writes through
            // the ref argument.
            return uiServices.SelectOnlineState(Editor.ProjectHandle, Editor.ObjectGuid, ref onlineState);
        }

        /// <summary>
        /// The OnlineState property
        /// </summary>
        public OnlineState OnlineState
        {
            get
            {
                return _onlineState;
            }
            set
            {
                _onlineState = value;
                // Each new state is applied to the page controls at once.
                DoOnlineStatePages((_onlineState.OnlineApplication != Guid.Empty));
            }
        }

        /// <summary>
        /// Check if onlien mode stops when the view gets inactive
        /// </summary>
        /// <returns>if true, Only notification. If false, online without active view</returns>
        public bool NotifyOnly()
        {
            // Always returns true.
            return true;
        }

        #endregion

        #region IEditorFrameBase Members

        /// <summary>
        /// Gets the meta object which is currently opened.
        /// </summary>
        /// <param name="bToModify">if set to <c>true</c> [b to modify].</param>
        /// <returns>The meta object.</returns>
        public IMetaObject GetMetaObject(bool bToModify)
        {
            // Chooses the modifiable or the read-only version of the redundancy object's meta
            // object.
            if (bToModify)
            {
                return GetObjectToModify();
            }
            else
            {
                return GetObjectToRead();
            }
        }
#endregion
 
#region IAggregateEditor Members

        /// <summary>
        /// Gets the active editor page.
        /// </summary>
        /// <returns>The editor page.</returns>
        public IEditorPage GetActiveEditorPage()
        {
            // Gives null when no tab is selected; otherwise the page stored in the selected tab's
            // Tag, or null when that Tag is not an IEditorPage.
            if (_tabControl.SelectedTab != null)
            {
                return _tabControl.SelectedTab.Tag as IEditorPage;
            }

            return null;
        }

        /// <summary>
        /// Gets the pages.
        /// </summary>
        /// <value>The pages.</value>
        public IEditorPage[] Pages
        {
            get 
            {
                // Returns a new array, so callers cannot change the internal list.
                return _visiblePages.ToArray();
            }
        }

#endregion

#region IRedundancyEditorFrame Members

        /// <summary>
        /// Gets the base device editors.
        /// </summary>
        /// <value>The base device editors.</value>
        public IBaseDeviceEditor[] BaseDeviceEditors
        {
            get 
            {
                // Built from the current editor list, so the array is empty before the first
                // Reload.
                LList<IBaseDeviceEditor> editors = new LList<IBaseDeviceEditor>();

                foreach(EditorInfo info in _editorList)
                {
                    if (info.BaseDeviceEditor != null)
                    {
                        editors.Add(info.BaseDeviceEditor);
                    }
                }

                return editors.ToArray();
            }
        }

        /// <summary>
        /// Gets the base redundancy editors.
        /// </summary>
        /// <value>The base redundancy editors.</value>
        public IBaseRedundancyEditor[] BaseRedundancyEditors
        {
            get 
            {
                LList<IBaseRedundancyEditor> editors = new LList<IBaseRedundancyEditor>();

                foreach (EditorInfo info in _editorList)
                {
                    if (info.BaseRedundancyEditor != null)
                    {
                        editors.Add(info.BaseRedundancyEditor);
                    }
                }

                return editors.ToArray();
            }
        }

#endregion

#region private methods

        /// <summary>
        /// Locks or unlocks the controls of every page that has no online mode of its own. After an
        /// offline pass the saved-state table is emptied, which also drops entries for controls
        /// that were not reached.
        /// </summary>
        private void DoOnlineStatePages(bool bOnline)
        {
            foreach (EditorInfo info in _editorList)
            {
                if (info.Pages != null)
                {
                    foreach (IEditorPage item in info.Pages)
                    {
                        //Done for Editor with own OnlineMode
                        bool bHasOnline = false;
                        // Pages that report HasOnlineMode handle online mode themselves and are
                        // left alone.
                        if (item is IEditorPageAppearance2)
                        {
                            bHasOnline = ((IEditorPageAppearance2)item).HasOnlineMode;
                        }

                        if (!bHasOnline && item.Control != null && item.Control.Controls != null)
                        {
                            DoOnlineControls(item.Control, bOnline);
                        }
                    }
                }
            }

            if (!bOnline)
            {
                _htControlState.Clear();
            }
        }

        /// <summary>
        /// Switches the control and its children on or off.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="bOnline">if set to <c>true</c> the controls are switched off.</param>
        /// <remarks>A simple recursive function to switch controls on or off.</remarks>
        private void DoOnlineControls(Control control, bool bOnline)
        {
            // Checks a single control and then its children.
            if (control == null)
            {
                return;
            }
            // When going online, a control that is already disabled is skipped together with its
            // whole subtree, and nothing is recorded for it.
            if (bOnline && (!control.Enabled))
            {
                return;
            }

            // Tree tables are switched to read-only with a light grey background instead of being
            // disabled, and their children are not visited. Going offline makes them editable
            // again with a white background.
            if (control is TreeTableView)
            {
                //Special behaviour for Treemodels
                if (bOnline)
                {
                    ((TreeTableView)control).ReadOnly = true;
                    ((Control)(TreeTableView)control).BackColor = Color.FromArgb(242, 242, 242);
                }
                else
                {
                    ((TreeTableView)control).ReadOnly = false;
                    ((Control)(TreeTableView)control).BackColor = Color.White;
                }
            }
            else
            {
                //at the moment this is the only possibility to disable all the elements which are 
                //put on the panels dynamically. Furthermore there are some panels which need to switch 
                //on even in online - mode.

                // handle child controls
                foreach (Control childControl in control.Controls)
                {
                    // Children are handled before their parent.
                    DoOnlineControls(childControl, bOnline);
                }

                // Labels, containers, panels, tab controls and page controls never have their own
                // Enabled state changed; only the controls inside them are affected.
                if (control is Label || control is GroupBox || control is Panel || control is IEditorPage || control is ContainerControl || control is TabControl)
                {
                    return;
                }
                else
                {
                    if (bOnline)
                    {
                        // Records only the first value seen. A control disabled by an earlier
                        // online pass already returned at the Enabled check above.
                        if (!(_htControlState.ContainsKey(control)))
                        {
                            _htControlState.Add(control, control.Enabled);
                        }
                        control.Enabled = false;
                    }
                    else
                    {
                        if ((_htControlState.ContainsKey(control)))
                        {
                            // Restores the recorded state and removes the entry.
                            control.Enabled = (bool)_htControlState[control];
                            _htControlState.Remove(control);
                        }
                        else
                        {
                            // A control with no recorded state is enabled.
                            control.Enabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the device object that is handled with this tab of the redundance device editor.
        /// </summary>
        /// <param name="bToModify">true to open for modify; false to open for read</param>
        /// <returns>The device of the meta object or null if the meta object was not found</returns>
        public IDeviceObject GetDeviceObject(bool bToModify)
        {
            // Gives null when the device meta object is missing or its object is not an
            // IDeviceObject.
            IMetaObject metaObject = null;

            if (bToModify)
            {
                metaObject = GetDeviceObjectToModify();
            }
            else
            {
                metaObject = GetDeviceObjectToRead();
            }

            if (metaObject == null)
            {
                return null;
            }

            return metaObject.Object as IDeviceObject;
        }

        /// <summary>
        /// Gets the MetaObject of the Device for reading.
        /// </summary>
        /// <returns>A MetaObject of the current Device.
        /// Returns null if an error occurs.</returns>
        public IMetaObject GetDeviceObjectToRead()
        {
            // The cached device meta object is reused as it is, whether it was opened for reading
            // or for modifying.
            if (_metaObjectDev == null)
            {
                IRedundancyObject redundancyObject = GetRedundancyObject(false);

                if (redundancyObject == null)
                {
                    return null;
                }

                // When the referenced device object is missing, the parent chain is walked upward
                // to the first PLC logic object. The device object is created from the
                // identification of that object's parent and added at the project root under
                // DeviceObjectGuid.
                if (!APEnvironment.ObjectMgr.ExistsObject(this._nProjectHandle, redundancyObject.DeviceObjectGuid))
                {
                    // search for the Application Parent which has the correct information
                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redundancyObject.MetaObject.ProjectHandle, redundancyObject.MetaObject.ObjectGuid);

                    while (metaObjectStub.ParentObjectGuid != Guid.Empty)
                    {
                        metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redundancyObject.MetaObject.ProjectHandle, metaObjectStub.ParentObjectGuid);

                        if (typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                            // this object contains the device object information
                            IDeviceObject logicDevice = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectHandle, metaObjectStub.ParentObjectGuid).Object as IDeviceObject;

                            // Type, id and version of the logic object's parent device become the
                            // first three arguments to the factory.
                            string str = Convert.ToString(logicDevice.DeviceIdentification.Type);
                            string text = logicDevice.DeviceIdentification.Id;
                            string text2 = logicDevice.DeviceIdentification.Version;

                            // Guid.ToString gives the hyphenated 36-character form, so each
                            // redundancy object gets its own device name.
                            string name = "RedundancyDevice_" + redundancyObject.MetaObject.ObjectGuid.ToString();

                            IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(GUID_DEVICEOBJECTFACTORY).Create(new string[]
                            {
                                str,
                                text,
                                text2,
                                string.Empty,
                                CREATEDEVFLAG_HIDDEN
                            });

                            // add device object to project
                            APEnvironment.ObjectMgr.AddObject(this._nProjectHandle, Guid.Empty, redundancyObject.DeviceObjectGuid, device, name, -1);

                            // Stops at the first PLC logic ancestor. If there is none, nothing is
                            // created and the read below looks for an object that does not exist.
                            break;
                        }
                    }
                }

                // Cached, so later reads and Save reuse the same meta object.
                _metaObjectDev = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectHandle, redundancyObject.DeviceObjectGuid);
            }

            return _metaObjectDev;
        }

        /// <summary>
        /// Gets the MetaObject of the Device for modifying.
        /// </summary>
        /// <returns>A MetaObject of the current Device.
        /// Returns null if an error occurs.</returns>
        public IMetaObject GetDeviceObjectToModify()
        {
            try
            {
                // A cached object is reused only if the object manager still reports it as
                // modifiable.
                if (_metaObjectDev != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObjectDev))
                {
                    return _metaObjectDev;
                }

                // The redundancy object itself is only read, even though the device object is
                // opened for modifying.
                IRedundancyObject redundancyObject = GetRedundancyObject(false);

                if (redundancyObject == null)
                {
                    return null;
                }

                if (!APEnvironment.ObjectMgr.ExistsObject(this._nProjectHandle, redundancyObject.DeviceObjectGuid))
                {
                    // search for the Application Parent which has the correct information
                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redundancyObject.MetaObject.ProjectHandle, redundancyObject.MetaObject.ObjectGuid);

                    while (metaObjectStub.ParentObjectGuid != Guid.Empty)
                    {
                        metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redundancyObject.MetaObject.ProjectHandle, metaObjectStub.ParentObjectGuid);

                        if (typeof(PlcLogicObject.IPlcLogicObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                            // this object contains the device object information
                            IDeviceObject logicDevice = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectHandle, metaObjectStub.ParentObjectGuid).Object as IDeviceObject;

                            string str = Convert.ToString(logicDevice.DeviceIdentification.Type);
                            string text = logicDevice.DeviceIdentification.Id;
                            string text2 = logicDevice.DeviceIdentification.Version;

                            string name = "RedundancyDevice_" + redundancyObject.MetaObject.ObjectGuid.ToString();

                            IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(GUID_DEVICEOBJECTFACTORY).Create(new string[]
                            {
                                str,
                                text,
                                text2,
                                string.Empty,
                                CREATEDEVFLAG_HIDDEN
                            });

                            // add device object to project
                            APEnvironment.ObjectMgr.AddObject(this._nProjectHandle, Guid.Empty, redundancyObject.DeviceObjectGuid, device, name, -1);
                            break;
                        }
                    }
                }

                // Replaces the cache with the modifiable object, which Save then writes back and
                // clears.
                _metaObjectDev = APEnvironment.ObjectMgr.GetObjectToModify(this._nProjectHandle, redundancyObject.DeviceObjectGuid);

                return _metaObjectDev;
            }
            catch
            {
                // Any failure, including one while creating the device, gives null instead of an
                // exception, unlike the read variant.
                return null;
            }
        }

        /// <summary>
        /// Gets the redundancy object of the RedundancyDevice.
        /// </summary>
        /// <param name="bToModify"></param>
        /// <returns>The redundancy object of the current Redundancy Device.
        /// Returns null if an error occurs.</returns>
        public IRedundancyObject GetRedundancyObject(bool bToModify)
        {
            // Gives null when the object is missing or is not an IRedundancyObject.
            IMetaObject metaObject = null;

            if (bToModify)
            {
                metaObject = GetObjectToModify();
            }
            else
            {
                metaObject = GetObjectToRead();
            }

            if (metaObject == null)
            {
                return null;
            }

            return metaObject.Object as IRedundancyObject;
        }
#endregion

        private string[] GetAllowedPages()
        {
            // Reads the allowed-page identifiers from the read version of the redundancy object;
            // the result may be null, which SortEditorPages treats as no ordering.
            return (GetObjectToRead().Object as IRedundancyObject).AllowedPages;
        }

        /// <summary>
        /// Clears the editor list.
        /// </summary>
        private void ClearEditorList()
        {
            // For each editor, every page that is IDisposable is disposed first and then the
            // editor itself, after which the list is emptied.
            foreach (EditorInfo info in _editorList)
            {
                IDisposable disposable;

                if (info.BaseDeviceEditor != null)
                {
                    foreach (IEditorPage page in info.BaseDeviceEditor.Pages)
                    {
                        disposable = page as IDisposable;

                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }

                    disposable = info.BaseDeviceEditor as IDisposable;

                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                if (info.BaseRedundancyEditor != null)
                {
                    foreach (IRedundancyEditorPage page in info.BaseRedundancyEditor.Pages)
                    {
                        disposable = page as IDisposable;

                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }

                    disposable = info.BaseRedundancyEditor as IDisposable;

                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }

            _editorList.Clear();
        }

        /// <summary>
        /// Creates the editor list.
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        /// <returns>
        /// Editor list.
        /// </returns>
        private EditorList CreateEditorList(IMetaObject metaObject)
        {
            // The order is fixed: redundancy communication page, the device's direct communication
            // editor when there is one, settings page, registered areas page, then one editor per
            // factory. Pages not named in the allowed list keep this order.
            EditorList editorList = new EditorList();

            RedundancyCommunicationPage redundancyCommunicationSettingsPage = new RedundancyCommunicationPage(this);
            editorList.AddEditor(new EditorInfo(redundancyCommunicationSettingsPage));

            // Reading the device object can create it as a side effect when it is missing.
            IDeviceObject device = GetDeviceObject(false);
            if (device != null)
            {
                CreateCommunicationPages(device, ref editorList);
            }

            RedundancySettingsPage redundancySettingsPage = new RedundancySettingsPage(this);
            editorList.AddEditor(new EditorInfo(redundancySettingsPage));

            RegisteredAreasPage registeredAreasPage = new RegisteredAreasPage(this);
            editorList.AddEditor(new EditorInfo(registeredAreasPage));

            CreateRedundancyPages(ref editorList);

            return editorList;
        }

        private void CreateCommunicationPages(IDeviceObject device, ref EditorList editorList)
        {
            // A communication editor is added only when the device allows direct communication and
            // a factory can be created.
            if (device.AllowsDirectCommunication)
            {
                IDeviceCommunicationEditorFactory communicationeditorFactory = APEnvironment.TryCreateCommunicationEditorFactory();

                if (communicationeditorFactory != null)
                {
                    ICommunicationEditor directCommunicationeditor = communicationeditorFactory.Create(device);

                    // The editor's frame is bound to this redundancy editor, the project and the
                    // device object's GUID.
                    directCommunicationeditor.DeviceEditorFrame = new CommunicationPageBaseDeviceEditor(this, _nProjectHandle, device.MetaObject.ObjectGuid);

                    editorList.AddEditor(new EditorInfo(directCommunicationeditor));
                }
            }
        }

        private void CreateRedundancyPages(ref EditorList editorList)
        {
            // Each registered factory creates one editor, with this control as its frame.
            foreach (IRedundancyEditorPageFactory redundancyPageFactory in APEnvironment.RedundancyEditorPageFactories)
            {
                IBaseRedundancyEditor IBaseRedundancyEditor = redundancyPageFactory.Create(this);
                editorList.AddEditor(new EditorInfo(IBaseRedundancyEditor));
            }
        }

        /// <summary>
        /// Creates the tab page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns>The TabPage.</returns>
        private TabPage CreateTabPage(IEditorPage page)
        {
            // The tab shows the page's name, and its Tag holds the page so that selection and
            // command code can map a tab back to its page.
            TabPage tabPage = new TabPage();

            tabPage.Text = page.PageName;
            tabPage.Controls.Add(page.Control);
            tabPage.Tag = page;

            page.Control.Dock = DockStyle.Fill;

            // UserControl pages get scroll bars once the tab becomes smaller than the page's size
            // at this moment. Example: a 400×300 page scrolls in a 300-pixel-wide tab.
            if (page.Control is UserControl)
            {
                (page.Control as UserControl).AutoScroll = true;
                (page.Control as UserControl).AutoScrollMargin = new Size(0, 0);
                (page.Control as UserControl).AutoScrollMinSize = new Size(page.Control.Width, page.Control.Height);
            }

            return tabPage;
        }

        private LList<IEditorPage> SortEditorPages(LList<IEditorPage> pages, string[] allowedPages)
        {
            // Example: allowed ["B","A"] with pages collected as A, C, B gives B, A, C. A null
            // list keeps the collected order; an empty list gives the same result through the
            // append loop.
            LList<IEditorPage> result = new LList<IEditorPage>();

            if (allowedPages != null)
            {
                foreach (string pageIdentifier in allowedPages)
                {
                    foreach (IEditorPage page in pages)
                    {
                        IEditorPageAppearance editorPageAppearance = page as IEditorPageAppearance;
                        if (editorPageAppearance != null)
                        {
                            string pageId = editorPageAppearance.PageIdentifier;
                            // Identifiers match regardless of case; the check against result stops
                            // a page from being added twice when several entries match it.
                            if (pageIdentifier.ToLowerInvariant() == pageId.ToLowerInvariant()
                                && !result.Contains(page))
                            {
                                result.Add(page);
                            }
                            else if (pageIdentifier == COMMUNICATIONPAGE_IDENTIFIER &&
                                pageId == RedundancyCommunicationPage.PAGE_IDENTIFIER &&
                                !result.Contains(page))
                            {
                                result.Add(page);
                            }
                        }
                    }
                }

                // Pages not named in the allowed list are appended in the order they were
                // collected.
                foreach (IEditorPage page in pages)
                {
                    if (!result.Contains(page))
                    {
                        result.Add(page);
                    }
                }
            }
            else
            {
                result.AddRange(pages);
            }

            return result;
        }

        private bool CheckEditorInfoVisibility(IEditorPage page)
        {
            // A page is shown when the allowed list is null or empty; otherwise it must match an
            // entry in the list.
            bool bShowEditor = true;

            // check if we are allowed to show the tab page
            IRedundancyObject redundancyObject = GetRedundancyObject(false);

            // compare arrays of permitted pages and the page
            if (redundancyObject.AllowedPages != null && redundancyObject.AllowedPages.Length > 0)
            {
                // Reads the redundancy object on every call; it comes from the meta object cache
                // while the cache is filled.
                bShowEditor = CheckPageAppearance(redundancyObject.AllowedPages, page);
            }

            return bShowEditor;
        }

        private bool CheckPageAppearance(string[] allowedPages, IEditorPage page)
        {
            bool found = false;

            // A page without IEditorPageAppearance matches nothing, so it is hidden whenever the
            // allowed list is not empty.
            if (typeof(IEditorPageAppearance).IsAssignableFrom(page.GetType()))
            {
                string pageIdentifier = (page as IEditorPageAppearance).PageIdentifier;

                // check for all possible settings
                for (int index = 0; index < allowedPages.Length; index++)
                {
                    // Compared after lower-casing both sides, so "loggerpage" in the list matches
                    // "LoggerPage".
                    if (allowedPages[index].ToLowerInvariant() == pageIdentifier.ToLowerInvariant())
                    {
                        found = true;
                        break;
                    }
                    // The alias match is exact and case-sensitive, unlike the comparison above.
                    if (allowedPages[index] == COMMUNICATIONPAGE_IDENTIFIER &&
                        pageIdentifier == RedundancyCommunicationPage.PAGE_IDENTIFIER)
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Updates the component visibility.
        /// </summary>
        private void UpdateComponentVisibility()
        {
            if (!_tabControl.IsDisposed)
            {
                TabPage page = _tabControl.SelectedTab;

                foreach (TabPage tabPage in _visibleComponents.Keys)
                {
                    // newVisibility means hidden: true for every tab except the selected one.
                    bool newVisibility = tabPage != page;

                    // Sets the flag only when it changes, so a page's IsHidden setter is not
                    // called without need.
                    if (_visibleComponents[tabPage].IsHidden != newVisibility)
                    {
                        _visibleComponents[tabPage].IsHidden = newVisibility;
                    }
                }
            }
        }

        private void OnTabControlSelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching tabs first commits the pending edits and clears the caches, then hides the
            // other pages and locks the newly shown page's controls when online.
            Save(true);

            UpdateComponentVisibility();

            DoOnlineStatePages((_onlineState.OnlineApplication != Guid.Empty));
        }

        /// <summary>
        /// Win32 call that stops painting of the given window; passing IntPtr.Zero unlocks it
        /// again.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool LockWindowUpdate(IntPtr Handle);
    }
}
