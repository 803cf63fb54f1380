/*
 * Implements a Windows Forms editor for one library-manager object: a library tree with a toolbar
 * on top and a contents control below, plus optional tabs from editor extensions. Every edit is
 * wrapped in an undoable action and run by ExecuteAndRecordAction; the action calls back into a
 * Do* method, which takes a modifiable copy of the object, changes it, updates the tree model and
 * saves. _metaObject caches either a read copy or a modifiable copy, and the item-change handler
 * moves with it whenever it is replaced. A counter of the project undo manager's compound actions
 * holds back reloads until the outermost action ends. SetObject must run before the control loads,
 * because OnLoad and every object lookup use ProjectHandle and ObjectGuid. Back and forward
 * buttons replay a navigation history that NavigateTo fills.
 */
namespace PELTELOR.ElreVia.LibManEditor {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Security.Cryptography.X509Certificates;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Controls.Collections;
    using PELTELOR.ElreVia.Controls.Common;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Controls.Text;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Printing;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core.Security;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.UserManagement;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.NavigatorControl;
    using PELTELOR.ElreVia.ProjectInfoObject;

    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_library_manager.htm")]
    [AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/editor_window.htm")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification="Will be fixed with CDS-79420")]
    public class LibManControl : UserControl, ILibManEditor4, ILibManEditor3, ILibManEditor2, ILibManEditor,
    IEditorView, IView, IEditor, IPrintable,
    InputsOutputsView.INavigator, LibraryFinder.ILibraryFinderConsumer
    {
        /// <summary>
        /// Holds the cached meta object, read-only or to-modify (IsToModify). Each time it is
        /// replaced, the ItemContentChanged handler is detached from the old object and attached to
        /// the new one. Null means the next GetObjectToRead fetches a fresh read copy.
        /// </summary>
        private IMetaObject _metaObject;
        /// <summary>
        /// Created in the constructor with a back reference to this control, but only assigned to
        /// the tree view in OnLoad.
        /// </summary>
        private readonly LibraryTreeModel _libraryTreeModel;
        /// <summary>
        /// Stays null until SetObject creates the extensions, so Save and Reload check for null
        /// before iterating.
        /// </summary>
        private IEnumerable<ILibManEditorExtension> _extensions;
        /// <summary>
        /// Private undo history for this editor's own actions. It is separate from the project undo
        /// manager whose compound-action events OnLoad subscribes to, and Reload clears it.
        /// </summary>
        private readonly IUndoManager2 _undoMgr;
        private IProjectStructure _projectStructure;
        /// <summary>
        /// Translates between the static ids exposed through GetSelection/Select and the unique ids
        /// used by the tree. Reload builds it only for ILibManObject9 objects; while it is null,
        /// ids pass through unchanged.
        /// </summary>
        private LibraryIdMapping _libraryIdMapping;
        /// <summary>
        /// True while Reload runs, so that OnItemContentChanged ignores item events raised by the
        /// reload itself.
        /// </summary>
        private bool _bInReload;
        /// <summary>
        /// Set once item-change handling meets an ObjectDisposedException. From then on the
        /// selection helpers return empty results instead of asserting on view nodes that have no
        /// model node.
        /// </summary>
        private bool _bObjectAlreadyDisposed;
        /// <summary>
        /// Guards Select against re-entering itself while it changes the tree selection.
        /// </summary>
        private bool _selecting;
        /// <summary>
        /// Nesting depth of the project undo manager's compound actions, maintained by the
        /// before-begin and after-end handlers.
        /// </summary>
        private int _InCompoundActionCnt;
        /// <summary>
        /// Records that a reload was requested while a compound action was open.
        /// UndoMgrOnAfterEndCompoundAction performs it once the depth returns to zero.
        /// </summary>
        private bool bReloadAfterCompoundAction;
        /// <summary>
        /// Nesting depth of OnItemContentChanged, so that BeginUpdate and EndUpdate are paired only
        /// at the outermost call.
        /// </summary>
        private int _reentranceCount;
        /// <summary>
        /// Object guid passed to the contents control's RefillNavigator on every selection change.
        /// NavigateTo sets it just before changing the selection.
        /// </summary>
        private Guid _objectGuidToSelectForRefillNavigator = Guid.Empty;

        #region Designer-generated code
        private ToolStripSeparator _propertiesSeparator;
        private ToolStripSeparator _placeholdersSeparator;
        private ToolStripSeparator _repositorySeparator;
        private TreeTableView _libraryTree;
        private Panel _topPanel;
        private Splitter _horzSplitter;
        private LibraryContentsControl _contentsControl;
        private ToolStrip _toolStrip;
        private ToolStripButton _addButton;
        private ToolStripButton _deleteButton;
        private ToolStripButton _propertiesButton;
        private ToolStripButton _detailsButton;
        private ToolStripButton _tryToReloadButton;
        private ToolStripButton _placeholdersButton;
        private ToolStripButton _repositoryButton;
        private ToolStripButton _InfoButton;
        private System.ComponentModel.IContainer components;
        private ToolStripButton _downloadMissingLibrariesButton;
        private ToolStripSeparator _downloadSeparator;
        private ToolStripButton _NavigateForwardButton;
        private ToolStripButton _NavigateBackButton;
        /// <summary>
        /// Visited locations for back/forward. _iCurrNavigationPosition indexes into this list and
        /// is -1 while it is empty.
        /// </summary>
        private LList<NavigationHistoryItem> _navigationHistory;
        private int _iCurrNavigationPosition;

        /// <summary>
        /// Creates the child controls, applies their layout and text from resources, and wires each
        /// toolbar button's Click handler. SuspendLayout/ResumeLayout around the whole setup
        /// batches layout until every property is set.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LibManControl));
            this._propertiesSeparator = new ToolStripSeparator();
            this._placeholdersSeparator = new ToolStripSeparator();
            this._repositorySeparator = new ToolStripSeparator();
            this._libraryTree = new TreeTableView();
            this._topPanel = new Panel();
            this._toolStrip = new ToolStrip();
            this._addButton = new ToolStripButton();
            this._deleteButton = new ToolStripButton();
            this._propertiesButton = new ToolStripButton();
            this._detailsButton = new ToolStripButton();
            this._tryToReloadButton = new ToolStripButton();
            this._downloadSeparator = new ToolStripSeparator();
            this._downloadMissingLibrariesButton = new ToolStripButton();
            this._placeholdersButton = new ToolStripButton();
            this._repositoryButton = new ToolStripButton();
            this._InfoButton = new ToolStripButton();
            this._NavigateForwardButton = new ToolStripButton();
            this._NavigateBackButton = new ToolStripButton();
            this._findButton = new ToolStripButton();
            this._horzSplitter = new Splitter();
            this._contentsControl = new LibraryContentsControl(editMode: true);
            this._hintPanel = new CaptionStyleHintPanel();
            this._topPanel.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();

            ////////////// Separators //////////////
            this._propertiesSeparator.Name = "_propertiesSeparator";
            resources.ApplyResources(this._propertiesSeparator, "_propertiesSeparator");
            this._placeholdersSeparator.Name = "_placeholdersSeparator";
            resources.ApplyResources(this._placeholdersSeparator, "_placeholdersSeparator");
            this._repositorySeparator.Name = "_repositorySeparator";
            resources.ApplyResources(this._repositorySeparator, "_repositorySeparator");

            ////////////// _libraryTree //////////////
            this._libraryTree.AllowColumnReorder = false;
            resources.ApplyResources(this._libraryTree, "_libraryTree");
            this._libraryTree.AutoRestoreSelection = false;
            this._libraryTree.BackColor = System.Drawing.SystemColors.Window;
            this._libraryTree.BorderStyle = BorderStyle.Fixed3D;
            this._libraryTree.DoNotShrinkColumnsAutomatically = false;
            this._libraryTree.ForceFocusOnClick = false;
            this._libraryTree.GridLines = false;
            this._libraryTree.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._libraryTree.HideSelection = false;
            this._libraryTree.ImmediateEdit = false;
            this._libraryTree.Indent = 20;
            this._libraryTree.KeepColumnWidthsAdjusted = true;
            this._libraryTree.Model = null;
            this._libraryTree.MultiSelect = true;
            this._libraryTree.Name = "_libraryTree";
            this._libraryTree.NoSearchStrings = false;
            this._libraryTree.OnlyWhenFocused = false;
            this._libraryTree.OpenEditOnDblClk = false;
            this._libraryTree.ReadOnly = false;
            this._libraryTree.Scrollable = true;
            this._libraryTree.ShowLines = true;
            this._libraryTree.ShowPlusMinus = true;
            this._libraryTree.ShowRootLines = true;
            this._libraryTree.ToggleOnDblClk = false;

            ////////////// _topPanel //////////////
            this._topPanel.Controls.Add(this._hintPanel);
            this._topPanel.Controls.Add(this._libraryTree);
            this._topPanel.Controls.Add(this._toolStrip);
            resources.ApplyResources(this._topPanel, "_topPanel");
            this._topPanel.Name = "_topPanel";

            ////////////// _toolStrip //////////////
            this._toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(
                new ToolStripItem[] {
                    this._addButton,
                    this._deleteButton,
                    this._propertiesSeparator,
                    this._propertiesButton,
                    this._detailsButton,
                    this._tryToReloadButton,
                    this._downloadSeparator,
                    this._downloadMissingLibrariesButton,
                    this._placeholdersSeparator,
                    this._placeholdersButton,
                    this._repositorySeparator,
                    this._repositoryButton,
                    this._InfoButton,
                    this._NavigateForwardButton,
                    this._NavigateBackButton,
                    this._findButton,
                }
            );
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";

            ////////////// _addButton //////////////
            this._addButton.Image = LibManEditor.Strings.AddLibrary;
            resources.ApplyResources(this._addButton, "_addButton");
            this._addButton.Name = "_addButton";
            this._addButton.Click += new System.EventHandler(this.OnAddButtonClick);

            ////////////// _deleteButton //////////////
            this._deleteButton.Image = LibManEditor.Strings.Delete;
            resources.ApplyResources(this._deleteButton, "_deleteButton");
            this._deleteButton.Name = "_deleteButton";
            this._deleteButton.Click += new EventHandler(this.OnDeleteButtonClick);

            ////////////// _propertiesButton //////////////
            this._propertiesButton.Image = LibManEditor.Strings.Properties;
            resources.ApplyResources(this._propertiesButton, "_propertiesButton");
            this._propertiesButton.Name = "_propertiesButton";
            this._propertiesButton.Click += new EventHandler(this.OnPropertiesButtonClick);

            ////////////// _detailsButton //////////////
            this._detailsButton.Image = LibManEditor.Strings.Details;
            resources.ApplyResources(this._detailsButton, "_detailsButton");
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.Click += new EventHandler(this.OnDetailsButtonClick);

            ////////////// _tryToReloadButton //////////////
            resources.ApplyResources(this._tryToReloadButton, "_tryToReloadButton");
            this._tryToReloadButton.Name = "_tryToReloadButton";
            this._tryToReloadButton.Click += new EventHandler(this.OnTryToReloadButtonClick);

            ////////////// _downloadSeparator //////////////
            this._downloadSeparator.Name = "_downloadSeparator";
            resources.ApplyResources(this._downloadSeparator, "_downloadSeparator");

            ////////////// _downloadMissingLibrariesButton //////////////
            this._downloadMissingLibrariesButton.Image = LibManEditor.Strings.Download;
            resources.ApplyResources(this._downloadMissingLibrariesButton, "_downloadMissingLibrariesButton");
            this._downloadMissingLibrariesButton.Name = "_downloadMissingLibrariesButton";
            this._downloadMissingLibrariesButton.Click += new EventHandler(this.OnDownloadMissingLibrariesButtonClick);

            ////////////// _placeholdersButton //////////////
            this._placeholdersButton.Image = LibManEditor.Strings.Placeholders;
            resources.ApplyResources(this._placeholdersButton, "_placeholdersButton");
            this._placeholdersButton.Name = "_placeholdersButton";
            this._placeholdersButton.Click += new EventHandler(this.OnPlaceholdersButtonClick);

            ////////////// _repositoryButton //////////////
            this._repositoryButton.Image = LibManEditor.Strings.LibManEditorSmall;
            resources.ApplyResources(this._repositoryButton, "_repositoryButton");
            this._repositoryButton.Name = "_repositoryButton";
            this._repositoryButton.Click += new EventHandler(this.OnRepositoryButtonClick);

            ////////////// _InfoButton //////////////
            resources.ApplyResources(this._InfoButton, "_InfoButton");
            this._InfoButton.Name = "_InfoButton";
            this._InfoButton.Click += new EventHandler(this.OnInfoButtonClick);

            ////////////// _NavigateForwardButton //////////////
            this._NavigateForwardButton.Alignment = ToolStripItemAlignment.Right;
            this._NavigateForwardButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._NavigateForwardButton, "_NavigateForwardButton");
            this._NavigateForwardButton.Name = "_NavigateForwardButton";
            this._NavigateForwardButton.Click += new EventHandler(this._NavigateForwardButton_Click);

            ////////////// _NavigateBackButton //////////////
            this._NavigateBackButton.Alignment = ToolStripItemAlignment.Right;
            this._NavigateBackButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._NavigateBackButton, "_NavigateBackButton");
            this._NavigateBackButton.Name = "_NavigateBackButton";
            this._NavigateBackButton.Click += new EventHandler(this._NavigateBackButton_Click);

