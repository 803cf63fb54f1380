/*
 * Shows the device descriptions installed in each repository source and lets the user install
 * description files, uninstall selected devices, install DTMs, reimport the repository and
 * download descriptions that the primary project uses but the repository lacks. Picking a source
 * in the combo box rebuilds the device tree model, and any change of tree selection clears the
 * cached selected IDs before UpdateControlStates recomputes which buttons apply. Install results
 * go into a second tree, bound to the shared DeviceInstallModel instance and shown by expanding
 * the split container's second panel. After the repository changes, the handlers save the device
 * cache and then rescan for missing descriptions, refresh navigator views or rebuild the device
 * tree, each in its own combination.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
  #region using
  using System;
  using System.Windows.Forms;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using PELTELOR.ElreVia.DeviceObject;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Device;
  using PELTELOR.ElreVia.Core.Views;
  using PELTELOR.ElreVia.Controls;
  using PELTELOR.ElreVia.Controls.Common;
  using PELTELOR.ElreVia.Controls.Controls;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.OnlineHelp;
  using PELTELOR.ElreVia.FdtIntegration;
  using PELTELOR.ElreVia.NavigatorControl;
  using System.IO;
  using PELTELOR.ElreVia.Core.Components;
  #endregion


  [AssociatedOnlineHelpTopic("elrevia.chm::/Device_Repository.htm")]
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_device_repository.htm")]
  [AssociatedOnlineHelpTopic("core.DeviceRepository.Devices.chm::/Device_Repository....htm")]
  public class DeviceRepositoryDialog : Form
  {
    #region Fields
    /// <summary>
    /// A single shared entry, always added last to the combo box. UpdateControlStates and
    /// RefillTreeTableView compare it by reference, so selecting it builds a model with no source
    /// and disables install, uninstall and download; RefillSources recognises it by RepositoryName.
    /// </summary>
    private static readonly AllRepositorySource ALL_REPOSITORY_SOURCE = new AllRepositorySource();
    /// <summary>
    /// Orders the real sources before they are added to the combo box; the all-sources entry is not
    /// sorted and is appended after them.
    /// </summary>
    private static readonly IComparer REPOSITORYSOURCE_COMPARER = new RepositorySourceComparer();
    /// <summary>
    /// Cache behind SelectedDeviceIds; null means it must be rebuilt from the tree. Only
    /// OnTreeTableViewSelectionChanged resets it, so code that changes the selection relies on that
    /// event to invalidate it.
    /// </summary>
    private IDeviceIdentification[] _selectedDeviceIds;
    /// <summary>
    /// Set while many tree nodes are selected in code, so that the selection events this raises do
    /// not recompute button states node by node; it is reset in finally blocks.
    /// </summary>
    private bool _bDontUpdateControlStates;
    #endregion

    #region Controls


    private System.Windows.Forms.ComboBox _locationComboBox;
    private System.Windows.Forms.Button _editLocationsButton;
    private System.Windows.Forms.Button _installButton;
    private System.Windows.Forms.Button _uninstallButton;
    private System.Windows.Forms.Label _locationLabel;
    private System.Windows.Forms.Button _detailsButton;
    private System.Windows.Forms.Button _closeButton;
    private System.Windows.Forms.Label _locationPathLabel;
    private System.Windows.Forms.Label _divider2;
    private System.Windows.Forms.Label _divider;
    private System.Windows.Forms.Label _installedDeviceDescriptionsLabel;
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
    private System.Windows.Forms.ProgressBar _progressBar;
    private System.Windows.Forms.ProgressBar _progressBar2;
    private System.Windows.Forms.Button _installDTMButton;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private TreeTableView _treetableFiles;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button _btDownload;
    private System.Windows.Forms.Button _btReimport;
    /// <summary>
    /// Download items for project devices whose description is not installed, rebuilt on every
    /// CheckMissingDescriptions call; it is null until the first call, which is why
    /// UpdateControlStates checks it for null.
    /// </summary>
    private LList<DeviceDownloadItem> _liMissingDevices;
    #endregion Controls

    #region Construction

    public DeviceRepositoryDialog()
    {
      InitializeComponent();

      // The DTM button appears only when an FDT integration exists and the OEM customization does
      // not turn DTM installation off.
      _installDTMButton.Visible = CheckDtmSupport() != null;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }

    #endregion

    #region Event handlers

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // The saved bounds are applied first, so the visibility check works on the final location
      // and size.
      Location = OptionsHelper.DeviceRepositoryDialogWindowLocation;
      Size = OptionsHelper.DeviceRepositoryDialogWindowSize;

      UIHelper.AssureFormIsVisibleOnScreen(this);

      // The scan must run before UpdateControlStates so the download button reflects the project.
      // RefillSources sets the selected source, which normally raises SelectedIndexChanged and so
      // builds the device tree.
      CheckMissingDescriptions();

      RefillSources();
      UpdateControlStates();

      // The install result pane stays hidden until an install or reimport shows it.
      splitContainer1.Panel2Collapsed = true;
      _treetableFiles.Model = DeviceInstallModel.Instance;

    }

    /// <summary>
    /// Gets the device identification from the device property of the object stub, if there is one.
    /// </summary>
    public static bool CheckDeviceProperties(IMetaObjectStub mos, out IDeviceIdentification devId)
    {
      devId = null;
      // The first property that is an IDeviceProperty with a non-null identification wins; later
      // ones are never looked at.
      foreach (IObjectProperty oProp in mos.Properties)
      {
        if (oProp is IDeviceProperty && (oProp as IDeviceProperty).DeviceIdentification != null)
        {
          devId = (oProp as IDeviceProperty).DeviceIdentification;
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Checks the missing descriptions.
    /// </summary>
    internal void CheckMissingDescriptions()
    {
      // first get all Ids of project
      _liMissingDevices = new LList<DeviceDownloadItem>();
      // Only the primary project is scanned; with no primary project the list stays empty and the
      // download button is hidden.
      IProject prim = APEnvironment.Engine.Projects.PrimaryProject;
      if (prim != null)
      {
        int iHandle = prim.Handle;
        Guid[] guiProjObjects = APEnvironment.ObjectMgr.GetAllObjects(iHandle);
        foreach (Guid gui in guiProjObjects)
        {
          IDeviceIdentification id = null;
          IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iHandle, gui);
          // For device objects the identification is read from the stub's properties first, which
          // needs no object load; only if none is found is the object loaded for its
          // identification without simulation.
          if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
          {
            if (!CheckDeviceProperties(mos, out id))
            {
              IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(iHandle, gui);
              IDeviceObject5 obj = mo.Object as IDeviceObject5;
              if (obj != null)
              {
                id = obj.DeviceIdentificationNoSimulation;
              }
            }
          }
          // Slot devices get the same treatment, but the device object is reached through
          // ISlotDeviceObject2.GetDeviceObject. A type matching both checks gets its id from this
          // second block.
          if (typeof(ISlotDeviceObject).IsAssignableFrom(mos.ObjectType))
          {
            if (!CheckDeviceProperties(mos, out id))
            {
              IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(iHandle, gui);
              IDeviceObject5 obj = (mo.Object as ISlotDeviceObject2).GetDeviceObject() as IDeviceObject5;
              if (obj != null)
              {
                id = obj.DeviceIdentificationNoSimulation;
              }
            }
          }
          // A candidate needs a positive type, no installed description and a version that
          // DeviceIdentification.ParseVersion accepts.
          if (id != null && id.Type > 0)
          {
            IDeviceDescription description = APEnvironment.DeviceRepository.GetDevice(id);
            if (description == null && DeviceIdentification.ParseVersion(id.Version) != null)
            {
              IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(iHandle, gui);
              // The download item needs the object's DeviceInfo, so only IDeviceObject instances
              // with DeviceInfo are listed.
              if (mo.Object is IDeviceObject)
              {
                IDeviceObject iDevice = mo.Object as IDeviceObject;
                if (iDevice.DeviceInfo != null)
                {
                  DeviceDownloadItem item = new DeviceDownloadItem(id, iDevice.DeviceInfo);
                  bool bFound = false;
                  // Duplicates are found by Equals on the identification, so ten instances of the
                  // same device in the project give one download item.
                  foreach (DeviceDownloadItem obj in _liMissingDevices)
                  {
                    if (obj.DeviceIdentification.Equals(id))
                    {
                      bFound = true;
                    }
                  }
                  if (!bFound) 
                    _liMissingDevices.Add(item);
                }
              }
            }
          }
        }
      }
      // This sets visibility only; whether the button is enabled is decided in
      // UpdateControlStates.
      _btDownload.Visible = _liMissingDevices.Count > 0;
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);

      OptionsHelper.DeviceRepositoryDialogWindowLocation = Location;
      // When the window is maximized or minimized, Size is not the normal size, so RestoreBounds
      // supplies the size to reuse next time; the location is saved as it is.
      if (WindowState == FormWindowState.Normal)
      {
        OptionsHelper.DeviceRepositoryDialogWindowSize = Size;
      }
      else
      {
        OptionsHelper.DeviceRepositoryDialogWindowSize = RestoreBounds.Size;
      }
    }

    #endregion

    #region Event handlers view


    // Fills the locations combobox with the repository sources
    private void RefillSources()
    {
      // Read before Items.Clear, since clearing drops the combo box selection.
      IRepositorySource soPrevSelected = this.SelectedSource;
      try
      {
        _locationComboBox.BeginUpdate();
        _locationComboBox.Items.Clear();

        /// Sort repository sources:
        IRepositorySource[] soarSorted = new IRepositorySource[APEnvironment.DeviceRepository.Sources.Count];
        // The sources collection is copied into an array so Array.Sort can order it with the
        // comparer.
        APEnvironment.DeviceRepository.Sources.CopyTo(soarSorted, 0);
        Array.Sort(soarSorted, REPOSITORYSOURCE_COMPARER);

        bool bFoundPrev = false;
        foreach (IRepositorySource so in soarSorted)
        {
          // The previous source is matched by URL and repository name, not by reference.
          if (soPrevSelected != null &&
              soPrevSelected.LocationUrl == so.LocationUrl && 
              soPrevSelected.RepositoryName == so.RepositoryName)
            bFoundPrev = true;

          _locationComboBox.Items.Add(so);
        }

        // A previous selection that is no longer among the sources is dropped, except the
        // all-sources entry, which is added again just below.
        if (!bFoundPrev && soPrevSelected != null && soPrevSelected.RepositoryName != ALL_REPOSITORY_SOURCE.RepositoryName)
          soPrevSelected = null;
        
        _locationComboBox.Items.Add(ALL_REPOSITORY_SOURCE);
      }
      finally
      {
        // If nothing survives, the first item is chosen: the first sorted source, or the
        // all-sources entry when there are no sources. Setting SelectedItem raises the selection
        // event that rebuilds the tree.
        _locationComboBox.EndUpdate();

        if (soPrevSelected == null && _locationComboBox.Items.Count > 0)
          soPrevSelected = (IRepositorySource)(_locationComboBox.Items[0]);

        if(soPrevSelected!=null)
          _locationComboBox.SelectedItem = soPrevSelected;
      }
    }

    // Enables/disables controls according to current state
    private void UpdateControlStates()
    {
      // Skipped while a batch of nodes is being selected in code; the caller refreshes states once
      // afterwards.
      if (_bDontUpdateControlStates)
      {
        return;
      }

      IRepositorySource soSelected = this.SelectedSource;

      // Install needs a real source; uninstall also needs at least one selected device; details
      // need exactly one; download needs a real source and at least one missing item.
      _installButton.Enabled = soSelected != null && soSelected != ALL_REPOSITORY_SOURCE;
      _uninstallButton.Enabled = soSelected != null && soSelected != ALL_REPOSITORY_SOURCE && this.SelectedDeviceIds.Length > 0;
      _detailsButton.Enabled = this.SelectedDeviceIds.Length == 1;
      _btDownload.Enabled = soSelected != null &&  _liMissingDevices != null && soSelected != ALL_REPOSITORY_SOURCE && _liMissingDevices.Count > 0;

      if (soSelected != null && soSelected != ALL_REPOSITORY_SOURCE)
      {
        Uri uri = new Uri(soSelected.LocationUrl);
        if (uri.IsFile)
        {
          _locationPathLabel.Text = "(" + uri.LocalPath + ")";
        }
        else
        {
          _locationPathLabel.Text = "(" + soSelected.LocationUrl + ")";
        }
      }
      else
      {
        _locationPathLabel.Text = string.Empty;
      }
    }

    // Gets the currently selected RepositorySource, or null, if there is no repository source selected
    private IRepositorySource SelectedSource
    {
      get
      {
        return (IRepositorySource)_locationComboBox.SelectedItem;
      }
    }

    // Get and sets the currently selected device identifications
    private IDeviceIdentification[] SelectedDeviceIds
    {
      get
      {
        // Built lazily from the selected view nodes whose model node is a DeviceDescriptionNode;
        // category nodes are skipped, so a selection of categories only gives an empty array,
        // never null.
        if (_selectedDeviceIds == null)
        {
          LList<IDeviceIdentification> li = new LList<IDeviceIdentification>();
          foreach (TreeTableViewNode node in _treeTableView.SelectedNodes)
          {
            DeviceDescriptionNode mn = _treeTableView.GetModelNode(node) as DeviceDescriptionNode;
            if (mn != null)
            {
              li.Add(mn.DeviceDescription.DeviceIdentification);
            }
          }
          _selectedDeviceIds = new IDeviceIdentification[li.Count];
          li.CopyTo(_selectedDeviceIds);
        }

        return _selectedDeviceIds;
      }
      set
      {
        // Clears the selection, then selects every node found for each id, since one device can
        // appear under several nodes. Model nodes with no view node are skipped, and the last node
        // handled keeps focus.
        try
        {
          _treeTableView.BeginUpdate();
          
          _treeTableView.DeselectAll();
          if (value != null)
          {
            foreach (IDeviceIdentification id in value)
            {
              DeviceDescriptionNode[] nodes = ((DeviceRepositoryModel)_treeTableView.Model).GetDeviceNodes(id);
              if (nodes != null)
              {
                foreach (DeviceDescriptionNode modelNode in nodes)
                {
                  TreeTableViewNode viewNode = _treeTableView.GetViewNode(modelNode);
                  if (viewNode != null)
                  {
                    viewNode.Selected = true;
                    viewNode.Focus(0);
                    viewNode.EnsureVisible(0);
                  }
                }
              }
            }
          }
        }
        finally
        {
          _treeTableView.EndUpdate();
        }
      }
    }

    // Gets and sets the expanded device categories
    private IDeviceCategory[] ExpandedDeviceCategories
    {
      get
      {
        LList<IDeviceCategory> li = new LList<IDeviceCategory>();
        // Only visible rows are walked, so an expanded category inside a collapsed parent is not
        // recorded. The result is in row order, so parents come before their children.
        int cRows = _treeTableView.VisibleRowCount;
        for (int iRow = 0; iRow < cRows; iRow++)
        {
          TreeTableViewNode node = _treeTableView.GetNodeAtRow(iRow);
          Debug.Assert(node != null);
          if (node.Expanded)
          {
            AbstractDeviceGroupNode mn = _treeTableView.GetModelNode(node) as AbstractDeviceGroupNode;
            if (mn != null && mn.DeviceCategory != null)
            {
              li.Add(mn.DeviceCategory);
            }
          }
        }

        IDeviceCategory[] deviceCategories = new IDeviceCategory[li.Count];
        li.CopyTo(deviceCategories);
        return deviceCategories;
      }
      set
      {
        // Collapses everything, then expands the recorded categories in order; categories missing
        // from the current model give no view node and are skipped.
        try
        {
          _treeTableView.BeginUpdate();
          _treeTableView.CollapseAll();
          if (value != null)
          {
            foreach (IDeviceCategory deviceCategory in value)
            {
              AbstractDeviceGroupNode mn = ((DeviceRepositoryModel)_treeTableView.Model).GetDeviceCategoryNode(deviceCategory);
              TreeTableViewNode vn = _treeTableView.GetViewNode(mn);
              if (vn != null)
              {
                vn.Expand();
              }
            }
          }
        }
        finally
        {
          _treeTableView.EndUpdate();
        }
      }
    }

    // Fills the device tree table view with the current selected repository source
    private void RefillTreeTableView()
    {
      // Selection and expansion are read before the model is replaced and applied again to the new
      // model afterwards. The ids come from the cache while it is still valid.
      IRepositorySource roSelected = this.SelectedSource;
      IDeviceIdentification[] idsSelected = this.SelectedDeviceIds;
      IDeviceCategory[] catsExpanded = this.ExpandedDeviceCategories;
      if (roSelected == null)
      {
        _treeTableView.Model = null;
      }
      else if (roSelected == ALL_REPOSITORY_SOURCE)
      {
        // The all-sources entry gets a model with no source; a real source gets a model bound to
        // that source.
        _treeTableView.Model = new DeviceRepositoryModel(null, false, null, null, false, null, false, null, null, true, true, true, true, default(AddDeviceContext));
      }
      else
      {
        _treeTableView.Model = new DeviceRepositoryModel(roSelected, true, null, null, false, null, false, null, null, true, true, true, true, default(AddDeviceContext));
      }
      this.ExpandedDeviceCategories = catsExpanded;
      this.SelectedDeviceIds = idsSelected;

      _treeTableView.Focus();

      // Reimport is offered whenever the repository advises it; this is refreshed on every
      // rebuild.
      _btReimport.Visible = APEnvironment.DeviceRepository.ReimportDevicesAdvised;
    }

    // Adds Nodes for device with device identification: deviceId
    private void AddDeviceViewNodes(IDeviceIdentification deviceId, LList<TreeTableViewNode> createdViewNodeListToFill)
    {
      // Adds the device's nodes to the current model without a rebuild. It does nothing if there
      // is no DeviceRepositoryModel or the repository has no description for the id.
      DeviceRepositoryModel model = _treeTableView.Model as DeviceRepositoryModel;
      IDeviceDescription dd = APEnvironment.DeviceRepository.GetDevice(deviceId);

      if (model == null || dd == null)
      {
        return;
      }

      DeviceDescriptionNode[] nodes = model.AddDeviceNodes(dd, this.SelectedSource, true);
      if (nodes == null || nodes.Length == 0)
      {
        return;
      }

      // Only the view node of the first added node is collected, so each device is selected in one
      // place after an install.
      TreeTableViewNode viewNode = _treeTableView.GetViewNode( nodes[0] );
      if(viewNode!=null && createdViewNodeListToFill!=null)
        createdViewNodeListToFill.Add(viewNode);
    }

    // Displays the device details dialog for the currently selected identification
    private void DisplayDetails()
    {      
      IDeviceIdentification[] ids = this.SelectedDeviceIds;
      Debug.Assert(ids != null);
      // Details are shown for exactly one selected device; any other count does nothing.
      if (ids.Length != 1)
      {
        return;
      }

      IDeviceDescription dd = APEnvironment.DeviceRepository.GetDevice(ids[0]);
      DeviceRepositoryDetailsDialog dlg = new DeviceRepositoryDetailsDialog();
      dlg.Initialize(dd, false);
      dlg.ShowDialog(this);
    }

    #endregion
    #region Windows Form Designer generated code

    /// <summary>
    /// Creates the controls, applies localized resources and wires event handlers. The close button
    /// is both accept and cancel button, so Enter and Escape close the dialog with OK.
    /// </summary>
    private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceRepositoryDialog));
			this._editLocationsButton = new System.Windows.Forms.Button();
			this._locationComboBox = new System.Windows.Forms.ComboBox();
			this._installButton = new System.Windows.Forms.Button();
			this._uninstallButton = new System.Windows.Forms.Button();
			this._locationLabel = new System.Windows.Forms.Label();
			this._installedDeviceDescriptionsLabel = new System.Windows.Forms.Label();
			this._detailsButton = new System.Windows.Forms.Button();
			this._divider2 = new System.Windows.Forms.Label();
			this._closeButton = new System.Windows.Forms.Button();
			this._divider = new System.Windows.Forms.Label();
			this._locationPathLabel = new System.Windows.Forms.Label();
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._progressBar = new System.Windows.Forms.ProgressBar();
			this._progressBar2 = new System.Windows.Forms.ProgressBar();
			this._installDTMButton = new System.Windows.Forms.Button();
			this._btReimport = new Button();
			this.splitContainer1 = new SplitContainer();
			this._treetableFiles = new TreeTableView();
			this._btDownload = new Button();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _editLocationsButton
			// 
			resources.ApplyResources(this._editLocationsButton, "_editLocationsButton");
			this._editLocationsButton.Name = "_editLocationsButton";
			this._editLocationsButton.Click += new System.EventHandler(this._editLocationsButton_Click);
			// 
			// _locationComboBox
			// 
			resources.ApplyResources(this._locationComboBox, "_locationComboBox");
			this._locationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._locationComboBox.Name = "_locationComboBox";
			this._locationComboBox.SelectedIndexChanged += new System.EventHandler(this.OnLocationComboBoxSelectedIndexChanged);
			// 
			// _installButton
			// 
			resources.ApplyResources(this._installButton, "_installButton");
			this._installButton.Name = "_installButton";
			this._installButton.Click += new System.EventHandler(this.OnInstallButtonClick);
			// 
			// _uninstallButton
			// 
			resources.ApplyResources(this._uninstallButton, "_uninstallButton");
			this._uninstallButton.Name = "_uninstallButton";
			this._uninstallButton.Click += new System.EventHandler(this.OnUninstallButtonClick);
			// 
			// _locationLabel
			// 
			resources.ApplyResources(this._locationLabel, "_locationLabel");
			this._locationLabel.Name = "_locationLabel";
			// 
			// _installedDeviceDescriptionsLabel
			// 
			resources.ApplyResources(this._installedDeviceDescriptionsLabel, "_installedDeviceDescriptionsLabel");
			this._installedDeviceDescriptionsLabel.Name = "_installedDeviceDescriptionsLabel";
			// 
			// _detailsButton
			// 
			resources.ApplyResources(this._detailsButton, "_detailsButton");
			this._detailsButton.Name = "_detailsButton";
			this._detailsButton.Click += new System.EventHandler(this.OnDetailsButtonClick);
			// 
			// _divider2
			// 
			resources.ApplyResources(this._divider2, "_divider2");
			this._divider2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._divider2.Name = "_divider2";
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeButton.Name = "_closeButton";
			// 
			// _divider
			// 
			resources.ApplyResources(this._divider, "_divider");
			this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._divider.Name = "_divider";
			// 
			// _locationPathLabel
			// 
			resources.ApplyResources(this._locationPathLabel, "_locationPathLabel");
			this._locationPathLabel.Name = "_locationPathLabel";
			// 
			// _treeTableView
			// 
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = true;
			this._treeTableView.ShowRootLines = true;
			this._treeTableView.ToggleOnDblClk = false;
			this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
			this._treeTableView.DoubleClick += new System.EventHandler(this.OnTreeTableViewDoubleClick);
			// 
			// _progressBar
			// 
			resources.ApplyResources(this._progressBar, "_progressBar");
			this._progressBar.Name = "_progressBar";
			// 
			// _progressBar2
			// 
			resources.ApplyResources(_progressBar2, "_progressBar2");
			_progressBar2.Name = "_progressBar2";
			// 
			// _installDTMButton
			// 
			resources.ApplyResources(_installDTMButton, "_installDTMButton");
			_installDTMButton.Name = "_installDTMButton";
			_installDTMButton.UseVisualStyleBackColor = true;
			_installDTMButton.Click += new System.EventHandler(this.OnInstallDTMButtonClick);
			// 
			// _btReimport
			//
			resources.ApplyResources(_btReimport, "_btReimport");
			_btReimport.Name = "_btReimport";
			_btReimport.UseVisualStyleBackColor = true;
			_btReimport.Click += new EventHandler(_btReimport_Click);
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this._treeTableView);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this._treetableFiles);
			// 
			// _treetableFiles
			// 
			resources.ApplyResources(this._treetableFiles, "_treetableFiles");
			this._treetableFiles.BackColor = System.Drawing.SystemColors.Window;
			this._treetableFiles.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treetableFiles.DoNotShrinkColumnsAutomatically = false;
			this._treetableFiles.ForceFocusOnClick = false;
			this._treetableFiles.GridLines = false;
			this._treetableFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._treetableFiles.HideSelection = false;
			this._treetableFiles.ImmediateEdit = false;
			this._treetableFiles.Indent = 20;
			this._treetableFiles.KeepColumnWidthsAdjusted = false;
			this._treetableFiles.Model = null;
			this._treetableFiles.MultiSelect = true;
			this._treetableFiles.Name = "_treetableFiles";
			this._treetableFiles.NoSearchStrings = false;
			this._treetableFiles.OpenEditOnDblClk = false;
			this._treetableFiles.ReadOnly = false;
			this._treetableFiles.Scrollable = true;
			this._treetableFiles.ShowLines = true;
			this._treetableFiles.ShowPlusMinus = true;
			this._treetableFiles.ShowRootLines = true;
			this._treetableFiles.ToggleOnDblClk = false;
			this._treetableFiles.SizeChanged += new System.EventHandler(this._treetableFiles_SizeChanged);
			// 
			// _btDownload
			//
			resources.ApplyResources(_btDownload, "_btDownload");
			_btDownload.Name = "_btDownload";
			_btDownload.UseVisualStyleBackColor = true;
			_btDownload.Click += new System.EventHandler(this._btDownload_Click);
			// 
			// DeviceRepositoryDialog
			// 
			this.AcceptButton = this._closeButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._btDownload);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this._btReimport);
			this.Controls.Add(this._installDTMButton);
			this.Controls.Add(this._progressBar2);
			this.Controls.Add(this._progressBar);
			this.Controls.Add(this._locationPathLabel);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._divider2);
			this.Controls.Add(this._detailsButton);
			this.Controls.Add(this._locationLabel);
			this.Controls.Add(this._installButton);
			this.Controls.Add(this._uninstallButton);
			this.Controls.Add(this._locationComboBox);
			this.Controls.Add(this._editLocationsButton);
			this.Controls.Add(this._installedDeviceDescriptionsLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceRepositoryDialog";
			this.ShowInTaskbar = false;
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

    /// <summary>
    /// A new source means a new model, so the tree is rebuilt before button states are recomputed.
    /// </summary>
    private void OnLocationComboBoxSelectedIndexChanged(object sender, EventArgs e)
    {
      RefillTreeTableView();
      UpdateControlStates();
    }

    /// <summary>
    /// Clearing the cache makes the next SelectedDeviceIds read rebuild it from the tree.
    /// </summary>
    private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
    {
      _selectedDeviceIds = null;
      UpdateControlStates();
    }

    private void OnInstallButtonClick(object sender, EventArgs e)
    {
      // Lets the user pick files, imports each through a converter, records results in the install
      // tree and then adds the new devices to the device tree.
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.DefaultExt = "devdesc.xml";

      // Each description|pattern pair of every factory's filter becomes one key. For "A
      // files|*.a|B files|*.b" that gives two keys for the same factory, and an odd trailing part
      // is ignored. A key already added by another factory makes Add throw, and the catch skips
      // the rest of that factory's pairs.
      SortedList<string, IDeviceDescriptionConverterFactory> filterToConverterFactoryDictionary = new SortedList<string, IDeviceDescriptionConverterFactory>();
      foreach (IDeviceDescriptionConverterFactory converterFactory in APEnvironment.CreateDeviceDescriptionConverterFactories())
      {
        try
        {
          string[] filterAndDescription =  converterFactory.FileFilter.Split('|');
          for (int i = 0; i < (filterAndDescription.Length/2); i++)
          {
            filterToConverterFactoryDictionary.Add(filterAndDescription[i * 2] + "|" + filterAndDescription[i * 2 + 1], converterFactory);
          }
        }
        catch{}//filter may be empty
      }
      LStringBuilder sbFilter = new LStringBuilder();
      foreach (KeyValuePair<string, IDeviceDescriptionConverterFactory> keyValuePair in filterToConverterFactoryDictionary)
      {
        sbFilter.Append(keyValuePair.Key);
        sbFilter.Append("|");
      }
      // The SortedList key order is the filter order in the dialog, which lets FilterIndex pick
      // Values[FilterIndex - 1] later. Trim removes the trailing separator.
      dlg.Filter = sbFilter.ToString().Trim('|');
      dlg.Title = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InstallDeviceDescriptionTitle");
      dlg.Multiselect = true;

      // Key under which the file dialog state is restored now and stored only after the chosen
      // files pass the check below.
      Guid storeGuid = new Guid("{E841843B-387A-4658-9C67-D72235315AF8}");
      FileDialogHelper.RestoreState(dlg, storeGuid);

      // On cancel only the button states are refreshed.
      if (dlg.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
      {
        UpdateControlStates();
        return;
      }

      Uri uriSource = new Uri(this.SelectedSource.LocationUrl);
      foreach (string fileName in dlg.FileNames)
      {
        Uri uriFile = new Uri(fileName);
        if (uriFile.AbsolutePath.StartsWith(uriSource.AbsolutePath))
        {
          APEnvironment.MessageService.Error(Strings.ErrorInstallFromDeviceRepository, "WrongDirectory");
          return;
        }
      }

      FileDialogHelper.StoreState(dlg, storeGuid);
      // FilterIndex is one-based, hence the minus one.
      IDeviceDescriptionConverterFactory factory = filterToConverterFactoryDictionary.Values[dlg.FilterIndex - 1];
      Debug.Assert(factory != null);
      IDeviceDescriptionConverter converter = factory.Create();
      IDeviceDescriptionConverter2 converter2 = converter as IDeviceDescriptionConverter2;
      // The result pane is shown and earlier results are cleared.
      splitContainer1.Panel2Collapsed = false;
      DeviceInstallModel.Instance.Clear();

      LList<IDeviceIdentification> createdDevIdsNamed = new LList<IDeviceIdentification>();
      if (converter != null)
      {
        try
        {
          this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

          _progressBar.Visible = true;
          _progressBar.Value = 0;
          _progressBar.Minimum = 0;
          // Each file takes two steps: one after Import and one after its descriptions are
          // extracted. Files queued during the run can push the value past this, which is why the
          // maximum grows by two further down.
          _progressBar.Maximum = 2 * dlg.FileNames.Length;
          _progressBar2.Visible = true;

          // Repaints now so the bars and cursor appear before the long loop starts.
          this.Refresh();

          LList<string> liAcquiredFilesToImport = new LList<string>();
          liAcquiredFilesToImport.AddRange(dlg.FileNames);
          bool bDevDescConverterWasUsed = false;
          // A work queue: files are taken from the front, and additional description files found
          // during import are appended to the end.
          while (liAcquiredFilesToImport.Count > 0)
          {
            string aactFile = liAcquiredFilesToImport[0];
            liAcquiredFilesToImport.RemoveAt(0);
            FileStream strmFile = null;
            // One root result node per file, starting as Succeeded; later messages for this file
            // go under LastRootNode, and failures downgrade this node to Failed.
            DeviceInstallNode dInstallUpdateNode = DeviceInstallModel.Instance.AddNode(null, aactFile, string.Empty, DeviceDescriptionMessageSeverity.Succeeded);
            _treetableFiles.Update();
            _treetableFiles.FitToControl(false, false);
            try
            {
              bool bResult = false;
              strmFile = File.OpenRead(aactFile);

              // Files ending in devdesc.xml, in any case, use the native converter; other files
              // use the chosen factory. For [a.devdesc.xml, b.xyz] chosen with factory F, a uses
              // the native converter and b gets a new F converter. The converter being replaced
              // gets CleanUp first if it was already used.
              if (aactFile.ToLowerInvariant().EndsWith("devdesc.xml"))
              {
                if (!(converter is NativeDeviceDescriptionConverter))
                {
                  if (bDevDescConverterWasUsed && converter2 != null)
                  {
                    converter2.CleanUp();
                    bDevDescConverterWasUsed = false;
                  }
                  converter = new NativeDeviceDescriptionConverter();
                  converter2 = converter as IDeviceDescriptionConverter2;
                }
              }
              else if (converter is NativeDeviceDescriptionConverter)
              {
                if (bDevDescConverterWasUsed && converter2 != null)
                {
                  converter2.CleanUp();
                  bDevDescConverterWasUsed = false;
                }
                converter = factory.Create();
                converter2 = converter as IDeviceDescriptionConverter2;
              }

              // The IDeviceDescriptionConverter2 path passes the notification handler, so
              // converter notices appear as warnings.
              if (converter2 != null)
              {
                bResult = converter2.Import(strmFile, aactFile, new DeviceConverterNotificationHandler(NotificationHandler));
              }
              else
              {
                bResult = converter.Import(strmFile, aactFile);
              }

              // A false result marks the file Failed, but the converter is still asked for
              // descriptions below.
              if (!bResult)
              {
                dInstallUpdateNode.Severity = DeviceDescriptionMessageSeverity.Failed;
                DeviceInstallModel.Instance.RaiseChanged(new TreeTableModelEventArgs(null, -1, dInstallUpdateNode));
                _treeTableView.Update();
              }

              if (_progressBar.Maximum <= _progressBar.Value)
              {
                _progressBar.Maximum += 2;
              }
              _progressBar.Value += 1;

              _progressBar2.Value = 0;
              _progressBar2.Minimum = 0;
              _progressBar2.Maximum = converter.DeviceDescriptionCount;

              // Kept because additional files can replace converter inside this loop; the
              // descriptions of this file must still be read from the converter that imported it.
              IDeviceDescriptionConverter fileConverter = converter;
              for (int i = 0; i < fileConverter.DeviceDescriptionCount; i++)
              {
                ChunkedMemoryStream strm = new ChunkedMemoryStream();
                fileConverter.GetDeviceDescription(i, strm);
                // An empty stream means no description at this index; any converter messages are
                // moved under the file's node and the index is skipped.
                if (strm.Length == 0)
                {
                  /// Converter may have logged some messages
                  if (fileConverter is IDeviceDescriptionConverterMessages)
                  {
                    foreach (ConverterMessage message in (fileConverter as IDeviceDescriptionConverterMessages).Messages)
                    {
                      DeviceInstallModel.Instance.AddNode( DeviceInstallModel.Instance.LastRootNode, message.Message, message.Tooltip, message.Severity);
                    }
                    (fileConverter as IDeviceDescriptionConverterMessages).Messages.Clear();
                  }
                  continue;
                }

                // Only the bytes up to the stream position are taken, i.e. what
                // GetDeviceDescription wrote.
                ChunkedMemoryStream strmToImport = new ChunkedMemoryStream(strm.ToArray(), 0, (int)(strm.Position));
                if (strmToImport.Length == 0)
                {
                  continue;
                }

                // Records the current factory's TypeGuidAttribute guid before the import; the loop
                // below compares against it. A factory type without the attribute makes the index
                // throw, which the catch reports as a failure of this file.
                APEnvironment.DeviceRepository.ConverterFactoryGuid = ((TypeGuidAttribute)factory.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
                IDeviceIdentification id = APEnvironment.DeviceRepository.ImportDevice(strmToImport, this.SelectedSource, aactFile);

                //Check if additional desc files should be imported
                foreach (KeyValuePair<string, Guid> kvp in DeviceDescriptionFile.AdditionalFiles)
                {
                  // Additional files are resolved against the directory of the file being imported
                  // and queued for later in this same run.
                  liAcquiredFilesToImport.Add(Path.Combine(Path.GetDirectoryName(aactFile), kvp.Key));
                  Guid additionalConverterFactoryGuid = kvp.Value;
                  // An empty guid means the native converter factory.
                  if (additionalConverterFactoryGuid == Guid.Empty)
                  {
                    additionalConverterFactoryGuid = ((TypeGuidAttribute)typeof(NativeDeviceDescriptionConverterFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
                  }
                  foreach (IDeviceDescriptionConverterFactory dev_ConverterFactory in filterToConverterFactoryDictionary.Values)
                  {
                    Guid guiCcTypeGuid = ((TypeGuidAttribute)dev_ConverterFactory.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
                    // The converter is switched only when the requested factory differs from the
                    // one just used; the new converter then applies to later files.
                    if (guiCcTypeGuid != APEnvironment.DeviceRepository.ConverterFactoryGuid && additionalConverterFactoryGuid == guiCcTypeGuid)
                    {
                      factory = dev_ConverterFactory;
                      converter = factory.Create();
                      converter2 = converter as IDeviceDescriptionConverter2;
                    }
                  }//end foreach
                }//end foreach

                // The source stream is closed once its description has been imported.
                strm.Close();

                // Only non-null ids are collected for the device tree and for deciding whether to
                // save the cache.
                if (id != null)
                {
                  createdDevIdsNamed.Add(id);
                }
                _progressBar2.Value += 1;

                if (fileConverter is IDeviceDescriptionConverterMessages)
                {
                  foreach (ConverterMessage message in (fileConverter as IDeviceDescriptionConverterMessages).Messages)
                  {
                    DeviceInstallModel.Instance.AddNode( DeviceInstallModel.Instance.LastRootNode, message.Message, message.Tooltip, message.Severity);
                  }
                  (fileConverter as IDeviceDescriptionConverterMessages).Messages.Clear();
                }

                IDeviceDescription neededDeviceDescription = APEnvironment.DeviceRepository.GetDevice(id);
                if (neededDeviceDescription != null)
                {
                  // Descriptions hidden in the catalogue are imported but get no success message;
                  // others show their name, with type, id and version in the tooltip.
                  if (!(neededDeviceDescription.HideInCatalogue))
                  {
                    string stMessage = String.Format(Strings.DeviceInstalledMessage, neededDeviceDescription.DeviceInfo.Name);
                    string stTooltip = String.Format(Strings.DeviceInstalledToolTip, neededDeviceDescription.DeviceIdentification.Type.ToString(),
                      neededDeviceDescription.DeviceIdentification.Id, neededDeviceDescription.DeviceIdentification.Version);
                    DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, stMessage, stTooltip, DeviceDescriptionMessageSeverity.Succeeded);
                  }
                }
              }//end for (DeviceDescriptionCount)

              // A converter that produced no descriptions may still hold messages, for example why
              // the file failed; they are moved under the file's node.
              if (converter.DeviceDescriptionCount == 0 && converter is IDeviceDescriptionConverterMessages)
              {
                foreach (ConverterMessage message in (converter as IDeviceDescriptionConverterMessages).Messages)
                {
                  DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, message.Message, message.Tooltip, message.Severity);
                }
                (converter as IDeviceDescriptionConverterMessages).Messages.Clear();
              }

              // Marks the converter as used, so a later switch to another converter calls CleanUp
              // on it first.
              bDevDescConverterWasUsed = true;
              _progressBar.Value += 1;
            }
            catch (Exception exc)
            {
              // Any exception marks this file Failed and adds a message with the inner exception's
              // text, then the loop goes on with the next queued file; the progress step for this
              // file is not counted.
              string stMessageTemplate = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotImportDeviceDescription");
              dInstallUpdateNode.Severity = DeviceDescriptionMessageSeverity.Failed;
              DeviceInstallModel.Instance.RaiseChanged(new TreeTableModelEventArgs(null, -1, dInstallUpdateNode));
              string stExceptionMessage = exc.Message;
              if (exc.InnerException != null)
              {
                stExceptionMessage += ". Innerexception: " + exc.InnerException.Message;
              }
              DeviceInstallModel.Instance.AddNode(dInstallUpdateNode, string.Format(stMessageTemplate, aactFile, stExceptionMessage), string.Empty, DeviceDescriptionMessageSeverity.Failed);
              _treetableFiles.Update();
              continue;
            }
            finally
            {
              // The file stream is closed whether or not the import succeeded.
              if(strmFile!=null)
                strmFile.Close();
            }
          }// end while (liAcquiredFilesToImport)
        }// end try
        
        finally
        {
          // Runs even if the loop throws, so the bars never stay visible and the wait cursor is
          // always reset.
          _progressBar.Visible = false;
          _progressBar2.Visible = false;
          this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        _treetableFiles.ExpandAll();
        _treetableFiles.FitToControl(false, false);
        _treetableFiles.Update();

        // New tree nodes are added only when devices were imported.
        if (createdDevIdsNamed.Count > 0)
        {
          // The flag stops a state refresh per selected node. Expansion is stored before the new
          // nodes are selected and focused and restored afterwards, then the model is sorted so
          // the inserted nodes take their proper places.
          try
          {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            _treeTableView.BeginUpdate();
            _treeTableView.DeselectAll();
            _bDontUpdateControlStates = true;

            LList<TreeTableViewNode> createdViewNodeList = new LList<TreeTableViewNode>();
            foreach (IDeviceIdentification deviceId in createdDevIdsNamed)
            {
              this.AddDeviceViewNodes(deviceId, createdViewNodeList);
            }

            _treeTableView.StoreExpandedNodes();
            foreach(TreeTableViewNode viewNode in createdViewNodeList)
            {
              viewNode.Selected = true;
              viewNode.Focus(0);
            }
            _treeTableView.RestoreExpandedNodes();
            ((DeviceRepositoryModel)_treeTableView.Model).Sort();
          }
          finally
          {
            _bDontUpdateControlStates = false;
            _treeTableView.EndUpdate();
            _treeTableView.Focus();
            this.Cursor = System.Windows.Forms.Cursors.Default;
          }
        }
      }

      // Cleans up whichever converter is current at the end; earlier ones were cleaned up when
      // they were replaced.
      if(converter2!=null)
        converter2.CleanUp();

      // The cache is saved and the missing list and navigator refreshed only when something was
      // imported.
      if (createdDevIdsNamed.Count > 0)
      {
        // A new description can cover devices the project was missing, so the cache is saved, the
        // missing list rebuilt and the navigators refilled.
        APEnvironment.DeviceRepository.SaveDeviceCache();
        CheckMissingDescriptions();
        RefillNavigator();
      }

      UpdateControlStates();
    }

    private static FdtIntegration.IFdtIntegration CheckDtmSupport()
    {
      // Returns the integration unless the OEM customization has FDT/AllowDtmInstallation set to
      // boolean false; a missing key or a non-boolean value allows it. Without an integration it
      // returns null.
      IFdtIntegration fdtInt = APEnvironment.FdtIntegrationOrNull;
      if (fdtInt != null && APEnvironment.Engine.OEMCustomization.HasValue("FDT", "AllowDtmInstallation"))
      {
        object obj = APEnvironment.Engine.OEMCustomization.GetValue("FDT", "AllowDtmInstallation");
        if ((obj is bool) && (bool)obj == false)
        {
          return null;
        }
      }
      return fdtInt;
    }

    private void NotificationHandler(object sender, DeviceConverterNotificationEventArgs e)
    {
      // The resource template gets the file name and the converter's message; the warning does not
      // stop the import.
      string message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportDeviceDescriptionNotification");
      string fullMessage = string.Format(message, e.FileName, e.Message);
      APEnvironment.MessageService.Warning(fullMessage, "NotifcationMessage");
    }

    private void OnUninstallButtonClick(object sender, EventArgs e)
    {
      try
      {
        _treeTableView.BeginUpdate();
        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

        // The prompt uses the singular or plural text by selection count. Answering No returns
        // from inside the try, so the finally block runs but the save and refresh after it do not.
        IDeviceIdentification[] ids = this.SelectedDeviceIds;
        Debug.Assert(ids != null);

        if (APEnvironment.MessageService.Prompt(ids.Length == 1 ? Strings.PromptDeleteDevice : Strings.PromptDeleteDevices, PromptChoice.YesNo, PromptResult.Yes, "PromptDeleteDevice") != PromptResult.Yes)
        {
          return;
        }

        _progressBar.Visible = true;
        _progressBar.Value = 0;
        _progressBar.Minimum = 0;
        _progressBar.Maximum = ids.Length;

        foreach (IDeviceIdentification id in ids)
        {
          try
          {
            LList<IDeviceIdentification> removedDevices = new LList<IDeviceIdentification>();
            // RemoveDevices fills the list with the identifications it removed, and each one's
            // nodes are dropped from the model.
            APEnvironment.DeviceRepository.RemoveDevices(id, this.SelectedSource, removedDevices, false);
            foreach (IDeviceIdentification removedDevice in removedDevices)
            {
              ((DeviceRepositoryModel)_treeTableView.Model).RemoveDeviceNodes(removedDevice);
            }
          }
          catch (Exception x)
          {
            // An error for one device is reported and the loop goes on with the rest.
            APEnvironment.MessageService.Error(x.Message, "Exception");
          }
          _progressBar.Value += 1;
        }
      }
      finally
      {
        this.Cursor = System.Windows.Forms.Cursors.Default;
        _treeTableView.EndUpdate();
        _progressBar.Visible = false;
      }

      // Runs after any confirmed uninstall, even if some removals failed.
      APEnvironment.DeviceRepository.SaveDeviceCache();
      CheckMissingDescriptions();
      RefillNavigator();
    }

    internal static void RefillNavigator()
    {
      // Refills each frame view that is a navigator control and also implements
      // INavigatorControl2; other views are left alone.
      if (APEnvironment.Engine.Frame != null)
      {
        IView[] views = APEnvironment.Engine.Frame.GetViews();
        if (views != null)
        {
          foreach (IView view in views)
          {
            if (view is INavigatorControl)
            {
              (view as INavigatorControl2)?.Refill();
            }
          }
        }
      }
    }

    private void OnDetailsButtonClick(object sender, EventArgs e)
    {
      this.DisplayDetails();
    }

    private void OnTreeTableViewDoubleClick(object sender, EventArgs e)
    {
      this.DisplayDetails();
    }


    private void OnInstallDTMButtonClick(object sender, EventArgs e)
    {
      // The button is only visible when CheckDtmSupport returned an integration, so null is not
      // expected here.
      IFdtIntegration ifdtInt = CheckDtmSupport();
      Debug.Assert(ifdtInt != null);
      IDeviceIdentification[] iaPossiblyCreatedDTMs = ifdtInt.SelectAndInstallDtms(this);

      // A null result means nothing was installed, so nothing is added or saved.
      if (iaPossiblyCreatedDTMs != null)
      {
        try
        {
          this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
          _treeTableView.BeginUpdate();
          _treeTableView.DeselectAll();
          _bDontUpdateControlStates = true;

          LList<TreeTableViewNode> createdViewNodeList = new LList<TreeTableViewNode>();
          foreach (IDeviceIdentification deviceId in iaPossiblyCreatedDTMs)
          {
            this.AddDeviceViewNodes(deviceId, createdViewNodeList);
          }

          // All nodes are expanded while the new DTM nodes are selected, then the earlier
          // expansion is restored and the model sorted.
          _treeTableView.StoreExpandedNodes();
          _treeTableView.ExpandAll();
          foreach(TreeTableViewNode viewNode in createdViewNodeList)
          {
            viewNode.Selected = true;
            viewNode.Focus(0);
          }

          _treeTableView.RestoreExpandedNodes();
          ((DeviceRepositoryModel)_treeTableView.Model).Sort();
        }
        finally
        {
          // Saving and the navigator refresh run in finally, so they happen even if adding the
          // nodes throws.
          APEnvironment.DeviceRepository.SaveDeviceCache();
          RefillNavigator();
          _bDontUpdateControlStates = false;
          _treeTableView.EndUpdate();
          _treeTableView.Focus();
          this.Cursor = System.Windows.Forms.Cursors.Default;
        }
      }
    }

    #endregion

    private void _btReimport_Click(object sender, EventArgs e)
    {
      try
      {
        // Disabled for the whole run so a second click cannot start another reimport; finally
        // enables it again.
        _btReimport.Enabled = false;
        
        Cursor = Cursors.WaitCursor;
        splitContainer1.Panel2Collapsed = false;
        DeviceInstallModel.Instance.Clear();
        // The reimport reports into the result tree, which is why the pane is shown and cleared
        // first.
        APEnvironment.DeviceRepository.ReImportDeviceRepository(_treetableFiles);
        Cursor = Cursors.Default;
        // The button stays visible only if the repository still advises a reimport.
        _btReimport.Visible = APEnvironment.DeviceRepository.ReimportDevicesAdvised;

        RefillTreeTableView();
        _treetableFiles.ExpandAll();
        _treetableFiles.FitToControl(false, false);
        _treetableFiles.Update();

        RefillNavigator();
      }
      finally
      {
        _btReimport.Enabled = true;
      }

    }

    private void _editLocationsButton_Click(object sender, EventArgs e)
    {
      EditRepositoryLocationsDialog dlg = new EditRepositoryLocationsDialog();
      dlg.ShowDialog();
      // The sources are refilled, keeping the selected one if it still exists, and then the device
      // cache is initialized again.
      this.RefillSources();
      APEnvironment.DeviceRepository.InitializeDeviceCache();
    }

    /// <summary>
    /// Lets other code add a message under the last file node of the install results.
    /// </summary>
    public void AddMessage(DeviceDescriptionMessageSeverity severity, string stMessage, string stTooltip)
    {
      DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, stMessage, stTooltip, severity);
    }

    private void _treetableFiles_SizeChanged(object sender, EventArgs e)
    {
      // Refits the result columns whenever the pane is resized.
      _treetableFiles.FitToControl(false, false);
    }

    private void _btDownload_Click(object sender, EventArgs e)
    {
      // A change is detected only by the total device count: 120 before and 123 after saves the
      // cache, rescans the project and rebuilds the tree, while an unchanged count leaves
      // everything as it was.
      int iCntBefore = APEnvironment.DeviceRepository.GetAllDevices().Count;
      DeviceDownloadDialog downloadDialog = new DeviceDownloadDialog(_liMissingDevices.ToArray(), SelectedSource);
      downloadDialog.ShowDialog(this);
      if (iCntBefore != APEnvironment.DeviceRepository.GetAllDevices().Count)
      {
        APEnvironment.DeviceRepository.SaveDeviceCache();
        CheckMissingDescriptions();
        RefillTreeTableView();
      }
    }
  }
}
