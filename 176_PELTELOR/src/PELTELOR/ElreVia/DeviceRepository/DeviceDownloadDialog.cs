using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using System.Timers;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.DeviceRepository
{
  /// <summary>
  /// Dialog for downloading and installing devices which are not available.
  /// </summary>
  public class DeviceDownloadDialog : Form
  {
    /// <summary>Specifies the current activity of the dialog.</summary>
    private enum DialogState
    {
      DOWNLOAD,
      CANCEL
    }

    /// <summary>Shows the current download state of the dialog.</summary>
    DialogState _state = DialogState.CANCEL;

    /// <summary>Shows if a download call is still running.</summary>
    private bool _bDownloading;

    /// <summary>Shows if the dialog was cancelled.</summary>
    public bool Canceled
    {
      // This is true whenever no download is running: before the first download, after one ends,
      // and after Cancel. The progress callback's Aborting therefore reports an abort outside a
      // download.
      get { return (DialogState.CANCEL == _state); }
    }

    /// <summary>Holds the FDT devices which were not found on the device.</summary>
    DeviceDownloadItem[] _unavailableDevices;

    /// <summary>Holds the FDT devices which were not found on the device.</summary>
    public DeviceDownloadItem[] UnavailableDevices
    {
      get { return _unavailableDevices; }
    }

    /// <summary>Gets the tree view data.</summary>
    private DevicesDownloadTreeModel _model;

    /// <summary>Holds the callback class for download progress information.</summary>
    private DevicesDownloadProgressCallback _progressCallback;

    /// <summary>Stores a pointer to the source interface.</summary>
    IRepositorySource _source;
    /// <summary>
    /// Variables for the combined progress information.
    /// </summary>
    string _stCurrentTask;
    int    _nCurrentItemsTask;
    int    _nTotalItemsTask;
    int    _nCurrentTasks;
    int    _nTotalTasks;


    /// <summary>
    /// Constructor of the FDT device update and download dialog.
    /// </summary>
    /// <param name="unavailableDevices">The list of FDT devices to be downloaded.</param>
    /// <param name="source">The device repository from which the download takes place.</param>
    public DeviceDownloadDialog(DeviceDownloadItem[] unavailableDevices, IRepositorySource source)
    {
      InitializeComponent();
      _unavailableDevices = unavailableDevices;
      _source = source;
      _model = new DevicesDownloadTreeModel();
      _devicesView.Model = _model;

      // Download starts enabled only if at least one item has a non-null download URL. Each read
      // of DownloadInfo asks the URL provider again.
      bool bDownload = false;
      foreach (DeviceDownloadItem item in _unavailableDevices)
      {
        this._model.AddNode(item);        
        if (item.DownloadInfo != null && item.DownloadInfo.Length > 0)
        {
          foreach (DevicesDownloadInfo downloadInfo in item.DownloadInfo)
          {
            if (downloadInfo.DownloadUrl != null)
            {
              bDownload = true;
            }
          }
        }
      }
      this._downloadButton.Enabled = bDownload;
      this._cancelButton.Visible = false;
      this._progressBar.Visible = false;
    }

    /// <summary>
    /// <see cref="IDisposable.Dispose" />
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// <see cref="Form.OnLoad(EventArgs)" />
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Any exception while adjusting the layout is swallowed, so the dialog still opens with its
      // designer widths.
      try
      {
        // The first and last column should be a bit wider (icon size).
        this._devicesView.Columns[0].Width += 10;
        this._devicesView.Columns[1].Width *= 2;
        this._devicesView.Columns[2].Width += 10;

        int nDataViewWidth = 0;
        for (int i = 0; i < this._devicesView.Columns.Count; ++i )
        {
          nDataViewWidth += this._devicesView.Columns[i].Width;
        }

        // When the columns are narrower than the view, column 1 takes the remaining space.
        // Example: view 600, columns 0 and 2 at 110 and 90, so column 1 becomes 600 - 5 - 200 =
        // 395.
        if (nDataViewWidth < this._devicesView.Width - 5)
        {
          // The second column (text message column) should fill the data view.
          this._devicesView.Columns[1].Width = this._devicesView.Width - 5 - (this._devicesView.Columns[0].Width + this._devicesView.Columns[2].Width);
        }
        else
        {
          nDataViewWidth += 45;
          // Try to adjust the dialog width depending on the needed data view width.
          if (nDataViewWidth > this.Width && nDataViewWidth < 1500)
          {
            this.Width = nDataViewWidth;
          }
          else
          {
            this.Width = 1500;
          }
        }
        // Centering runs after the width change so the dialog is centered at its final size.
        CenterToParent();
      }
      catch
      {}

    }

    /// <summary>
    /// <see cref="OnHandleDestroyed(EventArgs)" />
    /// </summary>
    protected override void OnHandleDestroyed(EventArgs e)
    {
      base.OnHandleDestroyed(e);

      // Disposing the model unsubscribes it from the items' DownloadStateChanged events. The items
      // are passed in and exposed by UnavailableDevices, so they can outlive this dialog.
      if (this._model != null)
      {
        this._model.Dispose();
      }
    }

    /// <summary>The information about the next step in the process.</summary>
    public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
    {
      _stCurrentTask = stTask;
      _nCurrentItemsTask = 0;
      _nTotalItemsTask = nItemsTotal;
      // _nCurrentTasks starts at -1 for each download, so the first task gets index 0.
      _nCurrentTasks++;
    }

    /// <summary>The information about the completion of the next step of the process.</summary>
    public void TaskProgress(string stItem, int nItemsCompletedIncrement)
    {
      _nCurrentItemsTask += nItemsCompletedIncrement;

      // Each task owns a band of 100 on the bar. Example: 3 devices give Maximum 300, and 40 items
      // done in the second task give 140. ProgressBar.Value throws if the sum leaves
      // Minimum..Maximum, so one task's items must stay within 0..100.
      _progressBar.Value = (_nCurrentTasks * 100) + _nCurrentItemsTask;
      
      // Pumps pending messages so the new value is painted and a Cancel click is handled before
      // control returns to the caller.
      Application.DoEvents();
    }

    /// <summary>
    /// Handles a mouse click in the devices view and toggles the check state of the clicked node.
    /// </summary>
    private void OnDevicesViewMouseDown(object sender, MouseEventArgs e)
    {
      TreeTableViewNode node = this._devicesView.GetNodeAt(e.X, e.Y);

      // Only left mouse button is interesting - ignore the other
      if ((node != null) && (e.Button == MouseButtons.Left))
      {
        // Determine if the icon cell was clicked - if this is the case we just toggle the checkbox
        Rectangle iconCellBounds = node.GetBounds(0, CellBoundsPortion.Icon);
        // Only the first 20 pixels of the icon cell act as the checkbox.
        Rectangle clickableIconBounds = new Rectangle(iconCellBounds.X, iconCellBounds.Y, 20, iconCellBounds.Height);
        if (clickableIconBounds.Contains(e.X, e.Y))
        {
          try
          {
            this._devicesView.BeginUpdate();

            // Toggle the checked state
            ITreeTableNode modelNode = this._devicesView.GetModelNode(node);
            bool bCheck = !this._model.IsChecked(modelNode);
            this._model.SetCheck(modelNode, bCheck);
            
            // Also toggle all the selected nodes
            if (node.Selected)
            {
              foreach (TreeTableViewNode nodeSelected in this._devicesView.SelectedNodes)
              {
                ITreeTableNode modelSelectedNode = this._devicesView.GetModelNode(nodeSelected);
                this._model.SetCheck(modelSelectedNode, bCheck);
              }
            }

            // enable "Start download" only if there is at least one device checked
            bool bEnable = false;
            // Download is enabled only while some checked item is not yet InstallationFinished.
            LList<DevicesDownloadNode> items = this._model.GetCheckedItems();
            DeviceDownloadItem[] deviceToDownloadList = (from x in items
                                                         select x.Device).ToArray();
            DeviceDownloadItem[] devicesToDownload = (from deviceToDownload in deviceToDownloadList
                                                      where deviceToDownload.DownloadState != DevicesDownloadState.InstallationFinished
                                                      select deviceToDownload).ToArray();
            bEnable = devicesToDownload.Length > 0;

            if (!this._bDownloading)
            {
              this._downloadButton.Enabled = bEnable;
              this._progressBar.Visible = false;
              this._cancelButton.Visible = false;
            }
          }
          finally
          {
            this._devicesView.EndUpdate();
          }
        }
      }
    }

    /// <summary>
    /// Handle the click on the "start download" button.
    /// </summary>
    private void OnStartDownloadButtonClick(object sender, EventArgs e)
    {
      this._progressBar.Visible = true;
      this._cancelButton.Visible = true;
      this._downloadButton.Enabled = false;
      this._closeButton.Enabled = false;
      // The state must be DOWNLOAD before Download is called, or the callback's Aborting would
      // report true at once.
      this._state = DialogState.DOWNLOAD;
      this._bDownloading = true;

      // find out the devices which the user want to download
      LList<DevicesDownloadNode> lList = this._model.GetCheckedItems();
      DeviceDownloadItem[] deviceToDownloadList = (from x in lList
                                                   select x.Device).ToArray();
      DeviceDownloadItem[] devicesToDownload = (from deviceToDownload in deviceToDownloadList
                                                where deviceToDownload.DownloadState != DevicesDownloadState.InstallationFinished
                                                select deviceToDownload).ToArray();

      try
      {
        // Create the progress callback.
        if (this._progressCallback == null || this._progressCallback.Finished)
        {
          this._progressCallback = new DevicesDownloadProgressCallback(this);
        }
        this._nTotalTasks = devicesToDownload.Length;
        this._nCurrentTasks = -1;
        this._progressBar.Minimum = 0;
        this._progressBar.Maximum = this._nTotalTasks * 100;

        // Download and install the chosen device(s).
        DevicesDownloadManager.Instance().Download(this._source, devicesToDownload, this._progressCallback);

      }
      finally
      {
        // The finally restores the controls even if Download throws, and the exception still
        // propagates afterwards.
        this._progressBar.Minimum = 0;
        this._progressBar.Maximum = 100;
        this._progressBar.Value = 0;
        this._progressBar.Visible = false;
        this._cancelButton.Visible = false;
        this._closeButton.Enabled = true;
        // The list is recomputed after the download, so items that reached InstallationFinished no
        // longer keep Download enabled.
        devicesToDownload = (from deviceToDownload in deviceToDownloadList
                                                      where deviceToDownload.DownloadState != DevicesDownloadState.InstallationFinished
                                                      select deviceToDownload).ToArray();
        this._downloadButton.Enabled = devicesToDownload.Length > 0;
        this._state = DialogState.CANCEL;
        this._bDownloading = false;

        // Fill or update the navigator with the device repository.
        DeviceRepositoryDialog.RefillNavigator();
      }
    }

    /// <summary>
    /// Handle the click on the "cancel" button.
    /// </summary>
    private void OnCancelButtonClick(object sender, EventArgs e)
    {
      // This only changes the state that Aborting reports. The download stops only when the
      // download code polls Aborting.
      this._downloadButton.Enabled = false;
      this._closeButton.Enabled = true;
      this._progressBar.Visible = false;
      this._cancelButton.Visible = false;
      this._state = DialogState.CANCEL;
    }

    #region Windows Form Designer generated code

    private IContainer components;
    private Button _closeButton;
    private Button _downloadButton;
    private ProgressBar _progressBar;
    private TreeTableView _devicesView;
    private Button _cancelButton;

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(DeviceDownloadDialog));
      this._closeButton = new Button();
      this._downloadButton = new Button();
      this._progressBar = new ProgressBar();
      this._devicesView = new TreeTableView();
      this._cancelButton = new Button();
      this.SuspendLayout();
      // 
      // _closeButton
      // 
      resources.ApplyResources(this._closeButton, "_closeButton");
      this._closeButton.DialogResult = DialogResult.Cancel;
      this._closeButton.Name = "_closeButton";
      // 
      // _downloadButton
      // 
      resources.ApplyResources(this._downloadButton, "_downloadButton");
      this._downloadButton.Name = "_downloadButton";
      this._downloadButton.Click += new EventHandler(this.OnStartDownloadButtonClick);
      // 
      // _progressBar
      // 
      resources.ApplyResources(this._progressBar, "_progressBar");
      this._progressBar.Name = "_progressBar";
      // 
      // _devicesView
      // 
      resources.ApplyResources(this._devicesView, "_devicesView");
      this._devicesView.BackColor = SystemColors.Window;
      this._devicesView.BorderStyle = BorderStyle.Fixed3D;
      this._devicesView.DoNotShrinkColumnsAutomatically = true;
      this._devicesView.ForceFocusOnClick = false;
      this._devicesView.GridLines = false;
      this._devicesView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
      this._devicesView.HideSelection = false;
      this._devicesView.ImmediateEdit = false;
      this._devicesView.Indent = 20;
      this._devicesView.KeepColumnWidthsAdjusted = true;
      this._devicesView.Model = null;
      this._devicesView.MultiSelect = true;
      this._devicesView.Name = "_devicesView";
      this._devicesView.NoSearchStrings = false;
      this._devicesView.OpenEditOnDblClk = false;
      this._devicesView.ReadOnly = false;
      this._devicesView.Scrollable = true;
      this._devicesView.ShowLines = true;
      this._devicesView.ShowPlusMinus = true;
      this._devicesView.ShowRootLines = false;
      this._devicesView.ToggleOnDblClk = false;
      this._devicesView.MouseDown += new MouseEventHandler(this.OnDevicesViewMouseDown);
      // 
      // _cancelButton
      // 
      resources.ApplyResources(this._cancelButton, "_cancelButton");
      this._cancelButton.Name = "_cancelButton";
      this._cancelButton.UseVisualStyleBackColor = true;
      this._cancelButton.Click += new EventHandler(this.OnCancelButtonClick);
      // 
      // DeviceDownloadDialog
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this._closeButton;
      this.Controls.Add(this._cancelButton);
      this.Controls.Add(this._progressBar);
      this.Controls.Add(this._devicesView);
      this.Controls.Add(this._closeButton);
      this.Controls.Add(this._downloadButton);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DeviceDownloadDialog";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
    }

    #endregion
  }
}