            ////////////// _findButton //////////////
            resources.ApplyResources(this._findButton, "_findButton");
            this._findButton.Name = "_findButton";
            this._findButton.Click += new System.EventHandler(this.OnFindButtonClick);

            ////////////// _horzSplitter //////////////
            resources.ApplyResources(this._horzSplitter, "_horzSplitter");
            this._horzSplitter.Name = "_horzSplitter";
            this._horzSplitter.TabStop = false;

            ////////////// _contentsControl //////////////
            resources.ApplyResources(this._contentsControl, "_contentsControl");
            this._contentsControl.Name = "_contentsControl";

            ////////////// _hintPanel //////////////
            resources.ApplyResources(this._hintPanel, "_hintPanel");
            this._hintPanel.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this._hintPanel.Name = "_hintPanel";

            ////////////// LibManControl ( this ) ///////////////
            this.Controls.Add(this._contentsControl);
            this.Controls.Add(this._horzSplitter);
            this.Controls.Add(this._topPanel);
            resources.ApplyResources(this, "$this");
            this.Name = "LibManControl";
            this._topPanel.ResumeLayout(false);
            this._topPanel.PerformLayout();
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion


        private ToolStripButton _findButton;
        private CaptionStyleHintPanel _hintPanel;

        public LibManControl()
        {
            InitializeComponent();

            // Makes the contents control send its navigation requests back to this control's
            // NavigateTo.
            this._contentsControl.Navigator = this;
            this._toolStrip.Renderer = new ProfessionalToolStripRenderer();
            // The tree model gets this control so that it can call back into it, while the view
            // receives the model only in OnLoad.
            this._libraryTreeModel = new LibraryTreeModel(this);
            // The delegate lets the contents control ask for the currently selected library item
            // through LibManItemProvider.
            this._contentsControl.Initialize(true, new LibraryContentsControl.LibManItemProviderDelegate(this.LibManItemProvider), this);
            this._undoMgr = APEnvironment.CreateUndoMgr();
            System.Diagnostics.Debug.Assert((this._undoMgr != null));
            this._navigationHistory = new LList<NavigationHistoryItem>();
            // -1 marks an empty history; both navigation buttons stay disabled until
            // AddToNavigationHistory adds the first entry.
            this._iCurrNavigationPosition = -1;
            this._NavigateBackButton.Enabled = false;
            this._NavigateForwardButton.Enabled = false;

        }

