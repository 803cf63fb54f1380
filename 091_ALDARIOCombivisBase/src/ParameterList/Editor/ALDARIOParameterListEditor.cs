/*
 * Editor control for one parameter list object. It fetches the list through the object manager and
 * keeps one view model that is re-bound to a read or a modify copy as needed. It shows the list in
 * a tree table through an adapter model, and registers with the comm scheduler singleton on load.
 * SetObject must run first, since it stores the project handle and object guid and builds the
 * adapter model that the later calls rely on. Save writes a modify copy back and always drops the
 * cached meta object, so the next access fetches it again. Standard commands are dispatched
 * through a guid-to-delegate dictionary, with undo and redo handled separately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo;
using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
using ALDARIO.Combivis.Base.ParameterList.ListDeviceAssignment;
using ALDARIO.Combivis.Base.ParameterList.StorageModel;
using ALDARIO.Combivis.Base.ParameterList.UpDownload;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Combivis.Controls;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Combivis.Controls.Others;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.ParameterModel;
using ALDARIO.Combivis.Utilities;
using ALDARIO.Utilities.Icons;
using ALDARIO.WPFLibrary.Interop.ExtensionMethods;

namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
  public partial class ALDARIOParameterListEditor : UserControl, IEditor, IEditorView, IView, IKEBCommClient, IKEBPrintableEditor, IHasAssociatedOnlineHelpTopic
  {
    private IAsyncResult _asynchronousRequestGeneration;

    private int _projectHandle;
    private Guid _objectGuid;
    private IMetaObject _metaObject;
    private ALDARIOParameterListModel _treeTableAdapterModel;
    private int _sortColumnIndex;
    private bool _sortDescending;
    private ALDARIOParameterListNode _currentParameterListNode;
    private int _currentColumnIndex;
    /// <summary>
    /// Holds -1 while not registered with the comm scheduler; unregisterFromFramework checks this
    /// so it never unregisters twice.
    /// </summary>
    private int _commClientIndex = -1;
    private ParameterListState _parameterListState;
    private CompareValuesTreeTableViewRenderer _compareValueTreeTableViewRenderer = new CompareValuesTreeTableViewRenderer();
    private bool _isQuickCompareEnabled;
    private bool _executingMenuCommand;
    /// <summary>
    /// Maps command guids to parameterless delegates; filled in the constructor and used by
    /// CanExecuteStandardCommand and ExecuteStandardCommand.
    /// </summary>
    private Dictionary<Guid, Delegate> _standardCommandMethods;
    private bool _guiLoaded;
    /// <summary>
    /// True only while Reload runs updateDisplay; the finally block resets it even if updateDisplay
    /// throws.
    /// </summary>
    private bool _reloading;
    private TreeTableViewNode _lastTopNode;
    private bool _executingStdCommand;
    private ContinousReadingRingList<IKEBDeviceParameterCommRequest> _continousReadingRingList = new ContinousReadingRingList<IKEBDeviceParameterCommRequest>();
    private int _descriptionBoxFullHeight = 85;
    private readonly object SEMA_COMM_REQUEST = new object();
    private UpDownloadHelper _udHelper;
    private IParameterList _viewModel;
    /// <summary>
    /// Starts as a no-warning recommendation and is replaced by
    /// updateListDeviceAssignmentRecommendation; the reassign handler reads its
    /// ActualParentDeviceReference.
    /// </summary>
    private ListDeviceAssignmentRecommendation _recommendation = new ListDeviceAssignmentRecommendation(ListDeviceAssignmentRecommendationType.NoWarning, -1, -1);
    private Queue<IKEBDeviceParameterCommRequest> _pendingWriteRequests = new Queue<IKEBDeviceParameterCommRequest>();
    /// <summary>
    /// Undo and redo actions are kept as stacks, so the most recently pushed action is the one
    /// taken next.
    /// </summary>
    private Stack<IEditorUndoRedoAction<ALDARIOParameterListEditor>> _undoStack = new Stack<IEditorUndoRedoAction<ALDARIOParameterListEditor>>();
    private Stack<IEditorUndoRedoAction<ALDARIOParameterListEditor>> _redoStack = new Stack<IEditorUndoRedoAction<ALDARIOParameterListEditor>>();
    private ReassignmentRecommendationControl _reassignmentRecommendationControl;

    private IContainer components;
    private TextBox textBoxWorkListComment;
    private GroupBox groupBoxWorkListParameters;
    private ContextMenuStrip contextMenuStripTreeView;
    private ToolStripMenuItem toolStripMenuItemWatchOnscreen;
    private ToolStripMenuItem toolStripMenuItemWatchSelected;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripSeparator toolStripSeparator2;
    private ToolStripMenuItem toolStripMenuItemCopy;
    private ToolStripMenuItem toolStripMenuItemPaste;
    private PictureBox pictureBoxReadingOnlineValuesIsActive;
    private ToolStripSeparator toolStripSeparator3;
    private ToolStripMenuItem toolStripMenuItemRemoveParameters;
    private Label labelDestCfgids;
    private Label labelSourceCfgids;
    private ToolStripMenuItem toolStripMenuItemInsertNewLine;
    private ToolStripMenuItem toolStripMenuItemInsertPause;
    private ToolStripSeparator toolStripSeparator4;
    private ToolStripSeparator toolStripSeparator5;
    private ToolStripMenuItem toolStripMenuItemUploadList;
    private ToolStripMenuItem toolStripMenuItemDownloadList;
    private ToolStripSeparator toolStripSeparator7;
    private TextBox textBoxSourceCfgids;
    private TextBox textBoxDestCfgids;
    private Panel panelUpDownloadProgress;
    private TableLayoutPanel tableLayoutPanelProgress;
    private Label labelProgress;
    private ProgressBar progressBarUpDownload;
    private ToolStripMenuItem toolStripMenuItemCut;
    private ToolStripMenuItem printToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator9;
    private ToolStripMenuItem exportToolStripMenuItem;
    private ToolStripMenuItem toolStripMenuItemLExportXML;
    private ToolStripMenuItem toolStripMenuItemExportAsWorklist;
    private ToolStripMenuItem toolStripMenuItemExportAsDownloadList;
    internal TreeTableView treeTableViewParameters;
    private CollapsibleGroupBox collapsibleGroupBoxDescription;
    private Label labelUpDownloadProgressText;
    private LinkLabel linkLabelAbortUpDownload;
    private ToolStripSeparator toolStripSeparatorEditDeviceReference;
    private ToolStripMenuItem toolStripMenuItemEditDeviceReference;
    private ContextMenuStrip contextMenuStripDestCfgIds;
    private ToolStripMenuItem toolStripMenuItemEditDestCfgIds;
    private ToolStripMenuItem toolStripMenuItemAdvanced;
    private ToolStripMenuItem toolStripMenuItemQuickCompare;
    private ToolStripMenuItem toolStripMenuItemDisplayGridLines;
    private ToolStripMenuItem toolStripMenuItemColumnsWidthAutomatically;
    private ToolStripMenuItem toolStripMenuItemColumnVisibilities;
    private ToolStripMenuItem toolStripMenuItemCompareList;
    private ContextMenuStrip contextMenuStripColumns;
    private ToolStripMenuItem toolStripMenuItemColVisIndex;
    private ToolStripMenuItem toolStripMenuItemColVisDeviceRef;
    private ToolStripMenuItem toolStripMenuItemColVisAddress;
    private ToolStripMenuItem toolStripMenuItemColVisSet;
    private ToolStripMenuItem toolStripMenuItemColVisRW;
    private ToolStripMenuItem toolStripMenuItemColVisIDText;
    private ToolStripMenuItem toolStripMenuItemColVisName;
    private ToolStripMenuItem toolStripMenuItemColVisUserDefName;
    private ToolStripMenuItem toolStripMenuItemColVisOfflineValue;
    private ToolStripMenuItem toolStripMenuItemColVisOnlineValue;
    private ToolStripMenuItem toolStripMenuItemColVisComment;
    private ToolStripMenuItem toolStripMenuItemCreateCompleteList;
    private ToolStripSeparator toolStripSeparatorCreateCompleteList;
    private ToolStripMenuItem toolStripMenuItemColVisSubIndex;
    private ToolStripMenuItem toolStripMenuItemColVisDeviceName;
    private SplitContainer splitContainer1;
    private TableLayoutPanel tableLayoutPanel1;
    private LinkLabel linkLabelConversionHint;
    private ToolStripMenuItem toolStripMenuItemConvertList;
    private ToolStripSeparator toolStripSeparator8;
    private FlowLayoutPanel flowLayoutPanelConversionHint;
    private InfoField infoFieldConversionHint;
    private FlowLayoutPanel flowLayoutPanelCommDisabledWarning;
    private Label labelCommWarningImg;
    private Label labelCommDisabledWarning;
    private ToolStripSeparator toolStripSeparatorFindInDocumentation;
    private ToolStripMenuItem findInDocumentationToolStripMenuItem;
    private ElementHost elementHost_reAssignmentRecommendation;
    private ProgressBar progressBarDelay;
    private Panel panelStatusDisplayAndAbort;

    public ALDARIOParameterListEditor()
    {
      // Designer controls must exist before the lines below touch the element host, menu items and
      // group box.
      this.InitializeComponent();
      // The WPF recommendation control sits in the element host and stays hidden until a
      // recommendation is computed on load.
      this._reassignmentRecommendationControl = new ReassignmentRecommendationControl();
      this._reassignmentRecommendationControl.MoveListToRecommendedParent += new EventHandler(this._reassignmentRecommendationControl_MoveListToRecommendedParent);
      this._reassignmentRecommendationControl.MoveListToRoot += new EventHandler(this._reassignmentRecommendationControl_MoveListToRoot);
      this._reassignmentRecommendationControl.ReassignParametersToParentDevice += new EventHandler(this._reassignmentRecommendationControl_ReassignParametersToParentDevice);
      this.elementHost_reAssignmentRecommendation.Child = (System.Windows.UIElement) this._reassignmentRecommendationControl;
      this.elementHost_reAssignmentRecommendation.Visible = false;
      this.fillStandardCommandDictionary();
      // Grid lines and quick compare start from the saved base options, and the menu check state
      // is copied into the view and the field.
      this.toolStripMenuItemDisplayGridLines.Checked = OptionAccess.BaseOptions.ParaListGridEnabled;
      this.treeTableViewParameters.GridLines = this.toolStripMenuItemDisplayGridLines.Checked;
      this.toolStripMenuItemQuickCompare.Checked = OptionAccess.BaseOptions.ParaListQuickCompareEnabled;
      this._isQuickCompareEnabled = this.toolStripMenuItemQuickCompare.Checked;
      // The handler is called directly after the collapsed state is set so the layout matches the
      // stored expanded option at once.
      this.collapsibleGroupBoxDescription.IsCollapsed = !OptionAccess.BaseOptions.ParaListInfoGroupBoxExpanded;
      this.collapsibleGroupBoxDescription_CollapseBoxClickedEvent(this.collapsibleGroupBoxDescription);
      this.infoFieldConversionHint.Image = (Image) IconList.ALDARIO_Device_NotAvailable.ToBitmap();
      // Every column visibility item shares one click handler.
      foreach (ToolStripMenuItem control in this.contextMenuStripColumns.Items)
        control.Click += new EventHandler(this.contextMenuItemColumnVisibility_Click);
    }

    private void ALDARIOParameterListEditor_Load(object sender, EventArgs e)
    {
      // With toModify false this only needs a read copy of the object.
      IParameterList viewModel = this.getViewModel(false);
      this.treeTableViewParameters.SuspendLayout();
      if (viewModel != null && viewModel.ColumnWidths != null && viewModel.ColumnWidths.Count > 0)
      {
        // Widths saved by older layouts are widened step by step: an 11-entry list gets entry 3
        // duplicated at index 4 and becomes 12. A 12-entry list then gets a device-name width at
        // index 2, 60 or 0 depending on the option, and becomes 13. An 11-entry list therefore
        // passes both steps.
        if (viewModel.ColumnWidths.Count == 11)
          viewModel.ColumnWidths.Insert(4, viewModel.ColumnWidths[3]);
        if (viewModel.ColumnWidths.Count == 12)
          viewModel.ColumnWidths.Insert(2, OptionAccess.BaseOptions.ParaListColumnDeviceName ? 60 : 0);
        this.restoreColumnWidths(viewModel.ColumnWidths);
      }
      this.treeTableViewParameters.ResumeLayout();
      this.toolStripMenuItemDownloadList.Image = (Image) IconList.ALDARIO_Download.ToBitmap();
      this.toolStripMenuItemUploadList.Image = (Image) IconList.ALDARIO_Upload.ToBitmap();
      this.toolStripMenuItemPaste.Image = StandardIconList.Paste;
      this.toolStripMenuItemCut.Image = StandardIconList.Cut;
      this.toolStripMenuItemRemoveParameters.Image = (Image) StandardIconList.Delete;
      this.printToolStripMenuItem.Image = (Image) StandardIconList.Print;
      this.toolStripMenuItemCopy.Image = StandardIconList.Copy;
      // Disposal is hooked here so unregistering and the final Save(false) run when the control
      // goes away.
      this.Disposed += new EventHandler(this.ALDARIOParameterListEditor_Disposed);
      this.GotFocus += new EventHandler(this.ALDARIOParameterListEditor_GotFocus);
      this.registerFrameworkEvents();
      // The returned index is kept so the client can be unregistered on disposal.
      this._commClientIndex = ALDARIOCommScheduler.SINGLETON.RegisterClient((IKEBCommClient) this);
      this.updateConversionHints();
      this.updateListDeviceAssignmentRecommendation();
    }

    private void initModel()
    {
      // A new adapter model is bound to the view each time an object is set, replacing any earlier
      // one.
      this._treeTableAdapterModel = new ALDARIOParameterListModel(this);
      this.treeTableViewParameters.Model = (ITreeTableModel) this._treeTableAdapterModel;
      // The monitoring menu checks mirror the flags stored in the list's view model.
      IParameterList viewModel = ((IPelteVia) this.GetObjectToRead().Object).GetViewModel();
      this.toolStripMenuItemWatchOnscreen.Checked = viewModel.MonitorVisibleParameters;
      this.toolStripMenuItemWatchSelected.Checked = viewModel.MonitorSelectedParams;
    }

    private void refillParameterListModel(bool setCommResultStrToInactive)
    {
      this.treeTableViewParameters.SuspendLayout();
      // Column auto-sizing is switched on only during the refill, so columns fit the new content
      // and then keep their widths.
      if (this.toolStripMenuItemColumnsWidthAutomatically.Checked)
        this.treeTableViewParameters.KeepColumnWidthsAdjusted = true;
      // BeginUpdate and EndUpdate bracket the refill so the view does not redraw per node.
      this.treeTableViewParameters.BeginUpdate();
      this._treeTableAdapterModel.Refill(setCommResultStrToInactive);
      this.treeTableViewParameters.EndUpdate();
      if (this.toolStripMenuItemColumnsWidthAutomatically.Checked)
        this.treeTableViewParameters.KeepColumnWidthsAdjusted = false;
      this.treeTableViewParameters.ResumeLayout();
      // The continuous-reading ring list is rebuilt after the refill because the set of nodes has
      // changed.
      this.rebuildContinousReadingRingList();
    }

    internal IParameterList getViewModel(bool toModify)
    {
      // The view model is refreshed when none is cached, when no meta object is cached, or when a
      // modify copy is requested but only a read copy is held. For example, after Save has cleared
      // the meta object, the next call fetches a fresh copy.
      if (this._viewModel == null || (this._metaObject == null || !this._metaObject.IsToModify & toModify))
      {
        PelteVia o = (toModify ? this.GetObjectToModify() : this.GetObjectToRead()).Object as PelteVia;
        // An existing view model is re-bound to the new storage object rather than replaced, so
        // code holding the reference keeps working.
        if (this._viewModel != null)
          this._viewModel.SetNewStorageModel((IPelteVia) o);
        else
          this._viewModel = o.GetViewModel();
      }
      return this._viewModel;
    }

    public ALDARIOParameterListModel ParameterListModel => this._treeTableAdapterModel;

    public TreeTableViewNode GetViewNode(ITreeTableNode modelNode) => this.treeTableViewParameters.GetViewNode(modelNode);

    public void Reload()
    {
      this.toolStripMenuItemCreateCompleteList.Text = Resources.rsCreateCompleteList;
      this._reloading = true;
      try
      {
        // Reload runs updateDisplay while the reloading flag is set.
        this.updateDisplay();
      }
      finally
      {
        this._reloading = false;
      }
    }

    public void Save(bool commit)
    {
      try
      {
        // Without a modify copy there is nothing to write back, but the finally block still clears
        // the cache.
        if (this._metaObject == null || !this._metaObject.IsToModify)
          return;
        // The commit flag is passed through: the dispose path passes false, and the recommendation
        // handlers pass true before moving the list.
        SystemInstances.ObjectMgr.SetObject(this._metaObject, commit, (object) this);
      }
      catch (InvalidProjectHandleException ex)
      {
      }
      finally
      {
        // Clearing the cached meta object forces GetObjectToRead or GetObjectToModify to fetch it
        // again on next use.
        this._metaObject = (IMetaObject) null;
      }
    }

    public void SetObject(int projectHandle, Guid objectGuid)
    {
      this._projectHandle = projectHandle;
      this._objectGuid = objectGuid;
      // The cached meta object belongs to the previous handle and guid, so it is dropped before
      // initModel reads the new one.
      this._metaObject = (IMetaObject) null;
      this.initModel();
      this.checkDisplayOfCommDisabledWarning();
    }

    private void _reassignmentRecommendationControl_ReassignParametersToParentDevice(object sender, EventArgs e)
    {
      // Takes a modify copy, reassigns all parameters to the recommended parent device reference
      // (cast to ushort), then refreshes the source ids, reading ring, nodes, hints and
      // recommendation in turn.
      ListDeviceAssignmentHelper.ReassignAllParameters(this.getViewModel(true), (ushort)this._recommendation.ActualParentDeviceReference);
      this.updateSourceCfgidsDisplay();
      this.rebuildContinousReadingRingList();
      this.invalidateAllNodes();
      this.updateConversionHints();
      this.updateListDeviceAssignmentRecommendation();
    }

    private void _reassignmentRecommendationControl_MoveListToRoot(object sender, EventArgs e)
    {
      // Pending edits are saved and committed before the list is moved, and the view model is then
      // read again from the object manager.
      this.Save(true);
      ListDeviceAssignmentHelper.MoveListToRecommendedPosition(this.getViewModel(false), true);
    }

    private void _reassignmentRecommendationControl_MoveListToRecommendedParent(
      object sender,
      EventArgs e)
    {
      this.Save(true);
      ListDeviceAssignmentHelper.MoveListToRecommendedPosition(this.getViewModel(false), true);
    }

    private void updateListDeviceAssignmentRecommendation()
    {
      // The recommendation is recomputed from a read copy and bound as the WPF control's data
      // context.
      this._recommendation = ListDeviceAssignmentHelper.GetListDeviceAssignmentRecommendation(this.getViewModel(false));
      this._reassignmentRecommendationControl.DataContext = (object) this._recommendation;
      // The host is shown only for a non-zero recommendation. Its height follows the control's
      // desired size plus 3 pixels.
      this.elementHost_reAssignmentRecommendation.Visible = this._recommendation.Recommendation != 0;
      this.elementHost_reAssignmentRecommendation.Height = this._reassignmentRecommendationControl.GetDesiredFormsContainerSize().Height + 3;
    }

    private void ALDARIOParameterListEditor_Disposed(object sender, EventArgs e)
    {
      this.unregisterFromFramework();
      // The conversion hint image was created by ToBitmap in the constructor, so this control
      // disposes it.
      this.infoFieldConversionHint.Image.Dispose();
      this.Save(false);
    }

    private void unregisterFromFramework()
    {
      if (this._commClientIndex >= 0)
      {
        ALDARIOCommScheduler.SINGLETON.UnRegisterClient(this._commClientIndex);
        this._commClientIndex = -1;
      }
      // Passing null clears this editor's parameter from the property editor.
      this.setParameterInPropertyEditor((ALDARIO.ParameterModel.IKEBDeviceParameter) null, false, null);
      this.unregisterFrameworkEvents();
    }

    internal CompareValuesTreeTableViewRenderer CompareValuesTreeTableViewRenderer => this._compareValueTreeTableViewRenderer;

    internal bool IsQuickCompareEnabled => this._isQuickCompareEnabled;

    public int SortColumnIndex
    {
      get => this._sortColumnIndex;
      set
      {
        SystemInstances.FrameForm.Cursor = Cursors.WaitCursor;
        // Choosing the current sort column again flips the direction, while a different column
        // keeps the current direction. For example, with column 3 ascending, setting 3 gives
        // descending, and then setting 5 sorts column 5 descending.
        if (value == this._sortColumnIndex)
          this._sortDescending = !this._sortDescending;
        this._sortColumnIndex = value;
        // The whole tree is sorted from the sentinel root with a comparer built from the new
        // column and direction.
        this.treeTableViewParameters.Model.Sort(this.treeTableViewParameters.Model.Sentinel, false, (IComparer) new ALDARIOParameterListSortation(value, this._sortDescending, this._treeTableAdapterModel, this.getViewModel(false)));
        SystemInstances.FrameForm.Cursor = Cursors.Default;
      }
    }

    public bool SortDescending => this._sortDescending;

    public IMetaObject GetObjectToModify()
    {
      // A cached read-only copy is replaced by a modify copy, while an existing modify copy is
      // reused.
      if (this._metaObject == null || !this._metaObject.IsToModify)
        this._metaObject = SystemInstances.ObjectMgr.GetObjectToModify(this._projectHandle, this._objectGuid);
      return this._metaObject;
    }

    public IMetaObject GetObjectToRead()
    {
      // Any cached meta object is reused, including a modify copy.
      if (this._metaObject == null)
        this._metaObject = SystemInstances.ObjectMgr.GetObjectToRead(this._projectHandle, this._objectGuid);
      return this._metaObject;
    }

    public Guid ObjectGuid => this._objectGuid;

    public int ProjectHandle => this._projectHandle;

    public override bool Equals(object obj)
    {
      // Two editors are equal when they show the same object in the same project; GetHashCode XORs
      // the same two values to stay consistent.
      if (obj == null || obj.GetType() != this.GetType())
        return false;
      ALDARIOParameterListEditor parameterListEditor = (ALDARIOParameterListEditor) obj;
      return this.ProjectHandle == parameterListEditor.ProjectHandle && this.ObjectGuid == parameterListEditor.ObjectGuid;
    }

    public override int GetHashCode() => this.ProjectHandle.GetHashCode() ^ this.ObjectGuid.GetHashCode();

    public int ComparePositions(long position1, long position2)
    {
      long positionList1;
      short parameterListIndex1;
      // Each position packs an entry id and an index within it.
      PositionHelper.SplitPosition(position1, out positionList1, out parameterListIndex1);
      long positionList2;
      short parameterListIndex2;
      PositionHelper.SplitPosition(position2, out positionList2, out parameterListIndex2);
      // Positions in the same entry compare by index, for example indices 1 and 3 give -2.
      if (positionList1 == positionList2)
        return (int) parameterListIndex1 - (int) parameterListIndex2;
      IParameterListEntry entryById1 = this._treeTableAdapterModel.GetEntryById(positionList1);
      IParameterListEntry entryById2 = this._treeTableAdapterModel.GetEntryById(positionList2);
      // Positions in different entries compare by that entry's text in the current sort column,
      // with the default string comparer, and the result is negated when sorting descending.
      string columnContent1 = entryById1.GetColumnContent((ParameterListColumnIndex) this._sortColumnIndex);
      string columnContent2 = entryById2.GetColumnContent((ParameterListColumnIndex) this._sortColumnIndex);
      int num = Comparer<string>.Default.Compare(columnContent1, columnContent2);
      return this._sortDescending ? -num : num;
    }

    public IEditor Editor => (IEditor) this;

    public void GetSelection(out long position, out int length)
    {
      // Only the first selected node counts, and it is reported as index 1 of its entry with
      // length 1. With no usable selection the result is -1 and 0.
      if (this.treeTableViewParameters.SelectedNodes.Count > 0)
      {
        ALDARIOParameterListNode modelNode = this.treeTableViewParameters.GetModelNode(this.treeTableViewParameters.SelectedNodes[0]) as ALDARIOParameterListNode;
        if (modelNode != null)
        {
          position = PositionHelper.CombinePosition(modelNode.ParameterListEntry.PositionID, (short) 1);
          length = 1;
          return;
        }
      }
      position = -1L;
      length = 0;
    }

    /// <summary>
    /// Marking is a no-op in this editor.
    /// </summary>
    public void Mark(long position, int length, object tag)
    {
    }

    public void Select(long position, int length)
    {
      // Before the control's handle exists there is no view to select in, so the call is ignored.
      if (!this.Created)
        return;
      long positionList;
      short parameterListIndex;
      PositionHelper.SplitPosition(position, out positionList, out parameterListIndex);
      TreeTableViewNode viewNode = this.treeTableViewParameters.GetViewNode((ITreeTableNode) this._treeTableAdapterModel.GetParameterListNodeById(positionList));
      if (viewNode == null)
        return;
      this.treeTableViewParameters.DeselectAll();
      viewNode.Selected = true;
      // Focus errors are swallowed so the node still gets scrolled into view below.
      try
      {
        if (!viewNode.Focused)
          viewNode.Focus(0);
      }
      catch
      {
      }
      if (!this.treeTableViewParameters.Focused)
        this.treeTableViewParameters.Focus();
      viewNode.EnsureVisible(0);
    }

    public void UnmarkAll(object tag) => this.treeTableViewParameters.DeselectAll();

    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      // Dictionary commands are always available, while undo and redo count only when their stacks
      // allow it.
      return this._standardCommandMethods.ContainsKey(commandGuid) || commandGuid.Equals(ALDARIOCommonConstants.GUID_UNDOCOMMAND) && this.IsUndoPossible || commandGuid.Equals(ALDARIOCommonConstants.GUID_REDOCOMMAND) && this.IsRedoPossible;
    }

    public string Caption => SystemInstances.ObjectMgr.GetFullName(this.ProjectHandle, this.ObjectGuid);

    public Control Control => (Control) this;

    public DockingPosition DefaultDockingPosition => DockingPosition.Document;

    public string Description
    {
      get
      {
        try
        {
          IParameterList viewModel = this.getViewModel(false);
          // Shows the list name and its entry count. On any exception the text falls back to the
          // stub's name, and then to a fixed resource string.
          return string.Format("{0} - ({1} " + Resources.rsParameters + ")", (object) viewModel.Name, (object) (viewModel != null ? viewModel.Entries.Count : 0));
        }
        catch (Exception ex)
        {
          try
          {
            return SystemInstances.ObjectMgr.GetMetaObjectStub(this._projectHandle, this._objectGuid).Name;
          }
          catch (Exception ex1)
          {
            return Resources.rsTreeTableViewParametersDescription;
          }
        }
      }
    }

    public void ExecuteStandardCommand(Guid commandGuid)
    {
      if (this._standardCommandMethods.ContainsKey(commandGuid))
        this._standardCommandMethods[commandGuid].DynamicInvoke(Array.Empty<object>());
      else if (commandGuid.Equals(ALDARIOCommonConstants.GUID_UNDOCOMMAND))
        this.Undo();
      else if (commandGuid.Equals(ALDARIOCommonConstants.GUID_REDOCOMMAND))
        this.Redo();
    }

    public Icon LargeIcon => IconList.ALDARIO_Parameterlist;

    public Control[] Panes => new Control[0];

    public DockingPosition PossibleDockingPositions => DockingPosition.Document;

    public Icon SmallIcon => IconList.ALDARIO_Parameterlist_Small;

    private int getSelectedRow()
    {
      IParameterList viewModel = this.getViewModel(false);
      int selectedRow = -1;
      // The last selected node decides the row. If its entry is not in the list the row is 0, and
      // with nothing selected the row is the entry count, for example 10 in a 10-entry list, which
      // is one past the end.
      TreeTableViewNode treeTableViewNode = this.treeTableViewParameters.SelectedNodes.LastOrDefault<TreeTableViewNode>();
      if (treeTableViewNode != null)
      {
        ALDARIOParameterListNode modelNode = this.treeTableViewParameters.GetModelNode(treeTableViewNode) as ALDARIOParameterListNode;
        selectedRow = viewModel.Entries.IndexOf(modelNode.ParameterListEntry);
        if (selectedRow < 0)
          selectedRow = 0;
      }
      else
        selectedRow = viewModel.Entries.Count;
      return selectedRow;
    }

    private IDeviceObject getParentDeviceObject()
    {
      // A list with an empty parent guid has no parent device, and a failed lookup also yields
      // null.
      if (this.GetObjectToRead().ParentObjectGuid == Guid.Empty)
        return (IDeviceObject) null;
      try
      {
        return SystemInstances.ObjectMgr.GetObjectToRead(this._projectHandle, this.GetObjectToRead().ParentObjectGuid).Object as IDeviceObject;
      }
      catch (Exception ex)
      {
        return (IDeviceObject) null;
      }
    }

    private bool checkSourceAndDestinationCfgIDs()
    {
      List<int> configIdsForDeviceReferences = new List<int>();
      // Config ids for both device and operator parameter references are gathered into one list.
      configIdsForDeviceReferences.AddRange((IEnumerable<int>) ALDARIO.Combivis.Utilities.ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetAllDeviceConfigIdsForDeviceReferences(this.getDeviceReferencesOfParameterListsDeviceParameters(), this._projectHandle));
      configIdsForDeviceReferences.AddRange((IEnumerable<int>) ALDARIO.Combivis.Utilities.ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetAllOperatorConfigIdsForDeviceReferences(this.getDeviceReferencesOfParameterListsOperatorParameters(), this._projectHandle));
      IParameterList viewModel = this.getViewModel(false);
      foreach (int cfgId in configIdsForDeviceReferences)
      {
        // Each id missing from the destination ids triggers a yes/no prompt. Answering No returns
        // false at once, but ids already added stay. Answering Yes switches to a modify copy and
        // adds the id, so a repeated id is not asked again.
        if (!viewModel.ValidDestinationConfigIDs.Contains(cfgId))
        {
          if (ALDARIODialogs.Show((IWin32Window) this, ALDARIODialogType.YesNo, string.Format(Resources.rsAddConfigIdToDestCfgIds, (object) cfgId)) != ALDARIODialogResult.Yes)
            return false;
          viewModel = this.getViewModel(true);
          viewModel.ValidDestinationConfigIDs.Add(cfgId);
          this.updateDestCfgidsDisplay();
        }
      }
      return true;
    }

    /// <summary>
    /// Returns true only when the user answers Yes to the question dialog.
    /// </summary>
    private bool addCfgidToDestCfgidsIsAllowed(int cfgId) => ALDARIODialogs.Show(ALDARIODialogType.YesNo, Resources.rsParameterListAddCfgidToDestCfgidsCaption, string.Format(Resources.rsParameterListAddCfgidToDestCfgids, (object) cfgId), ALDARIODialogImage.Question) == ALDARIODialogResult.Yes;
  }
}
