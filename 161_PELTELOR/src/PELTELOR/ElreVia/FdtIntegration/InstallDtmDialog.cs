/*
 * Shows a modal dialog that loads a DTM catalog, lets the user pick entries from it and registers
 * the chosen device types as device descriptions. Initialize shows a placeholder row, attaches to
 * the catalog's FoundDtm, Progress and Updated events, then calls Update. FoundDtm lets registered
 * extensions drop a DTM or supply a display label, Progress drives the progress bar, and Updated
 * saves the catalog, detaches and fills the list through DtmListViewModel. The OK click walks
 * every selected row and each of its device types, hands them to the bus-specific and generic
 * factories, and collects what they return into InstalledDevices. The model, the two node classes
 * and the comparer supply the rows and their sort order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Compression;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.FdtIntegration
{
	[SuppressMessage( "AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class InstallDtmDialog : Form
	{
		
        #region fields

        // DTM catalog used for the installation
        private OEMFDTContainer.Runtime.IDTMCatalog _catalog;
        /// <summary>
        /// Set by Initialize and read only in the OK click: when true, a temp directory is prepared
        /// and its path is passed to the factories; otherwise they get null.
        /// </summary>
        private bool _bCreateTempDevdescFiles;
        /// <summary>
        /// Built by the OK click; it stays null until OK has been handled and is read through
        /// InstalledDevices.
        /// </summary>
        private IDeviceIdentification[] _result;

        /// <summary>
        /// Backs the list view; it holds either the single placeholder row or one row per catalog
        /// entry.
        /// </summary>
        private DtmListViewModel _model = new DtmListViewModel();
        // maps each progID to the OverrideLabel provided by the FDTIntegrationExtensions,
        // so the dialog shows only one entry for the DTM in order to avoid confusing the user
        private Dictionary<string, string> _dictProgIDtoOverrideLabel = new Dictionary<string, string>();

        /// <summary>
        /// Static, so it is filled on the first OK click of any instance and shared afterwards.
        /// Keys are bus category GUIDs, so a later factory with the same category replaces an
        /// earlier one.
        /// </summary>
        private static Dictionary<Guid, IFdtCreateDevDescFactory3> s_factories;
        private static IFdtCreateDevDescFactory3 s_genericFactory; // null, if not enabled.

        private System.ComponentModel.IContainer components;
        private Button _cancelButton;
        private Button _okButton;
        private TreeTableView _listView;
        private ProgressBar _progressBar;
        private Label _progressLabel;
        private Button _btSelectAll;

        #endregion

        /// <summary>
        /// The model is bound after InitializeComponent, because the designer code sets Model to
        /// null.
        /// </summary>
        public InstallDtmDialog()
		{
			InitializeComponent();
			this._listView.Model = this._model;
		}

		/// <summary>
        /// initialization method
        /// <param name="catalog"> catalog park of current project </param>
        /// <param name="bCreateTempDevdescFiles"> Information if temporary DEVDESC files should be created (even if not needed) </param>
        /// </summary>
		internal void Initialize( OEMFDTContainer.Runtime.IDTMCatalog catalog, bool bCreateTempDevdescFiles )
		{
            if (catalog == null)
            {
                throw new ArgumentNullException("catalog");
            }

            // While the catalog updates, every button is disabled, so the user can neither confirm
            // nor cancel until OnCatalogUpdated enables them again.
            this._progressBar.Visible = true;
            this._progressLabel.Visible = true;
            this._okButton.Enabled = false;
            this._cancelButton.Enabled = false;
            this._btSelectAll.Enabled = false;

            // The finally block ends the list update and restores the cursor even if SetPleaseWait
            // throws.
            try
            {
                this.Cursor = Cursors.WaitCursor;
                this._listView.BeginUpdate();
                this._model.SetPleaseWait();
            }
            finally
            {
                this._listView.EndUpdate();
                this.Cursor = Cursors.Default;
            }

            // The handlers are attached before Update so that events raised during the update
            // reach this dialog.
            this._catalog = catalog;
            this._catalog.Events.FoundDtm += new OEMFDTContainer.Runtime.DTMCatalogFoundDtmEventHandler(this.OnFoundDtm);
            this._catalog.Events.Updated += new OEMFDTContainer.Runtime.DTMCatalogUpdatedEventHandler(this.OnCatalogUpdated);
            this._catalog.Events.Progress += new OEMFDTContainer.Runtime.ProgressEventHandler(this.OnProgress);

            this._catalog.Update();
            this._bCreateTempDevdescFiles = bCreateTempDevdescFiles;
		}

        /// <summary>
        /// Called once per DTM found. Registered extensions may set IgnoreDtm to keep the DTM out
        /// of the catalog and may give an override label. The dictionary key is the ProgID for FDT
        /// 1.2x and the manifest root path for FDT 2.0; a repeated key keeps the last label stored.
        /// </summary>
        private void OnFoundDtm(object sender, OEMFDTContainer.Runtime.FoundDtmEventArgs e)
        {
            // raise event for registered FDTIntegrationExtensions
            if (e.MajorFdtVersion == 1) //FDT 1.2x
            {
                // The cast assumes that major version 1 always comes with FDT 1.2x event args. Any
                // other version is cast to the FDT 2.0 args, and a different args type throws
                // InvalidCastException.
                OEMFDTContainer.Runtime.FoundFdt12xDtmEventArgs e12x = (OEMFDTContainer.Runtime.FoundFdt12xDtmEventArgs)e;
                FdtFoundDtmArgs args = new FdtFoundDtmArgs();
                args.DtmProgID = e12x.ProgID;
                FdtIntegration.Singleton.RaiseDtmFoundDuringCatalogUpdate(args);
                e.UseForDTMCatalogue = !args.IgnoreDtm;
                this._dictProgIDtoOverrideLabel[args.DtmProgID] = args.OverrideDisplayLabel;
            }
            else //FDT 2.0
            {
                OEMFDTContainer.Runtime.FoundFdt2DtmEventArgs e20 = (OEMFDTContainer.Runtime.FoundFdt2DtmEventArgs)e;
                FdtFoundDtmArgs args = new FdtFoundDtmArgs();
                args.DtmProgID = e20.DtmManifest.DtmRootPath;
                FdtIntegration.Singleton.RaiseDtmFoundDuringCatalogUpdate(args);
                e.UseForDTMCatalogue = !args.IgnoreDtm;
                this._dictProgIDtoOverrideLabel[args.DtmProgID] = args.OverrideDisplayLabel;
            }
        }

        /// <summary>
        /// Progress is shown only when Show is set and the type is Script. Any exception while
        /// setting the bar or label is discarded, so a value outside the bar's range cannot abort
        /// the catalog update.
        /// </summary>
        private void OnProgress(object sender, OEMFDTContainer.Runtime.ProgressEventArgs args)
        {
            if (this.InvokeRequired)
            {
                // Invoke runs this same method on the UI thread and blocks the calling thread
                // until it returns.
                Invoke(new OEMFDTContainer.Runtime.ProgressEventHandler(this.OnProgress), sender, args);
            }
            else
            {
                try
                {
                    if (args.Show && args.ProgressingType == OEMFDTContainer.Runtime.ProgressEventArgs.ProgressType.Script)
                    {
                        this._progressBar.Value = args.Progress;
                        this._progressLabel.Text = args.Message;
                        // DoEvents lets the dialog repaint while the update runs.
                        Application.DoEvents();
                    }
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Runs when the catalog reports that its update is done; marshals to the UI thread the
        /// same way OnProgress does.
        /// </summary>
        private void OnCatalogUpdated( object sender, string resultMessage )
        {
            if (this.InvokeRequired)
            {
                Invoke(new OEMFDTContainer.Runtime.DTMCatalogUpdatedEventHandler(this.OnCatalogUpdated), sender, resultMessage);
            }
            else
            {
                // The sender must be the catalog that raised the event; the handler uses it
                // instead of _catalog.
                OEMFDTContainer.Runtime.IDTMCatalog catalog = (OEMFDTContainer.Runtime.IDTMCatalog)sender;

                // The catalog is saved before the list is filled. FoundDtm, Updated and Progress are
                // then detached so a later Update on this catalog does not call back into this dialog.
                catalog.Save();

                catalog.Events.FoundDtm -= new OEMFDTContainer.Runtime.DTMCatalogFoundDtmEventHandler(this.OnFoundDtm);
                catalog.Events.Updated -= new OEMFDTContainer.Runtime.DTMCatalogUpdatedEventHandler(this.OnCatalogUpdated);
                catalog.Events.Progress -= new OEMFDTContainer.Runtime.ProgressEventHandler(this.OnProgress);

                // The progress controls are hidden and the buttons enabled. UpdateControlStates
                // then settles the OK button from the current selection.
                this._progressBar.Visible = false;
                this._progressLabel.Visible = false;
                this._okButton.Enabled = true;
                this._cancelButton.Enabled = true;
                this._btSelectAll.Enabled = true;

                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    this._listView.BeginUpdate();
                    // The rows come from the catalog query together with the labels collected in
                    // OnFoundDtm.
                    this._model.SetList(catalog.DTMInfoQuery(string.Empty, string.Empty), this._dictProgIDtoOverrideLabel);
                }
                finally
                {
                    this._listView.EndUpdate();
                    this.Cursor = Cursors.Default;
                    // In the finally block, so OK state is always recomputed. If SetList throws,
                    // PleaseWait stays true and OK stays disabled.
                    this.UpdateControlStates();
                }
            }
        }

        /// <summary>all installed device models</summary>
        internal IDeviceIdentification[] InstalledDevices
        {
            get { return this._result; }
        }

        private void _listView_SelectionChanged( object sender, EventArgs e )
        {
            // Each selection change updates the OK button.
            this.UpdateControlStates();
        }

        private void UpdateControlStates()
        {
            // OK needs at least one selected row and a loaded list; the placeholder row can be
            // selected, but PleaseWait keeps OK disabled then.
            this._okButton.Enabled = this._listView.SelectedNodes.Count > 0 && !this._model.PleaseWait;
        }

        /// <summary>
        /// The OK button has DialogResult.OK, so the dialog closes with OK after this handler
        /// finishes installing the selected entries.
        /// </summary>
        private void _okButton_Click( object sender, EventArgs e )
        {           

            // The factory table is built only on the first click. A factory whose category cannot
            // be read is written to debug output and left out of the table.
            if (s_factories == null)
            {
                s_factories = new Dictionary<Guid, IFdtCreateDevDescFactory3>();
                foreach (IFdtCreateDevDescFactory3 factory in APEnvironment.CreateFdtCreateDevDescFactories())
                {
                    try
                    {
                        if (factory.GetBusCategory == FdtConstants.FDTUUID_GENERIC)
                        {
                            s_genericFactory = factory;
                        }
                        else
                        {
                            s_factories[factory.GetBusCategory] = factory;
                        }
                    }
                    catch ( Exception ex )
                    {
                        // The log line names the failing factory by its type GUID.
                        Guid factoryGuid = Core.Components.TypeGuidAttribute.FromObject( factory ).Guid;
                        System.Diagnostics.Debug.WriteLine( this.GetType().Name + " - Could not create factory: " + factoryGuid.ToString() +" ("+ ex.Message + ")");
                    }
                }
            }

            // tempPath stays null when the flag is off or when the directory cannot be found or
            // created; factories then receive null.
            string tempPath = null;
            if (_bCreateTempDevdescFiles)
            {
                try
                {
                    tempPath = FdtHelper.GetTempDirectory();
                    if (!System.IO.Directory.Exists(tempPath))
                    {
                        System.IO.Directory.CreateDirectory(tempPath);
                    }
                }
                catch
                {
                    tempPath = null;
                }
            }

            // The bar counts selected rows, one step per row: with 3 rows selected, Maximum is 3
            // and Value moves 1, 2, 3.
            this._progressBar.Visible = true;
            this._progressLabel.Visible = true;
            this._progressBar.Minimum = 0;
            this._progressBar.Maximum = this._listView.SelectedNodes.Count;
            this._progressBar.Value = 0;
            this._okButton.Enabled = false;
            this._cancelButton.Enabled = false;
            this._btSelectAll.Enabled = false;

            List<IDeviceIdentification> installedDtms = new List<IDeviceIdentification>();

            foreach (TreeTableViewNode guiNode in this._listView.SelectedNodes)
            {
                // The view row is mapped to its model node; the placeholder row or any other node
                // type yields null and is skipped.
                DtmListViewNode node = this._listView.GetModelNode( guiNode ) as DtmListViewNode;

                if (node != null && node.Info != null)
                {
                    this._progressLabel.Text = node.Info.Name;
                    this._progressBar.Value++;
                    Application.DoEvents();

                    // Each device type of a catalog entry is handled on its own; its index tells
                    // the factory which entry of DeviceTypes to use.
                    for ( int deviceTypeIndex = 0; deviceTypeIndex < node.Info.DeviceTypes.Length; deviceTypeIndex++ )
                    {						
						OEMFDTContainer.Runtime.DTMCatalogData.DeviceTypeInfoEntry deviceType = node.Info.DeviceTypes[deviceTypeIndex];

                        // Coordinators go only to the generic factory; if none was found, nothing
                        // is installed for them.
                        if (deviceType.DTMType == Fdt.Dtm.DtmCategory.Coordinator)
                        {
							// use generic factory for coordinators only.
							if ( s_genericFactory != null)
							{
								IDeviceIdentification installedDevice = s_genericFactory.AddDtmToDeviceRepository(node.Info, deviceTypeIndex, tempPath);
								if (installedDevice != null)
								{
									installedDtms.Add(installedDevice);
								}
							}
                        }
                        else
                        {
                            // go through all the bus categories (Devicenet, Canopen, etc.)
                            foreach (IFdtCreateDevDescFactory3 licFactory in s_factories.Values)
                            {
                                // for Canopen the required protocols are handed over as a list of protocol ids
                                if (licFactory.GetBusCategory == FdtConstants.FDTUUID_CANOPEN && deviceType.RequiredProtocols != null)
                                {
                                    // For CANopen, the protocol entries are reduced to their
                                    // GUIDs. A CANopen device type with null RequiredProtocols
                                    // falls through to the else-if branch below.
                                    IList<Guid> protocolList = new List<Guid>();
                                    foreach (OEMFDTContainer.Runtime.DTMCatalogData.ProtocolEntry requiredProtocol in deviceType.RequiredProtocols)
                                    {
                                        protocolList.Add(requiredProtocol.ProtocolId);
                                    }

                                    FdtProtocolSupport licSupport = licFactory.CheckRequiredProtocols(protocolList);
                                    if (licSupport != FdtProtocolSupport.NoneSupported && licFactory.IsPrimaryFactory)
                                    {
                                        //FdtInformationExchange - provide exchange object so remapping can be done in dtm information exchange or other logic
                                        DtmInformationExchange exVal = new DtmInformationExchange(node.Info, deviceTypeIndex);
                                        // This path passes an exchange object built from the entry
                                        // and index, and null as the temp path instead of
                                        // tempPath.
                                        IDeviceIdentification installedDevice = licFactory.AddDtmToDeviceRepository(exVal, deviceTypeIndex, null);
                                        if (installedDevice != null)
                                        {
                                            installedDtms.Add(installedDevice);
                                        }
                                    }
                                }
                                else if (licFactory.CheckRequiredProtocols(deviceType.RequiredProtocols) != FdtProtocolSupport.NoneSupported && licFactory.IsPrimaryFactory)
                                {
                                    // Only a primary factory that supports at least one required
                                    // protocol adds the device type.
                                    IDeviceIdentification installedDevice = licFactory.AddDtmToDeviceRepository(node.Info, deviceTypeIndex, tempPath);
                                    if (installedDevice != null)
                                    {
                                        installedDtms.Add(installedDevice);
                                    }
                                }
                            }
                            // back to generic factory (task #25107)
                            if (s_genericFactory != null)
                            {
                                IDeviceIdentification installedDevice = s_genericFactory.AddDtmToDeviceRepository(node.Info, deviceTypeIndex, tempPath);
                                if (installedDevice != null)
                                {
                                    installedDtms.Add(installedDevice);
                                }
                            }
                        }
                    }
                }
            }

            // After an OK click the result is never null; it is empty if no factory returned a
            // device.
            this._result = installedDtms.ToArray();
        }

        /// <summary>
        /// Selects every row by index; Begin/EndUpdate repaints the view once instead of once per
        /// row.
        /// </summary>
        private void _btSelectAll_Click( object sender, EventArgs e )
        {
            this._listView.BeginUpdate();

            for ( int i = 0; i < this._listView.Nodes.Count; i++ )
            {
                this._listView.GetNodeAtRow( i ).Selected = true;
            }

            this._listView.EndUpdate();
        }

        /// <summary>
        /// Disposes the designer container before the base form disposes its controls.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the controls; texts, sizes and positions come from the form's resources, and
        /// label1 is held only as a local.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( InstallDtmDialog ) );
            this._cancelButton = new Button();
            this._okButton = new Button();
            this._listView = new TreeTableView();
            this._progressBar = new ProgressBar();
            this._progressLabel = new Label();
            this._btSelectAll = new Button();
            Label label1 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources( label1, "label1" );
            label1.Name = "label1";
            // 
            // _cancelButton
            // 
            resources.ApplyResources( this._cancelButton, "_cancelButton" );
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            resources.ApplyResources( this._okButton, "_okButton" );
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new EventHandler( this._okButton_Click );
            // 
            // _listView
            // 
            resources.ApplyResources( this._listView, "_listView" );
            this._listView.BackColor = System.Drawing.SystemColors.Window;
            this._listView.BorderStyle = BorderStyle.Fixed3D;
            this._listView.DoNotShrinkColumnsAutomatically = false;
            this._listView.GridLines = false;
            this._listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._listView.HideSelection = false;
            this._listView.ImmediateEdit = false;
            this._listView.Indent = 20;
            this._listView.KeepColumnWidthsAdjusted = true;
            this._listView.Model = null;
            this._listView.MultiSelect = true;
            this._listView.Name = "_listView";
            this._listView.OpenEditOnDblClk = false;
            this._listView.ReadOnly = false;
            this._listView.Scrollable = true;
            this._listView.ShowLines = false;
            this._listView.ShowPlusMinus = false;
            this._listView.ShowRootLines = false;
            this._listView.SelectionChanged += new EventHandler( this._listView_SelectionChanged );
            // 
            // _progressBar
            // 
            resources.ApplyResources( this._progressBar, "_progressBar" );
            this._progressBar.Name = "_progressBar";
            // 
            // _progressLabel
            // 
            resources.ApplyResources( this._progressLabel, "_progressLabel" );
            this._progressLabel.AutoEllipsis = true;
            this._progressLabel.Name = "_progressLabel";
            // 
            // _btSelectAll
            // 
            resources.ApplyResources( this._btSelectAll, "_btSelectAll" );
            this._btSelectAll.Name = "_btSelectAll";
            this._btSelectAll.UseVisualStyleBackColor = true;
            this._btSelectAll.Click += new EventHandler( this._btSelectAll_Click );
            // 
            // InstallDtmDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add( this._btSelectAll );
            this.Controls.Add( this._progressBar );
            this.Controls.Add( this._listView );
            this.Controls.Add( this._okButton );
            this.Controls.Add( this._cancelButton );
            this.Controls.Add( label1 );
            this.Controls.Add( this._progressLabel );
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstallDtmDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout( false );
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Tree-table model with four fixed columns. Its content is either the placeholder row, with
    /// PleaseWait true, or the sorted catalog rows.
    /// </summary>
    internal class DtmListViewModel : AbstractTreeTableModel
    {
        #region constants

        /// <summary>
        /// These indices must follow the order of AddColumn in the constructor; both node classes
        /// switch on them in GetValue.
        /// </summary>
        internal const int COLIDX_NAME = 0;
        internal const int COLIDX_VERSION = 1;
        internal const int COLIDX_VENDOR = 2;
        internal const int COLIDX_PROGID = 3;

        #endregion

        #region fields

        /// <summary>
        /// True from SetPleaseWait until SetList completes.
        /// </summary>
        private bool _bPleaseWait = false;

        #endregion

        internal DtmListViewModel()
        {
            this.UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn( Strings.Version, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false );
            this.UnderlyingModel.AddColumn( Strings.Vendor, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false );
            this.UnderlyingModel.AddColumn( Strings.Information, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false );
        }

        /// <summary>
        /// Replaces all rows with the single placeholder row.
        /// </summary>
        internal void SetPleaseWait()
        {
            this.UnderlyingModel.ClearRootNodes();
            this.UnderlyingModel.AddRootNode(new DtmPleaseWaitListViewNode());
            this._bPleaseWait = true;
        }

        internal bool PleaseWait
        {
            get { return this._bPleaseWait; }
        }

        /// <summary>
        /// First tries an exact ProgID match in the label map. Otherwise it takes the first key, in
        /// dictionary enumeration order, that equals the ProgID once its last two characters are
        /// cut off: ProgId "X.Dtm" matches key "X.Dtm.1". A null infos gives an empty list, and the
        /// list is still sorted and PleaseWait cleared.
        /// </summary>
        internal void SetList(OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry[] infos, Dictionary<string, string> dictProgIDtoOverrideLabel)
        {
            this.UnderlyingModel.ClearRootNodes();
            if (infos != null)
            {
                foreach (OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry info in infos)
                {
                    string stOverrideLabel = string.Empty;
                    //check whether a DTM matches precisely (developer entry without version number)
                    if(!dictProgIDtoOverrideLabel.TryGetValue(info.ProgId, out stOverrideLabel))
                    {
                        //if no matching DTM was found, check if there is one registered that matches partially (customer entry with version number)
                        foreach (KeyValuePair<string, string> keyValuePair in dictProgIDtoOverrideLabel)
                        {
                            //make sure key is long enough and the Progid is in the first part of the dictionary key
                            if (keyValuePair.Key.Length > 2 && keyValuePair.Key.Substring(0, keyValuePair.Key.Length - 2) == info.ProgId)
                            {
                                // When TryGetValue fails it sets stOverrideLabel to null, so a row
                                // without any match passes null, and the node falls back to the
                                // ProgID.
                                stOverrideLabel =  keyValuePair.Value;
                                break;
                            }
                        }
                    }
                    this.UnderlyingModel.AddRootNode(new DtmListViewNode(info, stOverrideLabel));
                }
            }

            // Sorted with DtmListViewNodeComparer; PleaseWait is cleared only after the rows are
            // in place.
            this.Sort( null, true, DtmListViewNodeComparer.SINGLETON );
            this._bPleaseWait = false;
        }
    }

    /// <summary>
    /// A flat, read-only row for one catalog entry. Its four strings are cached and null becomes
    /// empty, so CompareTo never meets null.
    /// </summary>
    internal class DtmListViewNode : ITreeTableNode, IComparable
    {
        private OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry _info;

        private string _stName;
        private string _stVersion;
        private string _stVendor;
        private string _stProgID;

        internal DtmListViewNode( OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry info, string stOverrideLabel )
        {
            if (info == null)
            {
                throw new ArgumentNullException( "info" );
            }

            this._info = info;
            this._stName = info.Name;
            if( this._stName == null )
            {
                this._stName = string.Empty;
            }
            this._stVersion = info.Version;
            if( this._stVersion == null )
            {
                this._stVersion = string.Empty;
            }
            // The vendor column is the vendor's name, or empty when there is no vendor.
            this._stVendor = info.Vendor != null ? info.Vendor.Name : string.Empty;
            if( this._stVendor == null )
            {
                this._stVendor = string.Empty;
            }
            // A non-empty override label replaces the ProgID in the fourth column; Info still
            // keeps the real ProgId for installing.
            if(stOverrideLabel != null && stOverrideLabel != string.Empty)
            {
                this._stProgID = stOverrideLabel;
            }
            else
            {
                this._stProgID = info.ProgId;
            }
            
            if( this._stProgID == null )
            {
                this._stProgID = string.Empty;
            }
        }

        #region public methods

        internal OEMFDTContainer.Runtime.DTMCatalogData.DtmInfoEntry Info
        {
            get { return this._info; }
        }
        
        #endregion

        #region ITreeTableNode implementation

        /// <summary>
        /// A leaf: it has no children, so the child methods return -1 or throw.
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild( int nIndex )
        {
            throw new ArgumentOutOfRangeException( "nIndex" );
        }

        public int GetIndex( ITreeTableNode node )
        {
            return -1;
        }

        public object GetValue( int nColumnIndex )
        {
            switch (nColumnIndex)
            {
                case DtmListViewModel.COLIDX_NAME:
                    return this._stName;
                case DtmListViewModel.COLIDX_VERSION:
                    return this._stVersion;
                case DtmListViewModel.COLIDX_VENDOR:
                    return this._stVendor;
                case DtmListViewModel.COLIDX_PROGID:
                    return this._stProgID;
                default:
                    throw new ArgumentOutOfRangeException( "nColumnIndex" );
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable( int nColumnIndex )
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        /// <summary>
        /// Throws because every column is read-only; IsEditable returns false for all of them.
        /// </summary>
        public void SetValue( int nColumnIndex, object value )
        {
            throw new InvalidOperationException( "This node is read-only." );
        }

        public void SwapChildren( int nIndex1, int nIndex2 )
        {
            throw new ArgumentOutOfRangeException( "nIndex1" );
        }

        #endregion

        #region IComparable implementation
        
        /// <summary>
        /// Orders by name, then version, vendor and the fourth-column text, using culture-sensitive
        /// string comparison. Versions are compared as text, so "1.10" sorts before "1.9". obj must
        /// be a DtmListViewNode, or the cast throws.
        /// </summary>
        public int CompareTo( object obj )
        {
            DtmListViewNode other = (DtmListViewNode)obj;

            int result = this._stName.CompareTo( other._stName );
            if (result != 0)
            {
                return result;
            }

            result = this._stVersion.CompareTo( other._stVersion );
            if (result != 0)
            {
                return result;
            }

            result = this._stVendor.CompareTo( other._stVendor );
            if (result != 0)
            {
                return result;
            }

            return this._stProgID.CompareTo( other._stProgID );
        }

        #endregion
    }

    /// <summary>
    /// The placeholder row shown during the catalog update: the first column shows the collecting
    /// text and the other columns are blank.
    /// </summary>
    internal class DtmPleaseWaitListViewNode : ITreeTableNode
    {
        #region ITreeTableNode implementation

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild( int nIndex )
        {
            throw new ArgumentOutOfRangeException( "nIndex" );
        }

        public int GetIndex( ITreeTableNode node )
        {
            return -1;
        }

        public object GetValue( int nColumnIndex )
        {
            switch (nColumnIndex)
            {
                case DtmListViewModel.COLIDX_NAME:
                    return Strings.CollectingInformation;
                case DtmListViewModel.COLIDX_VERSION:
                case DtmListViewModel.COLIDX_VENDOR:
                case DtmListViewModel.COLIDX_PROGID:
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException( "nColumnIndex" );
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable( int nColumnIndex )
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue( int nColumnIndex, object value )
        {
            throw new InvalidOperationException( "This node is read-only." );
        }

        public void SwapChildren( int nIndex1, int nIndex2 )
        {
            throw new ArgumentOutOfRangeException( "nIndex1" );
        }

        #endregion
    }

    /// <summary>
    /// Wraps DtmListViewNode.CompareTo for the model's Sort. It holds no state, so one shared
    /// instance serves every sort.
    /// </summary>
    internal class DtmListViewNodeComparer : IComparer
    {
        internal static readonly IComparer SINGLETON = new DtmListViewNodeComparer();

        #region IComparer implementation

        public int Compare( object x, object y )
        {
            // Both arguments must be DtmListViewNode instances, or the casts throw
            // InvalidCastException.
            DtmListViewNode nx = (DtmListViewNode)x;
            DtmListViewNode ny = (DtmListViewNode)y;

            return nx.CompareTo( ny );
        }

        #endregion
    }
}