        /// <summary>
        /// Two editor controls are equal when they edit the same object of the same project,
        /// whichever instances they are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var lec = (obj as LibManControl);
            return lec != null && this.ProjectHandle == lec.ProjectHandle && this.ObjectGuid == lec.ObjectGuid;
        }

        public override int GetHashCode()
        {
            // Combines the same two values that Equals compares, so equal controls produce equal
            // hash codes.
            return this.ProjectHandle.GetHashCode() ^ this.ObjectGuid.GetHashCode();
        }

        public bool IsLibraryTreeFocused {
            get {
                return _libraryTree.ContainsFocus;
            }
        }

        /// <summary>
        /// Only the designer container is disposed here; the event subscriptions are released in
        /// OnHandleDestroyed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Library infos are refreshed before the model is attached to the view at the next
            // lines, so the first display already has current infos and the download button state.
            this.UpdateLibraryInfos(false);
            _repositoryButton.Visible = Common.EnableRepositoryDialog;
            _repositorySeparator.Visible = Common.EnableRepositoryDialog;
            this._libraryTree.Model = this._libraryTreeModel;
            // Global library-manager and certificate events trigger reloads; OnHandleDestroyed
            // removes each of these subscriptions.
            APEnvironment.ManagedLibraryMgr.Installed += OnLibraryInstalled;
            APEnvironment.ManagedLibraryMgr.Uninstalled += OnLibraryUninstalled;
            APEnvironment.SecurityMgr.X509CertificateTrusted += OnX509CertificateTrusted;

            // This is the project-wide undo manager, not _undoMgr. Its compound-action events
            // drive _InCompoundActionCnt and the deferred reload.
            var undoMgr2 = APEnvironment.ObjectMgr.GetUndoManager(this.ProjectHandle) as IUndoManager2;
            if (undoMgr2 != null) {
                undoMgr2.BeforeBeginCompoundAction += UndoMgrOnBeforeBeginCompoundAction;
                undoMgr2.AfterEndCompoundAction += UndoMgrOnAfterEndCompoundAction;
            }

            // Subscribes only when no project structure is held. OnHandleDestroyed resets the
            // field to null, so a later load subscribes again without doubling the handler.
            if (_projectStructure == null) {
                this._projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(this.ProjectHandle);
                this._projectStructure.Changed += OnProjectStructureChanged;
            }

            this._libraryTree.SelectionChanged += new EventHandler(this.OnLibraryTreeSelectionChanged);
            _libraryTree.MouseUp += OnLibraryTreeMouseUp;
        }

        void OnProjectStructureChanged(object sender, PSChangedEventArgs e) {
            // pluggable is true when any change touches a device, an application or a library
            // manager other than this editor's object.
            var pluggable = e.Changes.Any(change =>
                typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType) ||
                typeof(IApplicationObject).IsAssignableFrom(change.AffectedNode.ObjectType) ||
                (typeof(ILibManObject).IsAssignableFrom(change.AffectedNode.ObjectType) &&
                change.AffectedNode.ObjectGuid != this.ObjectGuid));
            // refresh is true when any change concerns this editor's own object. Example: a change
            // set holding a device node and this object gives pluggable and refresh both true, so
            // nothing is updated here.
            var refresh = e.Changes.Any(change => change.AffectedNode.ObjectGuid.Equals(this.ObjectGuid));
            if (pluggable && !refresh) {
                this.UpdateLibraryInfos(true);
            }
        }

        private void OnLibraryUninstalled(object sender, GlobalManagedLibraryEventArgs e)
        {
            // Any library installed or uninstalled anywhere can change how this object's items
            // resolve, so the whole view reloads.
            this.Reload();
        }

        private void OnLibraryInstalled(object sender, GlobalManagedLibraryEventArgs e)
        {
            this.Reload();
        }

        private void OnX509CertificateTrusted(object sender, X509CertificateTrustEventArgs e)
        {
            // Hands the newly trusted certificate to Reload, which passes it on to the tree model
            // reload.
            this.Reload(e.TrustedCertificate);
        }

        /// <summary>
        /// Runs the action's Redo once to perform it for the first time, records it in the private
        /// undo history inside one compound action, and selects the ids Redo returned. The finally
        /// block closes the compound action, ends the tree update and commits a save even when Redo
        /// throws. If Redo returns something other than long[], the result is null and
        /// SetSelectedNodes only clears the selection.
        /// </summary>
        private long[] ExecuteAndRecordAction(IUndoableAction action)
        {
            try {
                _libraryTree.BeginUpdate();
                this._undoMgr.BeginCompoundAction("");
                System.Diagnostics.Debug.Assert((action != null));
                long[] newIds = action.Redo() as long[];
                this._undoMgr.AddAction(action);
                this.SetSelectedNodes(newIds);
                return newIds;
            } finally {
                this._undoMgr.EndCompoundAction();
                _libraryTree.EndUpdate();
                this.Save(true);
            }
        }

        /// <summary>
        /// Standard command identifiers that this editor handles itself; the framework's command
        /// guid is compared against them in CanExecuteStandardCommand and ExecuteStandardCommand.
        /// </summary>
        private static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        private static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
        private static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
        private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        private static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        private static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        private static readonly Guid GUID_ADDMANAGEDLIBRARY = new Guid("{4F2952DF-747F-4c91-9F8D-46F87680FAA2}");
        private static readonly Guid GUID_PROPERTIES = new Guid("{074427AB-E05A-4680-92C4-86B069AE881C}");
        /// <summary>
        /// Clipboard format name under which Copy stores a serialized byte array of items; CanPaste
        /// and Paste look for it.
        /// </summary>
        private static readonly string LIBMAN_CLIPBOARD_FORMAT = "{2BC0D0C9-9E9A-478d-8E0C-D8BD5002E134}";

        /// <summary>
        /// Fetches lazily and returns whatever is cached, including a to-modify copy, without
        /// fetching again. The handler is attached only when a new object is fetched.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (_metaObject == null) {
                this._metaObject = APEnvironment.ObjectMgr.GetObjectToRead(this.ProjectHandle, this.ObjectGuid);
                System.Diagnostics.Debug.Assert((_metaObject != null));
                this.AttachEventHandlers((ILibManObject) this._metaObject.Object);
            }
            return _metaObject;
        }

        public System.Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Public entry point that reloads without a newly trusted certificate.
        /// </summary>
        public void Reload()
        {
            this.Reload((X509Certificate2)null);
        }

        internal void Reload(X509Certificate2 cert)
        {
            // Inside a compound action of the project undo manager the reload is only flagged; it
            // runs when the outermost action ends.
            if (InCompoundAction) {
                bReloadAfterCompoundAction = true;
                return;
            }

            this._libraryTree.BeginUpdate();
            this._bInReload = true;

            // Detaching before the cache is dropped keeps the handler from being attached to the
            // same object twice when it is fetched again.
            if (this._metaObject?.Object is ILibManObject) {
                this.DetachEventHandlers((ILibManObject)this._metaObject.Object);
            }

            this._metaObject = null;
            this.UpdateLibraryInfos(false);
            this._libraryTreeModel.Reload(cert);
            // Undo history is discarded on every reload, so undo cannot reach back across a
            // reload.
            this._undoMgr.Clear();
            if (this._extensions != null) {
                foreach (var extension in this._extensions) {
                    extension.Reload();
                }
            }

            // The mapping is rebuilt only if the steps above fetched the object again; otherwise
            // the previous mapping stays in place.
            if (this._metaObject?.Object is ILibManObject9) {
                this._libraryIdMapping = new LibraryIdMapping((ILibManObject9)this._metaObject.Object);
            }

            // Recomputes the toolbar state and the navigator for the reloaded selection.
            this.OnLibraryTreeSelectionChanged(this, EventArgs.Empty);
            ShowHintWhichLibMan();
            this._bInReload = false;

            this._libraryTree.EndUpdate();
        }

        private void ShowHintWhichLibMan()
        {
            // An object without a parent gets the pool hint; otherwise the hint names the owning
            // application. If the parent stub is not found, the hint text is left as it was.
            if (_metaObject.ParentObjectGuid == System.Guid.Empty) {
                _hintPanel.HintText = Strings.HintWhichLibManPool;
            } else {
                IMetaObjectStub parentMos = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                if (parentMos != null) {
                    string parentName = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(parentMos);
                    _hintPanel.HintText = string.Format(Strings.HintWhichLibManApp, parentName);
                }
            }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Releases the handler on the previously edited object before switching to the new
            // one.
            if (this._metaObject != null) {
                this.DetachEventHandlers((ILibManObject)this._metaObject.Object);
            }
            this.ProjectHandle = nProjectHandle;
            this.ObjectGuid = objectGuid;
            this._metaObject = null;
            // Each extension is initialized with this editor and its pages are collected. An
            // extension whose Pages is null contributes none.
            this._extensions = APEnvironment.CreateLibManEditorExtensions();
            LList<ILibManEditorExtensionPage> pages = new LList<ILibManEditorExtensionPage>();
            foreach (var extension in this._extensions) {
                extension.Initialize(this);
                var laExtPages = extension.Pages;
                if (laExtPages != null) {
                    pages.AddRange(laExtPages);
                }
            }
            // With at least one extension page, the existing child controls are moved onto a first
            // tab whose Tag is null, which identifies the library tab; the extension tabs carry
            // their page in Tag. The TabControl becomes Controls[0], which SelectedExtensionPage
            // and SelectedExtensionPageIdentifier rely on.
            if (pages.Count > 0) {
                TabControl tabControl = new TabControl();
                TabPage libPage = new TabPage(LibManEditor.Strings.Libraries) { Tag = null };
                tabControl.TabPages.Add(libPage);
                for (int i = 0; i < this.Controls.Count; i++) {
                    Control c = this.Controls[i];
                    // RemoveAt(i--) followed by ++i keeps i at 0, so each pass takes the current
                    // first control. Example: with three controls, three passes move them in order
                    // until Controls is empty.
                    this.Controls.RemoveAt(i--);
                    libPage.Controls.Add(c);
                }
                tabControl.Dock = DockStyle.Fill;
                this.Controls.Add(tabControl);
                foreach (ILibManEditorExtensionPage page in pages) {
                    TabPage tabPage = new TabPage(page.Caption) { Tag = page };
                    Control pc = page.Control;
                    pc.Dock = DockStyle.Fill;
                    tabPage.Controls.Add(pc);
                    tabControl.TabPages.Add(tabPage);
                }
            }
        }

        public int ProjectHandle { get; private set; }

        /// <summary>
        /// Extensions save first. The object itself is written back only while it is a modifiable
        /// copy and the private undo manager has no open compound action. Inside a compound action
        /// the Do* methods' saves therefore do nothing, and the Save in the action's finally block
        /// writes the whole batch.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (this._extensions != null) {
                foreach (var extension in this._extensions) {
                    extension.Save(bCommit);
                }
            }
            if ((this._metaObject != null) &&
                this._metaObject.IsToModify &&
                !this._undoMgr.InCompoundAction) {
                APEnvironment.ObjectMgr.SetObject(this._metaObject, bCommit, this);
                // After write-back the cache is replaced by a fresh read copy, and the handler
                // moves with it.
                this.DetachEventHandlers((ILibManObject)this._metaObject.Object);
                this._metaObject = null;
                this.GetObjectToRead();
            }
        }

        /// <summary>
        /// Switches from a read copy to a modifiable copy only when needed; an already modifiable
        /// copy is returned as is. Any exception while fetching yields null, which callers treat as
        /// a reason to stop.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try {
                if ((this._metaObject == null) || (!this._metaObject.IsToModify)) {
                    if (this._metaObject != null) {
                        this.DetachEventHandlers((ILibManObject)this._metaObject.Object);
                    }
                    this._metaObject = APEnvironment.ObjectMgr.GetObjectToModify(this.ProjectHandle, this.ObjectGuid);
                    System.Diagnostics.Debug.Assert((this._metaObject != null));
                    this.AttachEventHandlers((ILibManObject)this._metaObject.Object);
                }
                return this._metaObject;
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Returns 0 for every pair of positions, so all positions compare as equal.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return 0;
        }

        /// <summary>
        /// An extension page that supports selection reports its own range. Otherwise the first
        /// selected tree node's item id is returned with length 1, or -1 and 0 when nothing is
        /// selected. The result is then translated to a static id when a mapping exists.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = -1;
            nLength = 0;
            var extPage = this.SelectedExtensionPage as ILibManEditorExtensionPage2;
            if (extPage != null) {
                extPage.GetSelection(ref nPosition, ref nLength);
            } else {
				SelectedTreeTableViewNodeCollection nodes = _libraryTree.SelectedNodes;
                if (nodes.Count > 0) {
                    TreeTableViewNode ttvn = nodes[0];
                    LibraryTreeNode ltn = this._libraryTree.GetModelNode(ttvn) as LibraryTreeNode;
                    System.Diagnostics.Debug.Assert(ltn != null);
                    nPosition = ltn.ItemId;
                    nLength = 1;
                }
                if (this._libraryIdMapping != null)
                    nPosition = this._libraryIdMapping.GetStaticIdByUniqueId(nPosition);
            }
        }

        /// <summary>
        /// Needs an ILibManObject9 read copy; the finder searches that object's node hierarchy by
        /// id.
        /// </summary>
        private ILibManNode FindLibManNode(long nLibraryId) {
            ILibManObject9 lmo9 = this.GetObjectToRead().Object as ILibManObject9;
            System.Diagnostics.Debug.Assert(lmo9 != null);
            LibraryTreeNodeFinder finder = new LibraryTreeNodeFinder();
            return finder.FindLibManNode(nLibraryId, lmo9);
        }

        /// <summary>
        /// Same lookup as above, but matching on the display name.
        /// </summary>
        private ILibManNode FindLibManNode(string displayName) {
            ILibManObject9 lmo9 = this.GetObjectToRead().Object as ILibManObject9;
            System.Diagnostics.Debug.Assert(lmo9 != null);
            LibraryTreeNodeFinder finder = new LibraryTreeNodeFinder();
            return finder.FindLibManNode(displayName, lmo9);
        }

        /// <summary>
        /// Searches only the direct children of parent; a null parent means the top level under the
        /// model's Sentinel.
        /// </summary>
        private LibraryTreeNode GetChildWithId(long nItemId, LibraryTreeNode parent)
        {
            ITreeTableNode root = parent ?? this._libraryTreeModel.Sentinel;
            for (int i = 0; i < root.ChildCount; ++i) {
                var child = root.GetChild(i) as LibraryTreeNode;

                if (child != null && child.ItemId == nItemId)
                    return child;
            }
            return null;
        }

        /// <summary>
        /// First compares every direct child, then descends child by child, so a match on a
        /// shallower level wins over one deeper in an earlier subtree. A node matches when its
        /// managed library, or its placeholder's effective resolution, has the given display name,
        /// compared case-insensitively.
        /// </summary>
        [Obsolete("warning: slow performance, do not use for search in whole libman")]
        private LibraryTreeNode FindLibraryTreeNode(LibraryTreeNode parent, string displayName)
        {
            ITreeTableNode root = parent ?? this._libraryTreeModel.Sentinel;

            for (int i = 0; i < root.ChildCount; i++) {
                var libTreeNode = root.GetChild(i) as LibraryTreeNode;
                var item = libTreeNode == null ? null : libTreeNode.Item;

                IManagedLibrary effectiveResolution;
                if (item is IManagedLibManItem)
                    effectiveResolution = ((IManagedLibManItem)item).ManagedLibrary;
                else if (item is IPlaceholderLibManItem)
                    effectiveResolution = ((IPlaceholderLibManItem)item).EffectiveResolution;
                else
                    effectiveResolution = null;

                if (effectiveResolution != null && String.Equals(effectiveResolution.DisplayName, displayName, StringComparison.OrdinalIgnoreCase)) {
                    return libTreeNode;
                }
            }

            for (int i = 0; i < root.ChildCount; i++) {
                var libTreeNode = root.GetChild(i) as LibraryTreeNode;
                var treeNode = FindLibraryTreeNode(libTreeNode, displayName);
                if (treeNode != null) {
                    return treeNode;
                }
            }

            return null;
        }

        internal LibraryTreeNode FindLibraryTreeNode(ILibManNode libManNode)
        {
            // Pushes the ids from the given node up to its root. Example: item 7 under 4 under 2
            // pushes 7, 4, 2.
            LStack<long> lstack = new LStack<long>();
            lstack.Push(libManNode.Id);
            ILibManNode parent = libManNode;
            while (parent.ParentNode != null) {
                parent = parent.ParentNode;
                lstack.Push(parent.Id);
            }
            LibraryTreeNode currLibTreeNode = null;
            // The descent relies on ToArray returning the ids in pop order, root first; for the
            // example above it walks 2, then 4, then 7. A missing level returns null.
            foreach (long nItemId in lstack.ToArray()) {
                var temp = this.GetChildWithId(nItemId, currLibTreeNode);
                if (temp == null) {
                    return null;
                }
                currLibTreeNode = temp;
            }
            return currLibTreeNode;
        }

        internal LibraryTreeNode FindLibraryTreeNode(long nLibraryId)
        {
            var libmanNode = this.FindLibManNode(nLibraryId);
            if (libmanNode == null) {
                return null;
            }
            return FindLibraryTreeNode(libmanNode);
        }

        private LibraryTreeNode FindLibraryTreeNode(string displayName)
        {
            var libmanNode = this.FindLibManNode(displayName);
            if (libmanNode == null) {
                return null;
            }
            return FindLibraryTreeNode(libmanNode);
        }

        public void Select(long nLibraryId, int nLength)
        {
            // Callers pass static ids; from here on the unique id is used.
            if (_libraryIdMapping != null)
                nLibraryId = _libraryIdMapping.GetUniqueIdByStaticId(nLibraryId);

			// An extension page that contains the range takes precedence: its tab is brought to
			// front and the selection is handed to it.
			if (this._extensions != null) {
                foreach (var extension in this._extensions) {
                    foreach (var extPage in extension.Pages.OfType<ILibManEditorExtensionPage2>()) {
                        if (extPage.ContainsRange(nLibraryId, nLength)) {
                            this.SelectedExtensionPageIdentifier = extPage.Identifier;
                            extPage.Select(nLibraryId, nLength);
                            return;
                        }
                    }
                }
            }

            if (_selecting) {
				return;
			}

            // A zero length or -1 id means nothing to select, and objects that are not
            // ILibManObject6 are not selected in the tree.
            if (nLength == 0 || nLibraryId == -1)
                return;
            if (!(this.GetObjectToRead().Object is ILibManObject6))
                return;
            if (!(this.GetObjectToRead().Object is ILibManObject))
                return;
            _selecting = true;
            try {
                LibraryTreeNode ltn = FindLibraryTreeNode(nLibraryId);
                if ( ltn != null )
                {
                    TreeTableViewNode ttvn = this._libraryTree.GetViewNode( ltn );
                    if ( ttvn != null )
                    {
                        ttvn.EnsureVisible(0);
                        // Already selected nodes are left alone, so an existing multi-selection
                        // that contains the target is kept.
                        if (!ttvn.Selected)
                        {
                            _libraryTree.DeselectAll();
                            ttvn.Selected = true;
                            ttvn.Focus(0);
                        }
                    }
                }
            }
            finally
            {
                _selecting = false;
            }
        }

        /// <summary>
        /// Markers are not shown in this editor, so this call has no effect.
        /// </summary>
        public void UnmarkAll(object tag)
        {
        }

        public IEditor Editor {
            get {
                return this;
            }
        }

        /// <summary>
        /// Like UnmarkAll, marking has no effect in this editor.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // The contents control is asked first; only commands it does not accept fall through
            // to this editor's own checks, and any other guid yields false.
            if (_contentsControl.CanExecuteStandardCommand(commandGuid))
                return true;

            if (commandGuid == GUID_EDITUNDO)
                return this.CanUndo;
            if (commandGuid == GUID_EDITREDO)
                return this.CanRedo;
            if (commandGuid == GUID_EDITCUT)
                return this.CanCut;
            if (commandGuid == GUID_EDITCOPY)
                return this.CanCopy;
            if (commandGuid == GUID_EDITPASTE)
                return this.CanPaste;
            if (commandGuid == GUID_EDITDELETE)
                return this.CanDelete;
            return false;
        }

        /// <summary>
        /// Lists the library tree first, followed by the panes the contents control reports.
        /// </summary>
        public Control[] Panes {
            get {
                LList<Control> result = new LList<Control>();
                result.Add(this._libraryTree);
                result.AddRange(_contentsControl.Panes);
                return result.ToArray();
            }
        }

        public Control Control {
            get {
                return this;
            }
        }

        public System.Drawing.Icon LargeIcon {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorLarge.ico");
            }
        }

        public string Description {
            get {
                return APEnvironment.ObjectMgr.GetFullName(ProjectHandle, ObjectGuid);
            }
        }

        public string Caption {
            get {
                // Prefers the name from the project structure and falls back to the stub's name
                // when the node is not found there.
                var node = APEnvironment.ObjectMgr.GetProjectStructure(ProjectHandle).FindNode(ObjectGuid, true);
                if (node != null)
                    return node.GetName(true);
                return APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).Name;
            }
        }

        /// <summary>
        /// The editor docks only as a floating window, here and in PossibleDockingPositions.
        /// </summary>
        public DockingPosition DefaultDockingPosition {
            get {
                return DockingPosition.Float;
            }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Mirrors CanExecuteStandardCommand: the contents control gets the first chance, and
            // guids handled by neither are ignored.
            if (_contentsControl.ExecuteStandardCommand(commandGuid))
                return;

            if (commandGuid == GUID_EDITUNDO) {
                this.Undo();
                return;
            }
            if (commandGuid == GUID_EDITREDO) {
                this.Redo();
                return;
            }
            if (commandGuid == GUID_EDITCUT) {
                this.Cut();
                return;
            }
            if (commandGuid == GUID_EDITCOPY) {
                this.Copy();
                return;
            }
            if (commandGuid == GUID_EDITPASTE) {
                this.Paste();
                return;
            }
            if (commandGuid == GUID_EDITDELETE) {
                this.Delete();
                return;
            }
        }

        public System.Drawing.Icon SmallIcon {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorSmall.ico");
            }
        }

        public DockingPosition PossibleDockingPositions {
            get {
                return DockingPosition.Float;
            }
        }

        public long[] AddManagedLibraries(string[] libraries, string[] namespaces, bool replaceByPlaceholdersIfPossible)
        {
            // The action's Redo adds the libraries and returns their ids, which
            // ExecuteAndRecordAction also selects.
            var action = new AddManagedLibrariesAction(this, libraries, namespaces, replaceByPlaceholdersIfPossible);
            return this.ExecuteAndRecordAction(action);
        }

        /// <summary>
        /// Adds one managed library under the given item id and returns its id, or -1 when it is
        /// rejected or the object cannot be modified. The order is: optional placeholder
        /// substitution, license prompt, signature check, item creation, duplicate check, then
        /// namespace, attributes and parameters are applied before the item is added and saved.
        /// </summary>
        internal long DoAddManagedLibrary(long nItemId, string stName, string stNamespace, ExtendedLibManItemAttributes attributes, IDictionary<string, IExpression> parameterValues, bool replaceByPlaceholderIfPossible)
        {
            if (stName == null) {
                throw new ArgumentNullException("stName");
            }

            var libmanObject = this.GetLibManObject(true);
            if (libmanObject == null) {
                return -1;
            }

            ILibManItem item = null;

            // In simplified mode the library may be replaced by a placeholder that the target
            // settings of the owning device map to it.
            if (ElreVia.LibManEditor.Common.EnableSimplifiedLibraryHandling && replaceByPlaceholderIfPossible) {
                var parentDeviceObject = this.GetParentDeviceObject();
                var deviceIdentification = parentDeviceObject != null ? this.GetDeviceIdentification(parentDeviceObject) : null;
                string placeholderName, resolution;
                // stNamespace is an out argument of this call, so it is replaced with the callee's
                // value whatever the result.
                if (Common.FindPlaceholderForLibrary(deviceIdentification != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification) : null, stName, out placeholderName, out resolution, out stNamespace)) {
                    if (libmanObject is ILibManObject3) {
                        // With a placeholder found, the library is looked up from then on by the
                        // placeholder's resolution instead of the requested name.
                        stName = resolution;
                        item = ((ILibManObject3)libmanObject).CreatePlaceholderLibManItem(placeholderName, stName, nItemId);
                    }
                }
            }

            IManagedLibraryRepository repo;
            var ml = APEnvironment.ManagedLibraryMgr.FindLibrary(stName, out repo);
            if (ml == null) {
                string stMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ManagedLibraryNotFound"), stName);
                APEnvironment.Engine.MessageService.Error(stMessage);
            }

            var license = ml is IManagedLibrary5 ? ((IManagedLibrary5)ml).RequiredLicenseInfo : null;
            if (license != null && !license.CheckLicense()) {
                var message = string.Format(Strings.LicenseRequiredPromptAdd2, license.NoLicenseText);
                // The prompt defaults to OK; any answer other than OK stops the add.
                if (APEnvironment.Engine.MessageService.Prompt(message, PromptChoice.OKCancel, PromptResult.OK) != PromptResult.OK) {
                    return -1;
                }
            }

            var verifiedLibrary = ml as IManagedLibrary4;
            var verifiedLibrary6 = ml as IManagedLibrary6;

            // Libraries with IManagedLibrary6 must be verified whenever they support verification.
            // Older IManagedLibrary4 libraries are checked only when the library's project info
            // enables signing, and they then need a public key token and a passed verification.
            if (verifiedLibrary6 != null) {
                if (verifiedLibrary6.SupportsVerification && !verifiedLibrary6.IsVerified()) {
                    var message = string.Format(Strings.ManagedLibraryNotVerified, verifiedLibrary.DisplayName);
                    APEnvironment.Engine.MessageService.Error(message);
                    return -1;
                }
            } else if (verifiedLibrary != null) {
                string silent = null;
                if (APEnvironment.ProjectInfoServices.GetActivateSigning(verifiedLibrary.ProjectInfo, ref silent)) {
                    if (verifiedLibrary.PublicKeyToken() == null || !verifiedLibrary.IsVerified()) {
                        var message = string.Format(Strings.ManagedLibraryNotVerified, verifiedLibrary.DisplayName);
                        APEnvironment.Engine.MessageService.Error(message);
                        return -1;
                    }
                }
            }

            if (item == null) {
                // Objects with ILibManObject2 create the item by name under the requested id, even
                // if the library was not resolved; other objects need the resolved library.
                if (libmanObject is ILibManObject2) {
                    item = ((ILibManObject2)libmanObject).CreateManagedLibManItem(stName, nItemId);
                } else if (ml != null) {
                    item = libmanObject.CreateManagedLibManItem(ml);
                } else {
                    return -1;
                }
            }

            System.Diagnostics.Debug.Assert((item != null));
            // Adding the same item twice is refused with a warning instead of an exception.
            if (libmanObject.Contains(item)) {
                string stMessage = string.Format(Strings.ManagedLibraryAlreadyInserted, stName);
                APEnvironment.Engine.MessageService.Warning(stMessage);
                return -1;
            }

            // A null namespace keeps whatever namespace the new item already has.
            if (stNamespace != null) {
                item.Namespace = stNamespace;
            }

            attributes.WriteToItem(item);

            if (parameterValues != null && item is ILibManItem3) {
                var itemParameterValues = ((ILibManItem3)item).GetParameterValues();
                // Given parameter values overwrite existing entries with the same key; other
                // entries remain.
                foreach (var parameterValue in parameterValues)
                    itemParameterValues[parameterValue.Key] = parameterValue.Value;
            }

            libmanObject.Add(item);
            this.UpdateLibraryInfos(false);
            this._libraryTreeModel.AddItem(item.Id, true);
            this.Save(true);
            return item.Id;
        }

        /// <summary>
        /// Reads the device identification from the stub's properties when present, which avoids
        /// loading the object. Otherwise it loads the object and prefers the identification without
        /// simulation.
        /// </summary>
        private IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mos) {
            foreach (IObjectProperty oprop in mos.Properties) {
                if (oprop is IDeviceProperty) {
                    return ((IDeviceProperty)oprop).DeviceIdentification;
                }
            }
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            if (metaObject.Object is IDeviceObject5) {
                return ((IDeviceObject5)metaObject.Object).DeviceIdentificationNoSimulation;
            }
            if (metaObject.Object is IDeviceObject) {
                return ((IDeviceObject)metaObject.Object).DeviceIdentification;
            }
            return null;
        }

        /// <summary>
        /// Walks from this object up through its parents, including the object itself, and returns
        /// the first device stub. It returns null when the empty guid above the root is reached.
        /// </summary>
        private IMetaObjectStub GetParentDeviceObject() {
            int projectHandle = this.ProjectHandle;
            Guid currentGuid = this.ObjectGuid;
            while (currentGuid != System.Guid.Empty) {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, currentGuid);
                System.Diagnostics.Debug.Assert((mos != null));
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType)) {
                    return mos;
                }
                currentGuid = mos.ParentObjectGuid;
            }
            return null;
        }

        public long[] AddUnmanagedLibraries(string[] paths, Guid projectConverterFactoryGuid)
        {
            var action = new AddUnmanagedLibrariesAction(this, paths, projectConverterFactoryGuid);
            return this.ExecuteAndRecordAction(action);
        }

        internal long DoAddUnmanagedLibrary(long nItemId, string stPath, Guid projectConverterFactoryGuid, string stNamespace, ExtendedLibManItemAttributes attributes)
        {
            if (stPath == null) {
                throw new ArgumentNullException("stPath");
            }

            var libmanObject = this.GetLibManObject(true);
            if (libmanObject == null) {
                return -1;
            }

            ILibManItem item;
            // The requested id is kept only when the object supports ILibManObject2 and the id is
            // not -1; otherwise the object assigns the id.
            if (libmanObject is ILibManObject2 && nItemId != -1) {
                // An empty converter guid adds the file as a plain unmanaged library; any other
                // guid adds a converted library built with that converter.
                if (projectConverterFactoryGuid == Guid.Empty) {
                    item = ((ILibManObject2)libmanObject).CreateUnmanagedLibManItem(stPath, nItemId);
                } else {
                    item = ((ILibManObject2)libmanObject).CreateConvertedLibManItem(stPath, projectConverterFactoryGuid, nItemId);
                }
            } else {
                if (projectConverterFactoryGuid == Guid.Empty) {
                    item = libmanObject.CreateUnmanagedLibManItem(stPath);
                } else {
                    item = libmanObject.CreateConvertedLibManItem(stPath, projectConverterFactoryGuid);
                }
            }

            System.Diagnostics.Debug.Assert((item != null));
            if (libmanObject.Contains(item)) {
                string stMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UnmanagedLibraryAlreadyInserted"), stPath);
                APEnvironment.Engine.MessageService.Warning(stMessage);
                return -1;
            }

            if (stNamespace != null) {
                item.Namespace = stNamespace;
            }
            
            attributes.WriteToItem(item);

            libmanObject.Add(item);
            this.UpdateLibraryInfos(false);
            this._libraryTreeModel.AddItem(item.Id, true);
            this.Save(true);
            return item.Id;
        }

        public long[] AddPlaceholderLibraries(string[] placeholderNames, string[] defaultResolutions, string[] namespaces)
        {
            var action = new AddPlaceholderLibrariesAction(this, placeholderNames, defaultResolutions, namespaces);
            return this.ExecuteAndRecordAction(action);
        }

        /// <summary>
        /// Adds one placeholder under the given item id and returns its id, or -1. Both names are
        /// required, and the default resolution must already be found by the library manager. Only
        /// ILibManObject3 objects can create placeholders.
        /// </summary>
        internal long DoAddPlaceholderLibrary(long nItemId, string stPlaceholderName, string stDefaultResolution, Guid resolverGuid, string stNamespace, ExtendedLibManItemAttributes attributes)
        {
            if (stPlaceholderName == null) {
                throw new ArgumentNullException("stPlaceholderName");
            }

            if (stDefaultResolution == null) {
                throw new ArgumentNullException("stDefaultResolution");
            }

            var libmanObject = this.GetLibManObject(true);
            if (libmanObject == null) {
                return -1;
            }

            IManagedLibraryRepository repo;
            var ml = APEnvironment.ManagedLibraryMgr.FindLibrary(stDefaultResolution, out repo);
            if (ml == null) {
                string stMessage = string.Format(Strings.ManagedLibraryNotFound, stDefaultResolution);
                APEnvironment.Engine.MessageService.Error(stMessage);
                return -1;
            }

            ILibManItem item;
            if (libmanObject is ILibManObject3) {
                item = ((ILibManObject3)libmanObject).CreatePlaceholderLibManItem(stPlaceholderName, stDefaultResolution, nItemId);
            } else {
                string stMessage = Strings.PlaceholderLibrariesNotSupported;
                APEnvironment.Engine.MessageService.Error(stMessage);
                return -1;
            }

            System.Diagnostics.Debug.Assert((item != null));

            // The resolver guid is set before the duplicate check, so Contains compares the fully
            // configured item.
            if (item is IPlaceholderLibManItem2) {
                ((IPlaceholderLibManItem2)item).ResolverGuid = resolverGuid;
            }
            
            if (libmanObject.Contains(item)) {
                string stMessage = string.Format(Strings.PlaceholderLibraryAlreadyInserted, stPlaceholderName);
                APEnvironment.Engine.MessageService.Warning(stMessage);
                return -1;
            }

            if (stNamespace != null) {
                item.Namespace = stNamespace;
            }
            
            attributes.WriteToItem(item);
            
            libmanObject.Add(item);
            this.UpdateLibraryInfos(false);
            this._libraryTreeModel.AddItem(item.Id, true);
            this.Save(true);
            return item.Id;
        }

        public bool CanProperties {
            get {
                // Simplified mode edits exactly one top-level library; the full dialog accepts any
                // number of them.
                if (Common.EnableSimplifiedLibraryHandling) {
                    return this.SelectedTopLevelNodeCount == 1;
                }
                return this.SelectedTopLevelNodeCount > 0;
            }
        }

        /// <summary>
        /// Both branches show a dialog on the read copy and, after OK, switch to the modifiable
        /// copy and record each change as its own action inside one compound action, saving in the
        /// finally block. The outer finally refocuses the tree even after an early return.
        /// </summary>
        public void Properties()
        {
            try {
                if (Common.EnableSimplifiedLibraryHandling) {
                    var libmanObject = this.GetLibManObject(false);
                    System.Diagnostics.Debug.Assert((libmanObject != null));
                    IList<string> blackList = Common.GetBlacklistedLibrariesForLibManObject(libmanObject);
                    var itemIds = GetSelectedTopLevelNodes();
                    System.Diagnostics.Debug.Assert((itemIds != null));
                    var libManItem = itemIds.Count == 1 ? itemIds[0].Item : null;
                    
                    IManagedLibrary ml;
                    if (libManItem is IManagedLibManItem) {
                        ml = ((IManagedLibManItem)libManItem).ManagedLibrary;
                    } else if (libManItem is IPlaceholderLibManItem) {
                        ml = ((IPlaceholderLibManItem)libManItem).EffectiveResolution;
                    } else {
                        ml = null;
                    }

                    // Libraries that do not resolve, or that the device description blacklists,
                    // open no dialog.
                    if (ml == null || Common.IsLibraryBlacklistedInDeviceDescr(ml.DisplayName, blackList))
                        return;

                    SimplePropertiesDialog dialog = new SimplePropertiesDialog();
                    dialog.Initialize(ml.Title, ml.Version, ml.Company, libManItem.Namespace);

                    if (dialog.ShowDialog(this) != DialogResult.OK) {
                        return;
                    }

                    libmanObject = this.GetLibManObject(true);
                    if (libmanObject == null) {
                        return;
                    }

                    try {
                        this._undoMgr.BeginCompoundAction(String.Empty);

                        // The item is looked up again by id because the one read before the dialog
                        // belongs to the read copy that GetObjectToModify replaced.
                        libManItem = libmanObject.Find(libManItem.Id);
                        System.Diagnostics.Debug.Assert(libManItem != null);
                        if (libManItem.Namespace != dialog.Namespace) {
                            var action = new ChangeNamespaceAction(this, libManItem.Id, dialog.Namespace);
                            this.ExecuteAndRecordAction(action);
                        }

                        return;
                    } finally {
                        this._undoMgr.EndCompoundAction();
                        this.Save(true);
                    }
                } else {
                    var libmanObject = this.GetLibManObject(false);
                    System.Diagnostics.Debug.Assert((libmanObject != null));
                    IList<string> blackList = Common.GetBlacklistedLibrariesForLibManObject(libmanObject);
                    var itemIds = GetSelectedTopLevelNodes();
                    System.Diagnostics.Debug.Assert((itemIds != null));
                    long[] ids = new long[itemIds.Count];
                    for (int i = 0; i < itemIds.Count; ++i) {
                        ids[i] = itemIds[i].ItemId;
                    }

                    PropertiesDialog dialog = new PropertiesDialog();
                    dialog.Initialize(libmanObject, ids, blackList);

                    // Cancel or an unchanged dialog returns before any modifiable copy is
                    // requested.
                    if (dialog.ShowDialog(this) != DialogResult.OK || !dialog.HasChanges) {
                        return;
                    }

                    libmanObject = this.GetLibManObject(true);
                    if (libmanObject == null) {
                        return;
                    }

                    try {
                        this._undoMgr.BeginCompoundAction(String.Empty);

                        for (int i = 0; i < ids.Length; i++) {
                            ILibManItem item = itemIds[i].Item;
                            System.Diagnostics.Debug.Assert((item != null));

                            // An empty namespace in the dialog means that the namespaces are left
                            // as they are.
                            if (!String.IsNullOrEmpty(dialog.Namespace) && item.Namespace != dialog.Namespace) {
                                var action = new ChangeNamespaceAction(this, item.Id, dialog.Namespace);
                                this.ExecuteAndRecordAction(action);
                            }

                            var attributes = ExtendedLibManItemAttributes.CreateFromItem(item);

                            // Each tri-state box left Indeterminate keeps that attribute as it is
                            // per item. Example: with one optional and one non-optional item
                            // selected, an untouched Optional box leaves both unchanged.
                            if (dialog.HideWhenReferencedAsDependency != CheckState.Indeterminate) {
                                attributes.HideWhenReferencedAsDependency = dialog.HideWhenReferencedAsDependency == CheckState.Checked;
                            }
                            if (dialog.PublishSymbolsInContainer != CheckState.Indeterminate) {
                                attributes.PublishSymbolsInContainer = dialog.PublishSymbolsInContainer == CheckState.Checked;
                            }
                            if (dialog.QualifiedAccessOnly != CheckState.Indeterminate) {
                                attributes.QualifiedOnly = dialog.QualifiedAccessOnly == CheckState.Checked;
                            }
                            if (dialog.Optional != CheckState.Indeterminate) {
                                attributes.Optional = dialog.Optional == CheckState.Checked;
                            }

                            var action1 = new ChangeExtendedAttributesAction(this, item.Id, attributes);
                            this.ExecuteAndRecordAction(action1);

                            if (item is IManagedLibManItem) {
                                string name;
                                AbstractVersion version;
                                string company;
                                Common.ParseDisplayName(item.Name, out name, out version, out company);
                                // A new version is applied by replacing the item with the library
                                // named "name, version (company)", using the name and company
                                // parsed from the current item.
                                if (!String.IsNullOrEmpty(dialog.Version) && version.ToString() != dialog.Version) {
                                    string str1 = String.Format("{0}, {1} ({2})", name, dialog.Version, company);
                                    ReplaceManagedLibraryAction action2 = new ReplaceManagedLibraryAction(this, item.Id, str1);
                                    this.ExecuteAndRecordAction(action2);
                                }
                            } else if (item is IPlaceholderLibManItem) {
                                if (!String.IsNullOrEmpty(dialog.DefaultLibrary) && ((IPlaceholderLibManItem)item).DefaultResolution != dialog.DefaultLibrary) {
                                    var action3 = new ChangeDefaultResolutionAction(this, item.Id, dialog.DefaultLibrary);
                                    this.ExecuteAndRecordAction(action3);
                                }
                            }
                        }

                        return;
                    } finally {
                        this._undoMgr.EndCompoundAction();
                        this.Save(true);
                    }
                }
            } finally {
                _libraryTree.Focus();
                _libraryTree.Select();
            }
        }

        public bool CanExport {
            get {
                return this.SelectedTopLevelNodeCount == 1;
            }
        }

        public void Export()
        {
            // Uses the first selected node, which may be nested. Nothing happens when it does not
            // resolve to a library.
            var node = GetSelectedNodes().FirstOrDefault();
            var libManItem = node != null ? node.Item : null;
            
            IManagedLibrary ml;
            if (libManItem is IManagedLibManItem) {
                ml = ((IManagedLibManItem)libManItem).ManagedLibrary;
            } else if (libManItem is IPlaceholderLibManItem) {
                ml = ((IPlaceholderLibManItem)libManItem).EffectiveResolution;
            } else {
                ml = null;
            }

            if (ml == null) {
                return;
            }

            LibraryUIServices.Singleton.ExportLibrary(this, ml);
        }

        /// <summary>
        /// Reads the old namespace from the read copy before changing the modifiable copy, and
        /// returns it to the caller. If no modifiable copy can be had, nothing changes but the old
        /// value is still returned.
        /// </summary>
        internal string DoChangeNamespace(long nItemId, string stNamespace)
        {
            var libmanObject = this.GetLibManObject(false);
            System.Diagnostics.Debug.Assert((libmanObject != null));
            ILibManItem item = libmanObject.Find(nItemId);
            System.Diagnostics.Debug.Assert((item != null));
            string stOldNamespace = item.Namespace;

            libmanObject = this.GetLibManObject(true);
            if (libmanObject != null) {
                item = libmanObject.Find(nItemId);
                System.Diagnostics.Debug.Assert((item != null));
                item.Namespace = stNamespace;
                this._libraryTreeModel.ModifyItem(item.Id);
                this.Save(true);
            }

            return stOldNamespace;
        }

        /// <summary>
        /// Like DoChangeNamespace: the previous attributes come from the read copy and are handed
        /// back through oldAttributes.
        /// </summary>
        internal void DoChangeExtendedAttributes(long nItemId, ExtendedLibManItemAttributes attributes, out ExtendedLibManItemAttributes oldAttributes)
        {
            var libmanObject = this.GetLibManObject(false);
            System.Diagnostics.Debug.Assert((libmanObject != null));
            ILibManItem item = libmanObject.Find(nItemId);

            oldAttributes = ExtendedLibManItemAttributes.CreateFromItem(item);

            libmanObject = this.GetLibManObject(true);
            if (libmanObject != null) {
                item = libmanObject.Find(nItemId);
                attributes.WriteToItem(item);
                this.Save(true);
            }
        }

        internal string DoChangeDefaultResolution(long nItemId, string stDefaultResolution)
        {
            var libmanObject = this.GetLibManObject(false);
            System.Diagnostics.Debug.Assert((libmanObject != null));
            IPlaceholderLibManItem plmi = libmanObject.Find(nItemId) as IPlaceholderLibManItem;
            System.Diagnostics.Debug.Assert((plmi != null));
            string stOldDefaultResolution = plmi.DefaultResolution;

            libmanObject = this.GetLibManObject(true);
            if (libmanObject != null) {
                plmi = libmanObject.Find(nItemId) as IPlaceholderLibManItem;
                System.Diagnostics.Debug.Assert((plmi != null));
                // The placeholder is released and loaded again around the change so that it
                // resolves against the new default.
                plmi.Release();
                plmi.DefaultResolution = stDefaultResolution;
                plmi.Load();
                this.UpdateLibraryInfos(false);
                this._libraryTreeModel.ModifyItem(plmi.Id);
                this.Save(true);
            }

            return stOldDefaultResolution;
        }

        /// <summary>
        /// True only for exactly one selected node with an item. Without a file reference it is
        /// reloadable unless it is a placeholder that needs no resolution; with a file reference it
        /// is reloadable only when Common.GetLibraryContext finds no context for its name. An
        /// ApplicationException while reading the file reference yields false.
        /// </summary>
        public bool CanTryToReloadLibrary {
            get {
                var libTreeNodes = this.GetSelectedNodes();
                System.Diagnostics.Debug.Assert((libTreeNodes != null));
                if (libTreeNodes.Length != 1) {
                    return false;
                }

                if (libTreeNodes[0].Item == null) {
                    return false;
                }

                IPreCompileContext context;
                try {
                    if (libTreeNodes[0].Item.FileReference == null) {
                        var placeholder3 = libTreeNodes[0].Item as IPlaceholderLibManItem3;
                        return placeholder3 == null || !placeholder3.ResolutionNotRequired;
                    }
                } catch (ApplicationException) {
                    return false;
                }

                if (libTreeNodes[0].Item is IManagedLibManItem && ((IManagedLibManItem)libTreeNodes[0].Item).ManagedLibrary != null) {
                    // The name checked is the managed library's display name, a placeholder's
                    // effective resolution, or else the item's own name.
                    context = Common.GetLibraryContext(((IManagedLibManItem)libTreeNodes[0].Item).ManagedLibrary.DisplayName);
                } else if (libTreeNodes[0].Item is IPlaceholderLibManItem && ((IPlaceholderLibManItem)libTreeNodes[0].Item).EffectiveResolution != null) {
                    context = Common.GetLibraryContext(((IPlaceholderLibManItem)libTreeNodes[0].Item).EffectiveResolution.DisplayName);
                } else {
                    context = Common.GetLibraryContext(libTreeNodes[0].Item.Name);
                }
                return context == null;
            }
        }

        /// <summary>
        /// Resolves the referenced library only for a single selected node and returns it only if
        /// it is an IManagedLibrary6.
        /// </summary>
        private IManagedLibrary6 GetLibraryOfSelectedNode() {
            var libTreeNodes = this.GetSelectedNodes();
            System.Diagnostics.Debug.Assert((libTreeNodes != null));
            IManagedLibrary6 ml6 = null;
            if (1 == libTreeNodes.Length && libTreeNodes[0].Item != null) {
                IManagedLibraryRepository repo = null;
                ml6 = Common.GetReferencedLibrary(libTreeNodes[0].Item, out repo) as IManagedLibrary6;
            }
            return ml6;
        }

        private X509Certificate2 GetCertificateOfSelectedLibrary() {
            var ml6 = this.GetLibraryOfSelectedNode();
            X509Certificate2 lCert = null;
            // A certificate is returned only for a library that supports verification and passes
            // it.
            if (ml6 != null && ml6.SupportsVerification && ml6.IsVerified()) {
                lCert = ml6.Certificate;
            }
            return lCert;
        }

        internal bool HasLibraryCertificate {
            get {
                var ml6 = this.GetLibraryOfSelectedNode();
                return ml6 != null && ml6.SupportsVerification && ml6.IsVerified() && ml6.Certificate != null;
            }
        }

        internal bool HasLibraryUntrustedSelfSignedCertificate {
            get {
                var libCert = this.GetCertificateOfSelectedLibrary();
                return APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(libCert);
            }
        }

        /// <summary>
        /// Trusts the selected library's certificate only if it is untrusted and self-signed, and
        /// reloads only when trusting succeeded.
        /// </summary>
        internal void TrustSelfSignedCertificate() {
            var libCert = this.GetCertificateOfSelectedLibrary();
            if (APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(libCert) &&
                APEnvironment.SecurityMgr.TrustCertificate(libCert)) {
                this.Reload();
            }
        }

        public void TryToReloadLibrary()
        {
            var libTreeNodes = this.GetSelectedNodes();
            System.Diagnostics.Debug.Assert((libTreeNodes != null));
            if (libTreeNodes.Length == 1) {
                try {
                    // Items without a file reference are loaded again; otherwise the file
                    // reference is updated. Failures are shown as an error message, not thrown.
                    if (libTreeNodes[0].Item.FileReference == null) {
                        libTreeNodes[0].Item.Load();
                    } else {
                        libTreeNodes[0].Item.FileReference.Update();
                    }
                    this.UpdateLibraryInfos(false);
                    this._libraryTreeModel.ModifyItem(libTreeNodes[0].ItemId);
                    this.OnLibraryTreeSelectionChanged(this, EventArgs.Empty);
                } catch (Exception e) {
                    APEnvironment.Engine.MessageService.Error(e.Message);
                }
            }
        }

        private bool CanDelete {
            get {
                return this.SelectedTopLevelNodeCount > 0;
            }
        }

        private void Delete()
        {
            var libmanObject = this.GetLibManObject(true);
            if (libmanObject == null) {
                return;
            }

            // Only top-level nodes are removed; nested nodes in the selection are skipped.
            var selectedNodes = this.GetSelectedTopLevelNodes();
            System.Diagnostics.Debug.Assert((selectedNodes != null));
            long[] itemIds = new long[selectedNodes.Count];
            for (int i = 0; i < selectedNodes.Count; ++i) {
                itemIds[i] = selectedNodes[i].ItemId;
            }

            var action = new RemoveLibrariesAction(this, itemIds);
            this.ExecuteAndRecordAction(action);
        }

        /// <summary>
        /// Returns the removed item, or null when the object cannot be modified or the user
        /// cancels.
        /// </summary>
        internal ILibManItem DoDelete(long nItemId)
        {
            var libmanObject = this.GetLibManObject(true);
            if (libmanObject == null) {
                return null;
            }
            var item = libmanObject.Find(nItemId);
            if (item.SystemLibrary) {
                var stMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PromptRemoveSystemLibrary"), item.Name);
                // Removing a system library needs confirmation, and the prompt defaults to Cancel.
                if (APEnvironment.Engine.MessageService.Prompt(stMessage, PromptChoice.OKCancel, PromptResult.Cancel) != PromptResult.OK) {
                    return null;
                }
            }
            libmanObject.Remove(nItemId);
            
            this.UpdateLibraryInfos(false);
            this._libraryTreeModel.RemoveItem(nItemId);
            this.Save(true);
            return item;
        }

        internal bool CanPlaceholders {
            get {
                // The placeholders dialog is available only for ILibManObject5 objects that have a
                // placeholder redirection.
                var lmo5 = this.GetLibManObject(false) as ILibManObject5;
                return lmo5 != null && lmo5.PlaceholderRedirection != null;
            }
        }

        void SetFrameCursor(Cursor cursor) {
            // The wait cursor is set only when the frame is a Form; otherwise the call has no
            // effect.
            if (APEnvironment.Engine.Frame is Form) {
                ((Form)APEnvironment.Engine.Frame).Cursor = cursor;
            }
        }

        internal void Placeholders()
        {
            var dialog = new LibManEditor.PlaceholdersDialog.PlaceholderDialog2();
            dialog.Initialize(this);

            // Fixed key under which the dialog's size and position are restored and stored.
            var placeholderDialogStateStoreId = new Guid("{88888888-e2cc-405e-a863-1824b837ebf5}");
            DialogHelper.RestoreStateWithPosition(dialog, placeholderDialogStateStoreId);

            // Only OK with at least one changed placeholder triggers saving and re-resolution.
            if (dialog.ShowDialog(this) == DialogResult.OK && dialog.ChangedPlaceholders.Any()) {

                this.SetFrameCursor(Cursors.WaitCursor);

                this.Save(true);

                // Collects the placeholder items whose names are among the changed placeholders.
                var placeholders=
                    this.GetLibManObject(false).GetAllLibraries(false).
                    OfType<IPlaceholderLibManItem>().
                    Where(plmi => dialog.ChangedPlaceholders.Contains(plmi.PlaceholderName));

                // The project undo manager groups all recursive resolutions into one compound
                // action.
                var undoMgr = APEnvironment.ObjectMgr.GetUndoManager(this.ProjectHandle);
                try {
                    undoMgr.BeginCompoundAction(string.Empty);

                    foreach (var placeholder in placeholders) {
                        APEnvironment.UnboundPlaceholderService.ResolveUnboundPlaceholdersRecursively(
                            this._metaObject.ProjectHandle, this._metaObject.ObjectGuid, placeholder, null);
                    }
                } finally {
                    // Reload runs while the compound action is still open. When the project undo
                    // manager raises its compound events, this only sets the deferral flag, and
                    // the real reload follows from UndoMgrOnAfterEndCompoundAction once
                    // EndCompoundAction closes the outermost action.
                    this.Reload();
                    undoMgr.EndCompoundAction();
                    this.SetFrameCursor(Cursors.Default);
                }
            }

            // The dialog state is stored after Cancel as well.
            DialogHelper.StoreState(dialog, placeholderDialogStateStoreId);

            _libraryTree.Focus();
            _libraryTree.Select();
        }

        /// <summary>
        /// Needs exactly one top-level node and exactly one selected node overall, with a file
        /// reference. Its name is taken from the managed library or the placeholder's effective
        /// resolution, and the library must be found together with its repository. An
        /// ApplicationException while reading the file reference yields false.
        /// </summary>
        public bool CanDetails {
            get {
                if (this.SelectedTopLevelNodeCount != 1) {
                    return false;
                }
                var libTreeNodes = this.GetSelectedNodes();
                System.Diagnostics.Debug.Assert((libTreeNodes != null));
                if (libTreeNodes.Length != 1) {
                    return false;
                }

                if (libTreeNodes[0].Item == null) {
                    return false;
                }

                try {
                    if (libTreeNodes[0].Item.FileReference == null) {
                        return false;
                    }
                } catch (ApplicationException) {
                    return false;
                }

                string libName = null;
                if (libTreeNodes[0].Item is IManagedLibManItem &&
                    ((IManagedLibManItem)libTreeNodes[0].Item).ManagedLibrary != null) {
                    libName = ((IManagedLibManItem)libTreeNodes[0].Item).ManagedLibrary.DisplayName;
                } else if (libTreeNodes[0].Item is IPlaceholderLibManItem &&
                    ((IPlaceholderLibManItem)libTreeNodes[0].Item).EffectiveResolution != null) {
                    libName = ((IPlaceholderLibManItem)libTreeNodes[0].Item).EffectiveResolution.DisplayName;
                }

                if (String.IsNullOrEmpty(libName)) {
                    return false;
                }

                IManagedLibraryRepository repo;
                var library = APEnvironment.ManagedLibraryMgr.FindLibrary(libName, out repo);
                if (library == null || repo == null) {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns null when the requested copy cannot be obtained, for example when
        /// GetObjectToModify fails.
        /// </summary>
        public ILibManObject GetLibManObject(bool bToModify)
        {
            IMetaObject metaObject;

            if (bToModify) {
                metaObject = this.GetObjectToModify();
            } else {
                metaObject = this.GetObjectToRead();
            }

            if (metaObject == null) {
                return null;
            }

            return (ILibManObject) metaObject.Object;
        }

        /// <summary>
        /// Returns null while the library tab is shown or there are no tabs at all.
        /// </summary>
        public string SelectedExtensionPageIdentifier {
            get {
                var page = this.SelectedExtensionPage;
                return page == null ? null : page.Identifier;
            }
            set {
                // Setting null selects the library tab, whose Tag is null; any other value selects
                // the extension page with that identifier. Without a TabControl the value is
                // ignored.
                if (this.Controls.Count > 0 && this.Controls[0] is TabControl) {
                    foreach (TabPage tabPage in ((TabControl)this.Controls[0]).TabPages) {
                        if ((tabPage.Tag is ILibManEditorExtensionPage && ((ILibManEditorExtensionPage)tabPage.Tag).Identifier == value) ||
                            tabPage.Tag == null && value == null) {
                            ((TabControl)this.Controls[0]).SelectedTab = tabPage;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Relies on SetObject having placed the TabControl at Controls[0].
        /// </summary>
        private ILibManEditorExtensionPage SelectedExtensionPage {
            get {
                if (this.Controls.Count > 0 && this.Controls[0] is TabControl &&
                    ((TabControl)this.Controls[0]).SelectedTab != null &&
                    ((TabControl)this.Controls[0]).SelectedTab.Tag is ILibManEditorExtensionPage) {
                    return (ILibManEditorExtensionPage)((TabControl)this.Controls[0]).SelectedTab.Tag;
                }
                return null;
            }
        }

        private LibraryTreeNode[] GetSelectedNodes()
        {
            // While an extension tab is shown, no tree nodes count as selected, so every
            // selection-based Can* check fails there.
            if (this.SelectedExtensionPageIdentifier != null) {
                return new LibraryTreeNode[0];
            }

            LibraryTreeNode[] nodes = new LibraryTreeNode[this._libraryTree.SelectedNodes.Count];
            for (int i = 0; i < this._libraryTree.SelectedNodes.Count; ++i) {
                TreeTableViewNode ttvn = this._libraryTree.SelectedNodes[i];
                LibraryTreeNode temp = (this._libraryTree.GetModelNode(ttvn) as LibraryTreeNode);
                if (this._bObjectAlreadyDisposed && temp == null) {
                    return new LibraryTreeNode[0];
                }
                System.Diagnostics.Debug.Assert(temp != null);
                nodes[i] = temp;
            }
            return nodes;
        }

        /// <summary>
        /// A node counts as top level when its model parent is null.
        /// </summary>
        internal IList<LibraryTreeNode> GetSelectedTopLevelNodes()
        {
            LList<LibraryTreeNode> list = new LList<LibraryTreeNode>();

            if (this.SelectedExtensionPageIdentifier == null) {
                foreach (TreeTableViewNode ttvn in this._libraryTree.SelectedNodes) {
                    var node = this._libraryTree.GetModelNode(ttvn) as LibraryTreeNode;
                    System.Diagnostics.Debug.Assert(node != null);
                    if (node.Parent == null) {
                        list.Add(node);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Counts the same top-level nodes without building a list; it returns 0 on the extension
        /// tabs or after disposal.
        /// </summary>
        private int SelectedTopLevelNodeCount {
            get {
                int cnt = 0;
                if (this.SelectedExtensionPageIdentifier == null) {
                    foreach (TreeTableViewNode ttvn in this._libraryTree.SelectedNodes) {
                        var node = this._libraryTree.GetModelNode(ttvn) as LibraryTreeNode;
                        if (this._bObjectAlreadyDisposed && node == null) {
                            return 0;
                        }
                        System.Diagnostics.Debug.Assert(node != null);
                        if (node.Parent == null) {
                            ++cnt;
                        }
                    }
                }
                return cnt;
            }
        }

        private void SetSelectedNodes(long[] itemIds)
        {
            try {
                // Switches back to the library tab first so that the new selection is visible.
                this.SelectedExtensionPageIdentifier = null;
                _libraryTree.BeginUpdate();

                System.Diagnostics.Debug.Assert((this.GetLibManObject(false) != null));
                _libraryTree.DeselectAll();

                if (itemIds != null) {
                    // Ids without a model or view node are skipped. Focus ends on the last id that
                    // was found, and null ids only clear the selection.
                    foreach (long nItemId in itemIds) {
                        // find out hierarchy items
                        var temp = this._libraryTreeModel.FindNode(nItemId);

                        TreeTableViewNode ttvn = temp == null ? null : this._libraryTree.GetViewNode(temp);
                        if (ttvn != null) {
                            ttvn.Selected = true;
                            ttvn.Focus(0);
                            ttvn.EnsureVisible(0);
                        }
                    }
                }
            } finally {
                _libraryTree.EndUpdate();
            }
        }

        /// <summary>
        /// Removes every subscription that OnLoad made and releases the item handler.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (this._metaObject?.Object is ILibManObject) {
                this.DetachEventHandlers((ILibManObject)this._metaObject.Object);
            }

            APEnvironment.ManagedLibraryMgr.Installed -= OnLibraryInstalled;
            APEnvironment.ManagedLibraryMgr.Uninstalled -= OnLibraryUninstalled;
            APEnvironment.SecurityMgr.X509CertificateTrusted -= OnX509CertificateTrusted;
            try {
                var undoMgr2 = APEnvironment.ObjectMgr.GetUndoManager(this.ProjectHandle) as IUndoManager2;
                if (undoMgr2 != null) {
                    undoMgr2.BeforeBeginCompoundAction -= UndoMgrOnBeforeBeginCompoundAction;
                    undoMgr2.AfterEndCompoundAction -= UndoMgrOnAfterEndCompoundAction;
                }

            } catch (InvalidProjectHandleException) {
                // handle may already have been destroyed before (e.g. when project is closing)
            }

            // Resetting the field lets a later OnLoad subscribe again.
            if (_projectStructure != null) {
                this._projectStructure.Changed -= OnProjectStructureChanged;
                this._projectStructure = null;
            }

            this._libraryTree.SelectionChanged -= this.OnLibraryTreeSelectionChanged;
            this._libraryTree.MouseUp -= OnLibraryTreeMouseUp;

            base.OnHandleDestroyed(e);
        }

        private bool InCompoundAction {
            get { return _InCompoundActionCnt > 0; }
        }

        /// <summary>
        /// The count is floored at zero, so an end event without a matching begin seen by this
        /// control cannot leave it negative.
        /// </summary>
        private void UndoMgrOnAfterEndCompoundAction(object sender, EventArgs e)
        {
            this._InCompoundActionCnt--;
            if (this._InCompoundActionCnt < 0) {
                this._InCompoundActionCnt = 0;
            }

            // Runs the deferred reload once the outermost compound action has ended.
            if (!InCompoundAction && bReloadAfterCompoundAction) {
                this.Reload();
                this.bReloadAfterCompoundAction = false;
            }
        }

        private void UndoMgrOnBeforeBeginCompoundAction(object sender, EventArgs e)
        {
            // The flag is reset only when the outermost compound action begins, so reload requests
            // from nested actions are kept.
            if (_InCompoundActionCnt == 0) {
                this.bReloadAfterCompoundAction = false;
            }
            this._InCompoundActionCnt++;
        }

        private void AttachEventHandlers(ILibManObject lmo)
        {
            System.Diagnostics.Debug.Assert((lmo != null));
            lmo.ItemContentChanged += OnItemContentChanged;
        }

        private void DetachEventHandlers(ILibManObject lmo)
        {
            System.Diagnostics.Debug.Assert((lmo != null));
            lmo.ItemContentChanged -= OnItemContentChanged;
        }

        /// <summary>
        /// Item changes are ignored during a reload, deferred during a compound action, and
        /// otherwise applied to the single item's tree node and to the toolbar state.
        /// </summary>
        private void OnItemContentChanged(object sender, LibManItemEventArgs e)
        {
            try {
                if (_bInReload) {
                    return;
                }

                if (InCompoundAction) {
                    this.bReloadAfterCompoundAction = true;
                    return;
                }

                // Only the outermost call opens and closes the tree update, so nested calls
                // repaint once.
                if (_reentranceCount == 0) {
                    _libraryTree.BeginUpdate();
                }
                _reentranceCount++;

                this.UpdateLibraryInfos(false);
                this._libraryTreeModel.ModifyItem(e.Item.Id);
                this.OnLibraryTreeSelectionChanged(this, EventArgs.Empty);

                _reentranceCount--;
                if (_reentranceCount == 0) {
                    _libraryTree.EndUpdate();
                }

            } catch (ObjectDisposedException) {
                this._bObjectAlreadyDisposed = true;
            }
        }

        private bool CanUndo {
            get { return _undoMgr.CanUndo; }
        }

        private bool CanRedo {
            get { return _undoMgr.CanRedo; }
        }

        private void Undo()
        {
            // A modifiable copy must be available before undoing; otherwise nothing is undone.
            // Undo returns the ids to select.
            if (this.GetLibManObject(true) != null) {
                try {
                    _libraryTree.BeginUpdate();
                    long[] itemIds = this._undoMgr.Undo() as long[];
                    this.SetSelectedNodes(itemIds);
                }
                finally {
                    _libraryTree.EndUpdate();
                }
            }
        }

        private void Redo()
        {
            if (this.GetLibManObject(true) != null) {
                try {
                    _libraryTree.BeginUpdate();
                    long[] itemIds = this._undoMgr.Redo() as long[];
                    this.SetSelectedNodes(itemIds);
                }
                finally {
                    _libraryTree.EndUpdate();
                }
            }
        }

        private bool CanCut {
            // Cut needs both a copyable selection and at least one top-level node to delete.
            get { return this.CanCopy && this.CanDelete; }
        }

        private bool CanCopy {
            // Any selected node, including nested ones, can be copied, but only on the library
            // tab.
            get { return this.SelectedExtensionPageIdentifier == null && this._libraryTree.SelectedNodes.Count > 0; }
        }

        private bool CanPaste {
            get {
                var data = Clipboard.GetDataObject();
                return data != null && data.GetDataPresent(LIBMAN_CLIPBOARD_FORMAT);
            }
        }

        private void Cut()
        {
            this.Copy();
            // Copy takes every selected node, while Delete removes only the top-level ones.
            this.Delete();
        }

        private void Copy()
        {
            var libTreeNodes = this.GetSelectedNodes();
            System.Diagnostics.Debug.Assert((libTreeNodes != null));
            ILibManItem[] items = new ILibManItem[libTreeNodes.Length];
            for (int i = 0; i < libTreeNodes.Length; ++i) {
                items[i] = libTreeNodes[i].Item;
            }
            // Items are serialized into a byte array under the editor's own clipboard format.
            var data = Common.LibManItemsToByteArray(items);
            Clipboard.SetDataObject(new DataObject(LIBMAN_CLIPBOARD_FORMAT, data));
        }

        /// <summary>
        /// Re-adds each pasted item by its kind: managed by name, unmanaged by path, converted by
        /// path and converter, placeholder with its default resolution. Items of any other kind are
        /// skipped. Each add runs through ExecuteAndRecordAction, which opens nested compound
        /// actions inside the outer one.
        /// </summary>
        private void Paste()
        {
            var newIds = new List<long>();
            try {
                this._undoMgr.BeginCompoundAction(String.Empty);
                var data = Clipboard.GetDataObject();
                var dataObj = data != null ? data.GetData(LIBMAN_CLIPBOARD_FORMAT) as byte[] : null;
                var items = dataObj != null ? Common.ByteArrayToLibManItems(dataObj) : null;

                if (items != null) {
                    foreach (var item in items) {
                        long[] ids = null;
                        if (item is IManagedLibManItem) {
                            // new string[1] passes a single null namespace, so the new item keeps
                            // its own namespace.
                            ids = this.AddManagedLibraries(
                                new string[] { item.Name },
                                new string[1],
                                false);
                        } else {
                            var ulItem = item as IUnmanagedLibManItem;
                            if (ulItem != null) {
                                ids = this.AddUnmanagedLibraries(
                                    new string[] { ulItem.Path },
                                    Guid.Empty);
                            } else {
                                var clItem = item as IConvertedLibManItem;
                                if (clItem != null) {
                                    ids = this.AddUnmanagedLibraries(
                                        new string[] { clItem.Path },
                                        clItem.ProjectConverterFactoryGuid);
                                }

                                else {
                                    var plItem = item as IPlaceholderLibManItem;
                                    if (plItem != null) {
                                        ids = this.AddPlaceholderLibraries(
                                            new string[] { plItem.PlaceholderName },
                                            new string[] { plItem.DefaultResolution },
                                            new string[1]);
                                    }
                                }
                            }
                        }

                        if (ids != null) {
                            newIds.AddRange(ids);
                        }
                    }
                }
            } catch {
            } finally {
                this._undoMgr.EndCompoundAction();
                this.Save(true);
            }

            // Unbound placeholders of the new items are resolved after the compound action has
            // been closed.
            AbstractAddLibraryCommand.ResolveUnboundPlaceholdersFor(this, newIds);
        }

        /// <summary>
        /// Also called directly with this as sender after reloads and item changes, in which case
        /// focus moves to this control. The navigator is refilled with the object guid that
        /// NavigateTo may have set.
        /// </summary>
        private void OnLibraryTreeSelectionChanged(object sender, EventArgs e)
        {
            this._propertiesButton.Enabled = this.CanProperties;
            this._deleteButton.Enabled = this.CanDelete;
            this._tryToReloadButton.Visible = this.CanTryToReloadLibrary;
            _repositoryButton.Visible = Common.EnableRepositoryDialog;
            _repositorySeparator.Visible = Common.EnableRepositoryDialog;
            this._placeholdersButton.Visible = true;
            this._placeholdersButton.Enabled = this.CanPlaceholders;
            this._placeholdersSeparator.Visible = !Common.EnableSimplifiedLibraryHandling;
            this._detailsButton.Enabled = this.CanDetails;
            this._contentsControl.RefillNavigator(this._objectGuidToSelectForRefillNavigator);
            
            Control c = sender as Control;
            if (c != null) {
                c.Focus();
            }
        }

        private void OnLibraryTreeMouseUp(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                // Shows the frame's context menu at the click position, relative to the tree.
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _libraryTree, new System.Drawing.Point(e.X, e.Y));
            }
        }

        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            return new LibManPrintPainter(this.GetLibManObject(false));
        }

        public void RefreshViews()
        {
            this._contentsControl.RefreshViews(null);
        }

        private ILibManItem LibManItemProvider()
        {
            LibraryTreeNode[] selectedNodes = this.GetSelectedNodes();
            if (selectedNodes != null && selectedNodes.Length == 1) {
                var lmo = this.GetLibManObject(false);
                System.Diagnostics.Debug.Assert((lmo != null));

                // The item is looked up again by id on the read copy; it is null unless exactly
                // one node is selected.
                return lmo.Find(selectedNodes[0].ItemId);
            }
            return null;
        }

        private void DisplayDetails()
        {
            LibraryTreeNode[] libTreeNodes = this.GetSelectedNodes();
            System.Diagnostics.Debug.Assert((libTreeNodes != null));
            if (libTreeNodes.Length == 1) {
                try {
                    IManagedLibraryRepository repo;
                    // Details are shown only for a library found together with its repository;
                    // errors are reported as messages.
                    IManagedLibrary ml = Common.GetReferencedLibrary(libTreeNodes[0].Item, out repo);
                    if (ml != null && repo != null) {
                        var dialog = new ManagedLibraryDetailsDialog();
                        dialog.Initialize(ml, repo, Guid.Empty);
                        dialog.ShowDialog(this);
                    }
                } catch (Exception e) {
                    APEnvironment.Engine.MessageService.Error(e.Message);
                }
            }

            _libraryTree.Focus();
            _libraryTree.Select();
        }

        public void SelectObject(int projectHandle, Guid objectGuid)
        {
            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            if (proj == null) {
                return;
            }

            // Looks up the tree node by the project's Id and selects it before the object inside
            // it is selected.
            LibraryTreeNode ltn = this.FindLibraryTreeNode(proj.Id);
            if (ltn == null) {
                return;
            }

            TreeTableViewNode ttvn = this._libraryTree.GetViewNode(ltn);
            if (ttvn != null) {
                ttvn.EnsureVisible(0);
                this._libraryTree.DeselectAll();
                ttvn.Selected = true;
                ttvn.Focus(0);

                this._libraryTree.Focus();
                this._libraryTree.Select();
            }

            // The contents control gets focus only if it accepted the object.
            var retVal = this._contentsControl.SetSelectedObject(projectHandle, objectGuid);
            if (retVal) {
                this._contentsControl.Focus();
                this._contentsControl.Select();
            }
        }

        public void SelectObject(int projectHandle, Guid objectGuid, string variable)
        {
            this.SelectObject(projectHandle, objectGuid);
            // Refreshes the contents views with the variable after the object has been selected.
            this._contentsControl.RefreshViews(variable);
        }

        #region ToolStrip Button Events

        private void OnAddButtonClick(object sender, EventArgs e)
        {
            try {
                this.Cursor = Cursors.WaitCursor;
                // Prefers running the command through the command manager; otherwise it builds the
                // command's arguments itself, and null arguments mean nothing is executed.
                if (APEnvironment.Engine.CommandManager is ICommandManager2) {
                    ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(GUID_ADDMANAGEDLIBRARY, false);
                } else {
                    AddManagedLibraryCommand cmd = new AddManagedLibraryCommand();
                    string[] stArgs = cmd.CreateBatchArguments();
                    if (stArgs != null) {
                        cmd.ExecuteBatch(stArgs);
                    }
                }
            } catch (PermissionNotGrantedException) {
            } finally {
                this.Cursor = Cursors.Default;
            }
        }

        private void OnDeleteButtonClick(object sender, EventArgs e)
        {
            this.Delete();
        }

        private void OnPropertiesButtonClick(object sender, EventArgs e)
        {
            try {
                // Puts this editor in front so that the properties command acts on its selection.
                APEnvironment.Engine.Frame.EditorViewInFront = this;
                if (APEnvironment.Engine.CommandManager is ICommandManager2) {
                    ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteStandardCommand(GUID_PROPERTIES, false);
                } else {
                    PropertiesCommand cmd = new PropertiesCommand();
                    string[] stArgs = cmd.CreateBatchArguments();
                    if (stArgs != null) {
                        cmd.ExecuteBatch(stArgs);
                    }
                }
            } catch (PermissionNotGrantedException) {
            }
        }
        
        private void OnDetailsButtonClick(object sender, EventArgs e)
        {
            this.DisplayDetails();
        }

        private void OnTryToReloadButtonClick(object sender, EventArgs e)
        {
            this.TryToReloadLibrary();
        }

        private void OnPlaceholdersButtonClick(object sender, EventArgs e)
        {
            this.Placeholders();
        }

        private void OnRepositoryButtonClick(object sender, EventArgs e)
        {
            var repoDialog = new LibraryRepositoryDialog();
            repoDialog.ShowDialog(APEnvironment.FrameForm);

            // ugly workaround for focus issues
            _libraryTree.Focus();
            _libraryTree.Select();
        }

        private void OnDownloadMissingLibrariesButtonClick(object sender, EventArgs e)
        {
            var cmd = APEnvironment.Engine.CommandManager.GetCommand(OpenDownloadMissingLibrariesDialogCommand.Guid) as OpenDownloadMissingLibrariesDialogCommand;
            var libmanObject = this.GetLibManObject(false) as ILibManObjectSupportsLibraryDownload;
            if (cmd != null) {
                bool silent = false;
                cmd.OpenDownloadMissingLibrariesDialog(libmanObject, silent);
                // Reloads after the dialog so that newly downloaded libraries show up.
                this.Reload();
            }
        }

        private void OnInfoButtonClick(object sender, EventArgs e)
        {
            LibraryStateInfo.LibraryStateInfoDialog info = new LibraryStateInfo.LibraryStateInfoDialog();
            info.Fill();

            // Fixed key under which the state dialog's size and position are restored and stored.
            Guid lStateInfoDialogStateStoreId = new Guid("{A22EAE2E-60AE-4B12-8463-397789ACDE8E}");
            DialogHelper.RestoreStateWithPosition(info, lStateInfoDialogStateStoreId);
            info.ShowDialog(this);
            DialogHelper.StoreState(info, lStateInfoDialogStateStoreId);
        }

        private void OnFindButtonClick(object sender, EventArgs e)
        {
            // The dialog receives the compact hierarchy, which is null for objects that are not
            // ILibManObject9, and reports results back to ShowOccurrences.
            LibraryFinder.LibraryFinderDialog dialog = 
                new LibraryFinder.LibraryFinderDialog(
                    (this.GetLibManObject(false) as ILibManObject9)?.GetLibraryHierarchyCompact(),
                    this);

            Guid findDialogStateStoreId = new Guid("{11B420D0-0D70-4E9C-917B-FB9314A85D3D}");
            DialogHelper.RestoreStateWithPosition(dialog, findDialogStateStoreId);
            dialog.ShowDialog(this);
            DialogHelper.StoreState(dialog, findDialogStateStoreId);
        }

        #endregion

        private void UpdateLibraryInfos(bool refreshTreeImmediately)
        {
            // Does nothing once the object no longer exists.
            if (APEnvironment.ObjectMgr.ExistsObject( this.ProjectHandle, this.ObjectGuid )) {
                bool bMissingLibrariesExist;
                this._libraryTreeModel.UpdateLibraryInfos(refreshTreeImmediately,out bMissingLibrariesExist);

                // The download button and its separator show only when downloading is supported
                // and the model reports missing libraries.
                if (OptionsHelper.LibraryDownloadNotSupported)
                {
                    _downloadMissingLibrariesButton.Enabled = false;
                    _downloadMissingLibrariesButton.Visible = false;
                    _downloadSeparator.Visible = false;
                }
                else
                {
                    _downloadMissingLibrariesButton.Enabled = bMissingLibrariesExist;
                    _downloadMissingLibrariesButton.Visible = bMissingLibrariesExist;
                    _downloadSeparator.Visible = bMissingLibrariesExist;
                }
            }
        }

        #region InputsOutputsView.INavigator Members

        public INavigatorControl NavigatorControl {
            get { return _contentsControl.NavigatorControl; }
        }

        public Control LibraryTreeControl {
            get { return _libraryTree; }
        }

        /// <summary>
        /// A library manager counts as under a device when an owning device object guid is found.
        /// </summary>
        internal bool IsLibManUnderDevice(ILibManObject lmo) {
            Guid libManGuid = lmo.MetaObject.ObjectGuid;
            Guid deviceObjectGuid = Common.GetOwningDeviceObjectGuid(ProjectHandle, libManGuid);
            return deviceObjectGuid != Guid.Empty;
        }

        /// <ADDITIONAL_INFO UID="fe9bccf0-5ab6-409a-8e9d-84ca4435f7b3">
        /// select this lman (library or library node (e.g. sysprefix))
        /// </ADDITIONAL_INFO>
        public void NavigateTo(ISignature sign)
        {
            // Finds the library whose display name equals the signature's library path, ignoring
            // case. A node is selected only when exactly one tree node is currently selected: the
            // library node found below it, or that node itself if none matches.
            LibraryInfo li = null;
            foreach (LibraryInfo i in this._libraryTreeModel.LibInfoTable.AllLibraryInfos) {
                if (string.Compare(sign.LibraryPath, i.DisplayName, StringComparison.OrdinalIgnoreCase) == 0) {
                    li = i;
                    break;
                }
            }
            if (li != null) {
                SelectedTreeTableViewNodeCollection currentSelection = this._libraryTree.SelectedNodes;
                if (currentSelection != null && 1 == currentSelection.Count) {
                    LibraryTreeNode rootTreeTableViewNode = this._libraryTree.GetModelNode(currentSelection[0]) as LibraryTreeNode;
                    if (rootTreeTableViewNode != null) {
                        LibraryTreeNode selectLibManTableViewNode = this.FindLibraryTreeNode(rootTreeTableViewNode, li.DisplayName);
                        if (selectLibManTableViewNode == null) {
                            // no dedicated LibMan label found, select parent LibMan label
                            selectLibManTableViewNode = rootTreeTableViewNode;
                        }
                        if (selectLibManTableViewNode != null) {
                            TreeTableViewNode ttvn = this._libraryTree.GetViewNode(selectLibManTableViewNode);
                            if (ttvn != null) {
                                // A new history entry is added only outside back/forward
                                // navigation.
                                if (!this._bDuringBackOrForward) {
                                    // avoid doubles in history when navigating back or forward
                                    this.AddToNavigationHistory(sign.ObjectGuid, li.DisplayName, sign.OrgName);
                                }
                                // The guid is set before the selection changes, so the resulting
                                // selection-changed event refills the navigator with it.
                                this._objectGuidToSelectForRefillNavigator = sign.ObjectGuid;
                                (this._libraryTree.SelectedNodes)[0].Selected = false;
                                ttvn.Selected = true;
                            }
                        }
                    }
                }
            }
        }

        private void NavigateTo(NavigationHistoryItem navigationHistoryItem)
        {
            // Looks the library up by display name across the whole library manager, clears every
            // current selection and then selects it.
            LibraryTreeNode selectedLibManTableViewNode = this.FindLibraryTreeNode(navigationHistoryItem.DisplayName);
            if (selectedLibManTableViewNode != null) {
                TreeTableViewNode ttvn = this._libraryTree.GetViewNode(selectedLibManTableViewNode);
                if (ttvn != null) {
                    SelectedTreeTableViewNodeCollection currentTreeTableViewSelection = this._libraryTree.SelectedNodes;
                    if (currentTreeTableViewSelection != null) {
                        foreach (TreeTableViewNode nodeTemp in currentTreeTableViewSelection) {
                            nodeTemp.Selected = false;
                        }
                    }
                    this._objectGuidToSelectForRefillNavigator = navigationHistoryItem.ObjectGuid;
                    ttvn.Selected = true;
                }
            }
        }

        private void EnableNavigationButtons()
        {
            // Example: with three entries at position 1, both buttons are enabled; at position 2,
            // only Back is.
            this._NavigateBackButton.Enabled = 0 < this._iCurrNavigationPosition;
            this._NavigateForwardButton.Enabled = this._iCurrNavigationPosition < this._navigationHistory.Count - 1;
        }

        /// <ADDITIONAL_INFO UID="231a46c9-248d-4364-a60a-81be9f5bbcc2">
        /// add an item to the NavigationHistory.
        /// </ADDITIONAL_INFO>
        internal void AddToNavigationHistory(Guid gdObject, string stDisplayName, string stName)
        {
            // The flag set by the back/forward handlers is consumed here, so the navigation they
            // cause adds no entry. An entry equal to the last one is not appended. The position
            // always moves to the end without dropping forward entries. Example: A, B, C at
            // position 0 followed by D gives A, B, C, D at position 3.
            if (this._bDuringBackOrForward) {
                this._bDuringBackOrForward = false;
                return;
            }

            var navigationHistoryItem = new NavigationHistoryItem(gdObject, stDisplayName, stName);
            bool bAdd = true;
            int cnt = this._navigationHistory.Count;
            if (0 < cnt) {
                bAdd = !navigationHistoryItem.Equals(this._navigationHistory[cnt - 1]);
            }

            if (bAdd) {
                this._navigationHistory.Add(navigationHistoryItem);
            }

            this._iCurrNavigationPosition = this._navigationHistory.Count - 1;

            this.EnableNavigationButtons();
        }

        private bool _bDuringBackOrForward;

        private void _NavigateForwardButton_Click(object sender, EventArgs e)
        {
            // The flag is set before navigating so the history is not extended. The index stays in
            // range because the button is enabled only while a later entry exists.
            this._bDuringBackOrForward = true;
            this._iCurrNavigationPosition++;
            this.NavigateTo(this._navigationHistory[this._iCurrNavigationPosition]);
            this.EnableNavigationButtons();
        }

        private void _NavigateBackButton_Click(object sender, EventArgs e)
        {
            // Mirrors the forward handler; Back is enabled only while the position is above 0.
            this._bDuringBackOrForward = true;
            this._iCurrNavigationPosition--;
            this.NavigateTo(this._navigationHistory[this._iCurrNavigationPosition]);
            this.EnableNavigationButtons();
        }
        #endregion

        #region LibraryFinder.ILibraryFinderConsumer Members

        public void ShowOccurrences(IEnumerable<ILibManNode> nodes)
        {
            Cursor cursorOld = base.Cursor;
            base.Cursor = Cursors.WaitCursor;
            IProgressCallback progressCallback = null;
            try {
                progressCallback = APEnvironment.Engine.StartLengthyOperation();
                progressCallback.Abortable = true;

                // A hash set gives constant-time id checks over the whole tree walk.
                var hsNodeIds = new HashSet<long>(nodes.Select(nd => nd.Id));

                // libMan label nodes need no selection => here we really search inside the whole lib tree
                this._libraryTree.CollapseAll();                              // all nodes are now invisible
                foreach (TreeTableViewNode node in this._libraryTree.SelectedNodes) {   // deselect all
                    node.Selected = false;
                }

                // Progress is reported per top-level library, and each library's subtree is
                // searched recursively.
                int iLibCount = this._libraryTreeModel.Sentinel.ChildCount;
                progressCallback.NextTask(Strings.SelectingLibrariesProgress, iLibCount, string.Empty);
                for (int i = 0; i < iLibCount; ++i) {
                    var libTreeNode = this._libraryTreeModel.Sentinel.GetChild(i) as LibraryTreeNode;
                    if (libTreeNode != null) {
                        progressCallback.TaskProgress(libTreeNode.Item.Name, i);
                        ShowOccurrences(hsNodeIds, libTreeNode, progressCallback);
                    }
                }

            } finally {
                // The lengthy operation is finished and the cursor restored even when the search
                // throws.
                if (progressCallback != null) {
                    progressCallback.Finish();
                }

                base.Cursor = cursorOld;
            }
        }

        /// <summary>
        /// Selects the node when its item id is wanted, then searches its children depth-first. An
        /// abort is noticed only after a child subtree is done, and it stops this level.
        /// </summary>
        private void ShowOccurrences(HashSet<long> hsLibManIds, LibraryTreeNode node, IProgressCallback callback)
        {
            ILibManItem libManItem = node.Item;
            if (libManItem != null && hsLibManIds.Contains(libManItem.Id)) {
                this.EnsureVisibleAndSelect(node);
            }

            int SubItemCnt = node.ChildCount;
            for (int i = 0; i < SubItemCnt; ++i) {
                var childLibTreeNode = node.GetChild(i) as LibraryTreeNode;
                if (childLibTreeNode == null) {
                    continue;
                }
                ShowOccurrences(hsLibManIds, childLibTreeNode, callback);
                if (callback.Aborting) {
                    return;
                }
            }
        }

        private delegate void ExpandNodeDelegate(LibraryTreeNode node);
        /// <summary>
        /// Recurses up to the root first and expands on the way back down, so outer nodes are
        /// expanded before inner ones.
        /// </summary>
        private void ExpandParentNodes(ITreeTableNode node) {
            if (node != null) {
                this.ExpandParentNodes(node.Parent);
                this.ExpandNode(node as LibraryTreeNode);
            }
        }

        private delegate void SelectNodeDelegate(LibraryTreeNode node);
        private void EnsureVisibleAndSelect(LibraryTreeNode node) 
        {
            // The parents are expanded on the calling thread, and the selection itself is handed
            // to the primary thread.
            this.ExpandParentNodes(node.Parent);
            APEnvironment.Engine.InvokeInPrimaryThread(new SelectNodeDelegate(this.SelectNode), new object[] { node }, true);
        }

        private void ExpandNode(LibraryTreeNode node)
        {
            // Nodes without a view node are left collapsed.
            TreeTableViewNode ttvn = this._libraryTree.GetViewNode(node);
            if (ttvn != null) {
                ttvn.Expand();
            }
        }

        private void SelectNode(LibraryTreeNode node)
        {
            // Adds to the existing selection and scrolls the node into view; nodes without a view
            // node are skipped.
            TreeTableViewNode ttvn = this._libraryTree.GetViewNode(node);
            if (ttvn != null) {
                ttvn.EnsureVisible(0);
                ttvn.Selected = true;
            }
        }

        #endregion
    }
}
