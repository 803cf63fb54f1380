/*
 * Shows and edits the peer link of one network port: the port's peer station, peer port, cable
 * length and MAU type. A WinForms control binds its combo boxes to a view model that reads these
 * values through a connector's parameter set and writes them back. The owning editor calls
 * Register once and then Reload to fill the model and refresh the display. Each user choice goes
 * into the model and is then passed on through the editor's SaveData. A shared applyValues flag
 * stops selections the control makes itself from being saved back. A helper class builds the
 * station and port lists, keeps both ends of a link consistent in the configuration manager, and
 * turns received peer data into a port entry with a rounded cable delay.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using System.Linq;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.DeviceObject.Undo;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.GeneratedInterfaces;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// User control for one port. It binds four combo boxes to a PortViewModel and shows the
    /// model's values through DisplayData. Each change the user makes is written into the model,
    /// and then the owning editor's SaveData is called with this control.
    /// </summary>
    public class PortConfigControl : UserControl
    {
        /// <summary>
        /// Owning editor, set by Register; every change handler calls SaveData on it after updating
        /// the model.
        /// </summary>
        private PNIOMasterConfigConnectorEditorBase editor;

        /// <summary>
        /// True while the control itself assigns data sources or selections. The
        /// SelectedValueChanged handlers check it so that these changes are neither written to the
        /// model nor saved.
        /// </summary>
        private bool applyValues;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label PortNameLabel;
        private System.Windows.Forms.Label PeerLabel;
        private System.Windows.Forms.ComboBox _PeerStationComboBox;
        private System.Windows.Forms.ComboBox _PortComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox CableLengthComboBox;
        private System.Windows.Forms.ComboBox MAUTypeComboBox;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Shows validation messages next to the combo boxes; ApplyValidation both sets and clears
        /// them.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;

        /// <summary>
        /// Constructor
        /// </summary>
        public PortConfigControl()
        {
            InitializeComponent();
            // Register replaces this instance; it only keeps portModel non-null until then.
            portModel = new PortViewModel();
        }


        internal PortViewModel portModel
        {
            get;
            private set;
        }

        /// <summary>
        /// enables to fire this instance when editing one port
        /// </summary>
        /// <param name="portModel"> element model which the control is managing</param>
        /// <param name="editor">dialog which owns this instance</param>
        internal void Register(PortViewModel portModel, PNIOMasterConfigConnectorEditorBase editor)
        {
            // Must be called before Reload or DisplayData, because both read portModel and the
            // combo boxes' data sources set here.
            this.editor = editor;
            this.portModel = portModel;

            // Assigning a DataSource can select its first item and raise SelectedValueChanged; the
            // flag keeps that from overwriting model values or saving.
            applyValues = true;

            // The cable and MAU lists are fixed per model; whether each box is enabled follows the
            // flags computed in PortViewModel.Init.
            CableLengthComboBox.Enabled = portModel.IsCableLengthEnabled;
            CableLengthComboBox.DataSource = portModel.Cables;
            CableLengthComboBox.DisplayMember = "DisplayText";

            MAUTypeComboBox.Enabled = portModel.IsMAUTypeEnabled;
            MAUTypeComboBox.DataSource = portModel.MauTypes;
            MAUTypeComboBox.DisplayMember = "DisplayText";

            // Keeps the stations in the order GetPeerStations builds them, with the empty no-peer
            // entry first.
            _PeerStationComboBox.Sorted = false;
            // Both peer lists are BindingLists that the model refills in place; its ResetBindings
            // calls refresh these boxes without rebinding.
            _PeerStationComboBox.DataSource = portModel.PeerStations;
            _PeerStationComboBox.DisplayMember = "VisibleStationName";

            _PortComboBox.Sorted = false;
            _PortComboBox.DataSource = portModel.PeerPorts;
            _PortComboBox.DisplayMember = "Port";

            applyValues = false;
        }

        /// <summary>
        /// Turns model events off while reloading and displaying, so the property setters raise no
        /// PropertyChanged, then turns them back on.
        /// </summary>
        internal void Reload(IConnector con)
        {
            this.portModel.EnableEvents = false;
            this.portModel.Reload(con);
            DisplayData();
            this.portModel.EnableEvents = true;
        }

        /// <summary>
        /// Load the data and update the comboboxes and checkboxes to show it.
        /// </summary>
        internal void DisplayData()
        {
            // Held for the whole method, so none of the selections below is treated as a user
            // change.
            applyValues = true;

            // PortNr 1 gives "Port-001"; with the three-digit padding, ports up to 999 give an
            // eight-character label.
            PortNameLabel.Text = String.Format("Port-{0:000}", portModel.portData.PortNr);

            TopologyConfigUtil util = new TopologyConfigUtil();
            // A station name not in the list is shown as plain text with nothing selected; a port
            // number not in the list clears the port selection.
            util.ChangeSelectedStation(_PeerStationComboBox, portModel.PeerStation);
            util.ChangeSelectedPort(_PortComboBox, portModel.PeerPort);


            // The stored delay is six units per metre, the same factor the cable handler uses when
            // it writes the delay.
            CableLengthAdapter cable = null;
            if (!String.IsNullOrEmpty(portModel.PeerStation))
            {
                // Converts the delay to metres and takes the first entry at least that long from
                // 0, 10, 25, 50, 100. For example, a delay of 300 gives 50 and the 50 entry, 150
                // gives the 25 entry, and 0 gives the empty default.
                int cableDelay = (int)(portModel.CableDelay / 6);
                foreach (CableLengthAdapter entry in portModel.Cables)
                {
                    if (entry.Length >= cableDelay)
                    {
                        cable = entry;
                        break;
                    }
                }
                // Above 100 the loop finds no match, so the last entry is used: 606 gives 101 and
                // 700 gives 116, and both select the 100 entry.
                if (cableDelay > 100)
                {
                    cable = portModel.Cables[portModel.Cables.Count - 1];
                }
            }
            // With no peer station set, or no matching entry, the empty default entry is shown.
            if (cable != null)
            {
                CableLengthComboBox.SelectedItem = cable;
            }
            else
            {
                CableLengthComboBox.SelectedItem = portModel.DefaultCable;
            }

            // The stored MAU code is shown only when a peer station is set and the code equals one
            // of the list entries; otherwise the empty default appears.
            MAUTypeAdapter mauType = null;
            if (!String.IsNullOrEmpty(portModel.PeerStation))
            {
                foreach (MAUTypeAdapter entry in portModel.MauTypes)
                {
                    if (entry.MAUType == portModel.MAUType)
                    {
                        mauType = entry;
                        break;
                    }
                }
            }
            if (mauType != null)
            {
                MAUTypeComboBox.SelectedItem = mauType;
            }
            else
            {
                MAUTypeComboBox.SelectedItem = portModel.DefaultMAUType;
            }

            applyValues = false;
        }

        private void _PeerStationComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // Only a user choice of a different station changes the model. The model's PeerStation
            // setter also refills the port list and may reset or default the port, delay and MAU
            // values before saving.
            if (_PeerStationComboBox.SelectedItem is PeerStationAdapter station && !applyValues && portModel.PeerStation != station.StationName)
            {
                portModel.PeerStation = station.StationName;
                editor.SaveData(this);
            }
        }

        private void _PortComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // Choosing the port number that is already stored saves nothing.
            if (_PortComboBox.SelectedItem is PortAdapter portAdapter && !applyValues && portModel.PeerPort != portAdapter.PortNr)
            {
                portModel.PeerPort = portAdapter.PortNr;
                editor.SaveData(this);
            }
        }

        private void CableLengthComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // Stores metres times six, so 25 writes 150 and the empty entry writes 0. Unlike the
            // peer handlers, this saves even when the value is unchanged, provided the change did
            // not come from the control itself.
            if (CableLengthComboBox.SelectedItem is CableLengthAdapter cableLength && !applyValues)
            {
                portModel.CableDelay = cableLength.Length * 6;
                editor.SaveData(this);
            }
        }

        private void MAUTypeComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if (MAUTypeComboBox.SelectedItem is MAUTypeAdapter mauType && !applyValues)
            {
                // Writes the raw MAU code; the empty entry writes 0.
                portModel.MAUType = mauType.MAUType;
                editor.SaveData(this);
            }
        }


        internal bool TrySelect(long lPosition, int nLength)
        {
            // Treats the position as a ValidationPos and focuses the matching control; false means
            // this port has no control for that position.
            ValidationPos position = (ValidationPos)lPosition;
            Control cntrl = GetControl(position);
            if (cntrl != null)
            {
                cntrl.Focus();
                return true;
            }
            return false;
        }

        internal Control GetControl(ValidationPos position)
        {
            // Bits 12 to 19 of the position hold a submodule number: 0x5123 gives 0x5000 >> 12 =
            // 5. Only positions for this port's submodule are mapped.
            int subModuleNr = ((int)(long)position & 0xFF000) >> 12;
            if (subModuleNr == portModel.portData.portSubmoduleNr)
            {
                // Clears the submodule bits so the remainder can be compared with the plain
                // ValidationPos values. Only the cable delay and peer station positions map to a
                // control; any other position yields null.
                long masked = (long)(position & (ValidationPos)0xFFFFFFFF00FFFL);
                switch (masked)
                {
                    case (long)ValidationPos.CableDelay:
                        return CableLengthComboBox;
                    case (long)ValidationPos.PeerStation:
                        return _PeerStationComboBox;
                }
            }
            return null;
        }

        internal void ApplyValidation(List<ValidationResult> results)
        {
            // Collects the controls that receive a message in this call, so the others can be
            // cleared afterwards.
            List<Control> errorControls = new List<Control>();

            foreach (ValidationResult entry in results)
            {
                Control control = GetControl(entry.position);
                if (control != null)
                {
                    errorControls.Add(control);
                    if (this.errorProvider.GetError(control) != entry.message)
                    {
                        this.errorProvider.SetError(control, entry.message);
                    }
                }
            }

            // Each of these boxes that received no message in this call has its error text
            // cleared, so a resolved problem disappears at the next validation.
            Control[] controlsWithoutError = new Control[] { _PeerStationComboBox, _PortComboBox, CableLengthComboBox };

            foreach (Control control in controlsWithoutError)
            {
                if (!errorControls.Contains(control))
                {
                    this.errorProvider.SetError(control, String.Empty);
                }
            }
        }


        /// <summary>
        /// Writes the current model values through the connector; the mode chosen in Init decides
        /// which write routine is used.
        /// </summary>
        internal void SaveData(IConnector con)
        {
            this.portModel.SaveData(con);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PortConfigControl));
            this.PortNameLabel = new System.Windows.Forms.Label();
            this.PeerLabel = new System.Windows.Forms.Label();
            this._PeerStationComboBox = new System.Windows.Forms.ComboBox();
            this._PortComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.CableLengthComboBox = new System.Windows.Forms.ComboBox();
            this.MAUTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // PortNameLabel
            // 
            resources.ApplyResources(this.PortNameLabel, "PortNameLabel");
            this.PortNameLabel.Name = "PortNameLabel";
            // 
            // PeerLabel
            // 
            resources.ApplyResources(this.PeerLabel, "PeerLabel");
            this.PeerLabel.Name = "PeerLabel";
            // 
            // _PeerStationComboBox
            // 
            this._PeerStationComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._PeerStationComboBox, "_PeerStationComboBox");
            this._PeerStationComboBox.Name = "_PeerStationComboBox";
            this._PeerStationComboBox.SelectedValueChanged += new System.EventHandler(this._PeerStationComboBox_SelectedValueChanged);
            // 
            // _PortComboBox
            // 
            this._PortComboBox.FormattingEnabled = true;
            resources.ApplyResources(this._PortComboBox, "_PortComboBox");
            this._PortComboBox.Name = "_PortComboBox";
            this._PortComboBox.SelectedValueChanged += new System.EventHandler(this._PortComboBox_SelectedValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // CableLengthComboBox
            // 
            this.CableLengthComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.CableLengthComboBox, "CableLengthComboBox");
            this.CableLengthComboBox.Name = "CableLengthComboBox";
            this.CableLengthComboBox.SelectedValueChanged += new System.EventHandler(this.CableLengthComboBox_SelectedValueChanged);
            // 
            // MAUTypeComboBox
            // 
            this.MAUTypeComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.MAUTypeComboBox, "MAUTypeComboBox");
            this.MAUTypeComboBox.Name = "MAUTypeComboBox";
            this.MAUTypeComboBox.SelectedValueChanged += new System.EventHandler(this.MAUTypeComboBox_SelectedValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // PortConfigControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.MAUTypeComboBox);
            this.Controls.Add(this.CableLengthComboBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._PortComboBox);
            this.Controls.Add(this._PeerStationComboBox);
            this.Controls.Add(this.PeerLabel);
            this.Controls.Add(this.PortNameLabel);
            this.Name = "PortConfigControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }


    /// <summary>
    /// List entry for a cable length in metres. Length 0 means no length and shows as empty text;
    /// other lengths show as, for example, "&lt; 25 m".
    /// </summary>
    internal class CableLengthAdapter
    {
        internal CableLengthAdapter(uint len)
        {
            Length = len;
        }
        internal uint Length { get; set; }

        public string DisplayText
        {
            get
            {
                if (Length == 0)
                {
                    return String.Empty;
                }
                else
                {
                    return "< " + Length.ToString() + " m";
                }
            }
        }
    }

    /// <summary>
    /// List entry for a MAU type code. Only the copper and fiber codes have a display text; every
    /// other code, including the default 0, shows as empty.
    /// </summary>
    internal class MAUTypeAdapter
    {
        internal MAUTypeAdapter(ushort mauType)
        {
            MAUType = mauType;
        }
        internal ushort MAUType { get; set; }

        public string DisplayText
        {
            get
            {
                switch (MAUType)
                {
                    case (ushort)MAUTypes.Copper100BaseTXFD:
                        return "100BaseTXFD (Copper)";
                    case (ushort)MAUTypes.Fiber100BaseFXFD:
                        return "100BaseFXFD (Fiber)";
                    default:
                        return String.Empty;
                }
            }
        }
    }


    /// <summary>
    /// Holds the edited peer settings of one port: the combo box lists, the current station, port,
    /// delay and MAU values, and the references needed to read and write them. Init must run before
    /// Reload, the PeerStation setter or SaveData, because these use the references it stores.
    /// </summary>
    internal class PortViewModel : INotifyPropertyChanged
    {
        private PNIOConfig pnConfig;
        private PNDevice slaveConfig;
        private PDevConfig pdev;

        /// <summary>
        /// Chooses between the two read routines in Reload and the two write routines in SaveData.
        /// </summary>
        private bool backup;

        // Topologie peer
        private string _PeerStation = String.Empty;
        private ushort _PeerPort;
        /// <summary>
        /// Delay in units of six per metre, matching the control's cable conversion and the steps
        /// of ConvertPeerData.
        /// </summary>
        private uint _CableDelay;
        // MAU
        private ushort _MAUType;

        internal PortViewModel()
        {
            // Property change notification is on by default; PortConfigControl.Reload switches it
            // off temporarily.
            EnableEvents = true;
            PeerStations = new BindingList<PeerStationAdapter>();
            PeerPorts = new BindingList<PortAdapter>();

            // Fixed cable choices in ascending metres. DisplayData's first-at-least search depends
            // on this order and on 100 being the last entry.
            Cables = new List<CableLengthAdapter>();
            {
                DefaultCable = new CableLengthAdapter(0);
                Cables.Add(DefaultCable);
                Cables.Add(new CableLengthAdapter(10));
                Cables.Add(new CableLengthAdapter(25));
                Cables.Add(new CableLengthAdapter(50));
                Cables.Add(new CableLengthAdapter(100));
            }

            // Fixed MAU choices; the entry with code 0 is the default shown when nothing else
            // matches.
            MauTypes = new List<MAUTypeAdapter>();
            {
                DefaultMAUType = new MAUTypeAdapter(0);
                MauTypes.Add(DefaultMAUType);
                MauTypes.Add(new MAUTypeAdapter((ushort)MAUTypes.Copper100BaseTXFD));
                MauTypes.Add(new MAUTypeAdapter((ushort)MAUTypes.Fiber100BaseFXFD));
            }
        }


        internal BindingList<PeerStationAdapter> PeerStations { get; private set; }
        internal BindingList<PortAdapter> PeerPorts { get; private set; }
        internal List<CableLengthAdapter> Cables { get; private set; }
        internal List<MAUTypeAdapter> MauTypes { get; private set; }
        internal CableLengthAdapter DefaultCable { get; private set; }
        internal MAUTypeAdapter DefaultMAUType { get; private set; }

        internal PortData portData { get; private set; }

        internal void Init(PNIOConfig pnConfig, PNDevice slaveConfig, PDevConfig pdev, PortData portData, bool backup)
        {
            this.pnConfig = pnConfig;
            this.slaveConfig = slaveConfig;
            this.pdev = pdev;
            this.portData = portData;
            this.backup = backup;

            // MAU selection needs port info that reports MAU type checking. Cable length is
            // enabled for IRT devices and, when interface info exists, also when it supports delay
            // measurement.
            IsMAUTypeEnabled = portData.portInfo != null ? portData.portInfo.CheckMAUTypeSupported : false;
            IsCableLengthEnabled = pdev.interfaceInfo != null ? pdev.interfaceInfo.DelayMeasurementSupported || slaveConfig.IsIRT : slaveConfig.IsIRT;
        }

        internal void Reload(IConnector con)
        {
            // The connector's parameter set is wrapped so the PDevConfig read routines below can
            // use it.
            IParameterSet2 parameterSet = con.HostParameterSet as IParameterSet2;
            ParameterSetAdapter adapter = new ParameterSetAdapter(parameterSet);

            TopologyConfigUtil util = new TopologyConfigUtil();

            // Reload PeerStationComboBox
            PeerStations.RaiseListChangedEvents = false;
            // The station list is rebuilt with change events off and reset once at the end, so the
            // bound box refreshes once rather than once per item.
            PeerStations.Clear();
            foreach (PeerStationAdapter entry in TopologyConfigUtil.GetPeerStations(pnConfig, slaveConfig))
            {
                PeerStations.Add(entry);
            }
            PeerStations.RaiseListChangedEvents = true;
            PeerStations.ResetBindings();

            // Topologiepartner einlesen
            
            if (!backup)
            {
                // The result is kept in portData.peerPort, where
                // TopologyConfigUtil.DeletePeerPortConfig later looks for the previous peer.
                portData.peerPort = PDevConfig.ReadPortConfig(portData.portSubmoduleNr, adapter);
                if (portData.peerPort != null)
                {
                    // PeerStation is assigned first because its setter refills the port list and
                    // resets or defaults the other three values; the assignments that follow
                    // overwrite those with the stored ones. If nothing is read, the previous
                    // values stay.
                    PeerStation = portData.peerPort.StationName;
                    this.PeerPort = portData.peerPort.portNr;
                    CableDelay = portData.peerPort.CableDelay;
                    MAUType = portData.peerPort.MAUType;
                }
            }
            else
            {
                // Same order of assignments as above, using the alternative read routine selected
                // by the backup flag.
                portData.peerPort = PDevConfig.ReadPortConfig2(portData.portSubmoduleNr, adapter);
                if (portData.peerPort != null)
                {
                    PeerStation = portData.peerPort.StationName;
                    this.PeerPort = portData.peerPort.portNr;
                    CableDelay = portData.peerPort.CableDelay;
                    MAUType = portData.peerPort.MAUType;
                }
            }
        }

        internal string PeerStation
        {
            get { return _PeerStation; }
            set
            {
                _PeerStation = value;
                // An empty station means no link, so the port list is emptied and port, delay and
                // MAU type are all set to 0.
                if (String.IsNullOrEmpty(PeerStation))
                {
                    UpdatePorts(null);
                    PeerPort = 0;
                    CableDelay = 0;
                    MAUType = 0;
                }
                else
                {
                    TopologyConfigUtil Helper = new TopologyConfigUtil();
                    // The port list for the new station comes from GetPeerPorts and is empty for
                    // an unknown name.
                    UpdatePorts(Helper.GetPeerPorts(pnConfig, this._PeerStation));
                    // For an IRT device with no delay yet, 600 is filled in, which DisplayData
                    // shows as the 100 m entry.
                    if (this.CableDelay == 0 && slaveConfig.IsIRT)
                    {
                        CableDelay = 600;
                    }
                }
                NotifyPropertyChanged("PeerStation");
            }
        }

        internal ushort PeerPort
        {
            get { return _PeerPort; }
            set
            {
                _PeerPort = value;
                NotifyPropertyChanged("PeerPort");
            }
        }

        internal uint CableDelay
        {
            get { return _CableDelay; }
            set
            {
                _CableDelay = value;
                NotifyPropertyChanged("CableDelay");
            }
        }

        internal ushort MAUType
        {
            get { return _MAUType; }
            set
            {
                _MAUType = value;
                NotifyPropertyChanged("MauType");
            }
        }


        /// <summary>
        /// Refills PeerPorts in place; null leaves the list empty. Events are suspended during the
        /// refill and a single reset notifies the bound box.
        /// </summary>
        private void UpdatePorts(List<PortAdapter> list)
        {
            PeerPorts.RaiseListChangedEvents = false;
            PeerPorts.Clear();
            if (list != null)
            {
                foreach (PortAdapter entry in list)
                {
                    PeerPorts.Add(entry);
                }
            }
            PeerPorts.RaiseListChangedEvents = true;
            PeerPorts.ResetBindings();
        }

        // Properties

        internal bool IsCableLengthEnabled { get; private set; }
        internal bool IsMAUTypeEnabled { get; private set; }


        // INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String info)
        {
            // Nothing is raised while EnableEvents is false or while no handler is attached.
            if (PropertyChanged != null && EnableEvents)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public bool EnableEvents { get; set; }

        internal void SaveData(IConnector con)
        {
            // Non-backup mode writes through UpdatePortConfig; backup mode writes through
            // UpdatePortConfigIntern with an extra true argument. All four peer values are written
            // on every call.
            if (!backup)
            {
                SubModuleData2.UpdatePortConfig(con, portData.portSubmoduleNr,
                    PeerStation, PeerPort, CableDelay, MAUType);
            }
            else
            {
                SubModuleData2.UpdatePortConfigIntern(con, portData.portSubmoduleNr,
                    PeerStation, PeerPort, CableDelay, MAUType, true);
            }
        }

    }

    /// <summary>
    /// Topology helpers: keeping peer links consistent in the configuration manager, station and
    /// port lists for combo boxes, and decoding received peer data.
    /// </summary>
    internal class TopologyConfigUtil
    {
        internal int PrimaryProjectHandle
        {
            // Most ConfigManager updates below use this primary project handle.
            get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }

        ///UpdatePeerPortConfig for upper port
        internal void UpdatePeerPortConfig(PNIOConfig pnConfig, PNDevice pnDevice, PortData portData,
                                            string peerStationName, ushort peerPortNr, uint? lineDelay)
        {
            // Makes a link consistent on both ends. For example, linking dev-a port 1 to dev-b
            // port 2 runs in this order. First the local port is written, and nothing more happens
            // if that write fails. Then every other device's port that named dev-a:1 as its peer
            // is cleared, followed by every other port that named dev-b:2. Finally dev-b's port 2
            // is pointed back at dev-a:1 with the same line delay.
            ConfigManager CM = APEnvironment.ConfigController.ConfigManager;
            int projectHandle = PrimaryProjectHandle;
            ushort localPortNr = portData.PortNr;
            string localStationName = pnDevice.StationName;

            //Update port configuration of the local port
            bool updated = CM.UpdatePortConfig(projectHandle, pnDevice.guid, portData, peerStationName, peerPortNr, lineDelay);

            if (!updated)
            {
                return;
            }

            List<PNDevice> deviceNeighbours = new List<PNDevice>();
            // The candidate devices are the controller, its redundant counterpart when redundancy
            // is active, and all slaves.
            deviceNeighbours.Add(pnConfig);

            if (pnConfig.IsPlcRedundancyActive)
            {
                PNControllerR controllerR = new PNControllerR(pnConfig);
                deviceNeighbours.Add(controllerR);
            }
            deviceNeighbours.AddRange(pnConfig.slaveDevices);

            //Delete all ports of other devices with peeraddress of local port
            foreach (PNDevice device in deviceNeighbours)
            {
                // Both clearing passes skip the local device so that its newly written entry
                // stays.
                if (device.guid == pnDevice.guid)
                    continue;
                foreach (PDevConfig pdev in device.pdevs)
                {
                    foreach (PortData deviceNeighbour in pdev.ports)
                    {
                        // Station names are compared case-insensitively here and throughout the
                        // class.
                        if (deviceNeighbour.PeerPortNr != localPortNr || !string.Equals(deviceNeighbour.PeerStationName, localStationName, StringComparison.InvariantCultureIgnoreCase))
                            continue;
                        //Update port configuration of the peer port...
                        CM.UpdatePortConfig(pnConfig.projectHandle, device.guid, deviceNeighbour, string.Empty, 0, null);
                    }
                }
            }

            //Delete all ports of other devices with peeraddresses of new uper port
            foreach (PNDevice device in deviceNeighbours)
            {
                if (device.guid == pnDevice.guid)
                    continue;
                foreach (PDevConfig pdev in device.pdevs)
                {
                    foreach (PortData deviceNeighbour in pdev.ports)
                    {
                        if (deviceNeighbour.PeerPortNr != peerPortNr || !string.Equals(deviceNeighbour.PeerStationName, peerStationName, StringComparison.InvariantCultureIgnoreCase))
                            continue;
                        //Update port configuration of the peer port...
                        CM.UpdatePortConfig(pnConfig.projectHandle, device.guid, deviceNeighbour, string.Empty, 0, null);
                    }
                }
            }

            //Update the peer port
            PNDevice deviceOfPeerPort = deviceNeighbours.Find(x => (string.Equals(x.StationName, peerStationName, StringComparison.InvariantCultureIgnoreCase)));
            // When no candidate carries the peer name, only the two clearing passes take effect.
            if (deviceOfPeerPort != null)
            {
                foreach (PDevConfig pdev in deviceOfPeerPort.pdevs)
                {
                    foreach (PortData deviceNeighbour in pdev.ports)
                    {
                        if (deviceNeighbour.PortNr != peerPortNr)
                            continue;
                        //Update port configuration of the new peer port...
                        CM.UpdatePortConfig(projectHandle, deviceOfPeerPort.guid, deviceNeighbour, localStationName, localPortNr, lineDelay);
                    }
                }
            }
        }

        ///DeletePeerPortConfig for upper port
        internal void DeletePeerPortConfig(PNIOConfig pnConfig, PNDevice pnDevice, PortData portData)
        {
            // Removes a link from both ends. The local port is cleared first; then the old peer's
            // port is cleared only if it still points back at this station and port.
            ConfigManager CM = APEnvironment.ConfigController.ConfigManager;
            int projectHandle = PrimaryProjectHandle;

            // Without a previously read peer there is nothing to remove; PortViewModel.Reload
            // fills peerPort.
            if (portData.peerPort == null)
            {
                return;
            }

            ushort localPortNr = portData.PortNr;
            string localStationName = pnDevice.StationName;

            //Delete port configuration data of the local port
            bool updated = CM.UpdatePortConfig(projectHandle, pnDevice.guid, portData, string.Empty, 0, null);

            if (!updated)
            {
                return;
            }

            // A peer without a station name has no far end to clear.
            if (portData.peerPort == null || string.IsNullOrEmpty(portData.peerPort.StationName))
            {
                return;
            }

            //Delete port configuration data of the peer port
            List<PNDevice> deviceNeighbours = new List<PNDevice>();

            // Collects every device that carries the old peer's name: matching slaves, the
            // controller, and the redundant controller.
            List<SlaveConfig> slaveNeighbours = pnConfig.slaveDevices.FindAll(x => (string.Equals(x.slaveCom.StationName, portData.peerPort.StationName, StringComparison.InvariantCultureIgnoreCase)));
            deviceNeighbours.AddRange(slaveNeighbours);
            if (string.Equals(pnConfig.StationName, portData.peerPort.StationName, StringComparison.InvariantCultureIgnoreCase))
            {
                deviceNeighbours.Add(pnConfig);
            }
            if (pnConfig.IsPlcRedundancyActive)
            {
                PNControllerR controllerR = new PNControllerR(pnConfig);
                if (string.Equals(controllerR.StationName, portData.peerPort.StationName, StringComparison.InvariantCultureIgnoreCase))
                {
                    deviceNeighbours.Add(controllerR);
                }
            }

            foreach (PNDevice device in deviceNeighbours)
            {
                foreach (PDevConfig pdev in device.pdevs)
                {
                    foreach (PortData deviceNeighbour in pdev.ports)
                    {
                        // Only the entry that points back is cleared; a port on the peer that
                        // already points elsewhere is left as it is.
                        if (deviceNeighbour.PortNr != portData.peerPort.portNr ||
                            !(string.Equals(deviceNeighbour.PeerStationName, localStationName, StringComparison.InvariantCultureIgnoreCase)) ||
                            deviceNeighbour.PeerPortNr != localPortNr)
                            continue;
                        //Update port configuration of the peer port...
                        CM.UpdatePortConfig(projectHandle, device.guid, deviceNeighbour, string.Empty, 0, null);
                    }
                }
            }
        }

        #region Peer Station Combobox methods
        // Topologie wird bearbeitet
        internal void InitPeerStationComboBox(PNIOConfig pnConfig, PNDevice slaveConfig, ComboBox stationComboBox)
        {
            // DropDownList allows only list entries. The separate BindingContext gives this box
            // its own selection position, not shared with other controls bound to the same list.
            stationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            stationComboBox.Sorted = false;

            List<PeerStationAdapter> peerStations = GetPeerStations(pnConfig, slaveConfig);
            stationComboBox.DataSource = peerStations;
            stationComboBox.DisplayMember = "StationName";
            stationComboBox.BindingContext = new System.Windows.Forms.BindingContext();
        }


        /// <summary>
        /// Builds the station choices in this order. An empty entry for no peer comes first. Next
        /// come the controller's name and, with redundancy, its second name, both left out when the
        /// edited device is the controller itself. Last come all slaves except the edited one.
        /// </summary>
        internal static List<PeerStationAdapter> GetPeerStations(PNIOConfig pnConfig, PNDevice slaveConfig)
        {
            List<PeerStationAdapter> slaves = new List<PeerStationAdapter>();
            slaves.Add(new PeerStationAdapter(String.Empty));

            if (slaveConfig.guid != pnConfig.guid)
            {
                slaves.Add(new PeerStationAdapter(pnConfig.masterConfig.StationName));
                if (pnConfig.IsPlcRedundancyActive)
                    slaves.Add(new PeerStationAdapter(pnConfig.masterConfig.StationNameR));
            }
            foreach (SlaveConfig peerSlave in pnConfig.slaveDevices)
            {
                if (peerSlave.guid != slaveConfig.guid)
                {
                    slaves.Add(new PeerStationAdapter(peerSlave.slaveCom.StationName));
                }
            }
            return slaves;
        }

        internal void ChangeSelectedStation(ComboBox stationComboBox, String stationName)
        {
            // Acts only when the data source implements IList<PeerStationAdapter>, as both the
            // List and BindingList sources do; otherwise nothing changes.
            IList<PeerStationAdapter> slaves = stationComboBox.DataSource as IList<PeerStationAdapter>;
            if (slaves != null)
            {
                PeerStationAdapter station = FindStation(slaves, stationName);
                if (station != null)
                {
                    stationComboBox.SelectedItem = station;
                }
                else
                {
                    // An unknown name stays visible as text, with no list item selected.
                    stationComboBox.SelectedIndex = -1;
                    stationComboBox.Text = stationName;
                }
            }
        }

        private PeerStationAdapter FindStation(IList<PeerStationAdapter> slaves, String stationName)
        {
            foreach (PeerStationAdapter station in slaves)
            {
                // A null name matches no entry.
                if (stationName != null && String.Equals(station.StationName, stationName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return station;
                }
            }
            return null;
        }
        #endregion

        #region Peer Port Combobox methods
        /// <summary>
        /// Same setup as InitPeerStationComboBox, here for the port list of one station.
        /// </summary>
        internal void InitPeerPortComboBox(PNIOConfig pnConfig, String peerStationName, ComboBox portComboBox)
        {
            portComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            portComboBox.Sorted = false;

            List<PortAdapter> ports = GetPeerPorts(pnConfig, peerStationName);
            portComboBox.DataSource = ports;
            portComboBox.DisplayMember = "Port";
            portComboBox.BindingContext = new System.Windows.Forms.BindingContext();
        }

        /// <summary>
        /// A slave with a matching name gives all ports across its pdevs. Otherwise a name equal to
        /// either controller name gives the controller's ports. Slaves are checked first, and an
        /// empty or unknown name gives an empty list.
        /// </summary>
        internal List<PortAdapter> GetPeerPorts(PNIOConfig pnConfig, String peerStationName)
        {
            List<PortAdapter> ports = new List<PortAdapter>();

            if (!string.IsNullOrEmpty(peerStationName))
            {
                SlaveConfig slaveConfig = pnConfig.slaveDevices.Find(x => (String.Equals(x.slaveCom.StationName, peerStationName, StringComparison.InvariantCultureIgnoreCase)));
                if (slaveConfig != null)
                {
                    foreach (PDevConfig pdev in slaveConfig.pdevs)
                    {
                        foreach (PortData portData in pdev.ports)
                        {
                            ports.Add(new PortAdapter(portData.PortNr));
                        }
                    }
                }
                else if (String.Equals(peerStationName, pnConfig.masterConfig.StationName, StringComparison.InvariantCultureIgnoreCase) || String.Equals(peerStationName, pnConfig.masterConfig.StationNameR, StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach (PDevConfig pdev in pnConfig.pdevs)
                    {
                        foreach (PortData portData in pdev.ports)
                        {
                            ports.Add(new PortAdapter(portData.PortNr));
                        }
                    }
                }
            }
            return ports;
        }

        internal void ChangeSelectedPort(ComboBox portComboBox, ushort peerPortNr)
        {
            IList<PortAdapter> ports = portComboBox.DataSource as IList<PortAdapter>;
            if (ports != null)
            {
                // An unknown port number yields null, which clears the selection.
                portComboBox.SelectedItem = FindPort(ports, peerPortNr);
            }
        }

        private PortAdapter FindPort(IList<PortAdapter> ports, ushort portNr)
        {
            foreach (PortAdapter port in ports)
            {
                if (port.PortNr == portNr)
                {
                    return port;
                }
            }
            return null;
        }
        #endregion


        /// <summary>
        /// converts the data received from the peer port to a port configuration entry
        /// </summary>
        internal PeerPortConfig ConvertPeerData(Peer peer)
        {
            // The PeerStationName always exists
            string peerStationName = peer.PeerStationName;

            // Bit 31 of LineDelay marks a valid value held in the lower 31 bits; without that bit
            // the delay stays 0.
            uint lineDelay = 0;
            const uint LINERDELAY_VALID_MASK = 0x80000000;
            bool validLineDelay = (peer.LineDelay & LINERDELAY_VALID_MASK) > 0;
            if (validLineDelay)
            {
                lineDelay = peer.LineDelay & ~LINERDELAY_VALID_MASK;
            }


            ushort portNr = 0;
            ushort portNrSub = 0;
            bool validPortNr = false;

            // An eight-character name such as "Port-001", the format of the control's label, must
            // split at '-' into two parts. The second part parses to 1 and must lie within 1..255.
            if (peer.LengthPeerPortName == 8)
            {
                string[] serialNo = peer.PeerPortName.Split(new Char[] { '-' });
                if (serialNo.Length == 2)
                {
                    validPortNr = UInt16.TryParse(serialNo[1], out portNr); // is the port number part valid
                    validPortNr = validPortNr && portNr >= 1 && portNr <= 255;   // is the port number in the correct range
                }
            }
            else if (peer.LengthPeerPortName == 14)
            {
                // A fourteen-character name must split into three parts. The second part is the
                // port number within 1..255, and the third must also parse as an unsigned 16-bit
                // number.
                string[] serialNo = peer.PeerPortName.Split(new Char[] { '-' });
                if (serialNo.Length == 3)
                {
                    validPortNr = UInt16.TryParse(serialNo[1], out portNr); // is the port number part valid
                    validPortNr = validPortNr && portNr >= 1 && portNr <= 255;   // is the port number in the correct range
                    if (validPortNr)
                    {
                        validPortNr = UInt16.TryParse(serialNo[2], out portNrSub); // is the port number part valid
                    }
                }
            }
            // Any other length, part count or failed parse returns null, even when the line delay
            // is valid.
            if (validPortNr)
            {
                ushort cableDelay = 0;
                if (validLineDelay)
                {
                    // Rounds the delay to a cable step through (delay + 6) / 6 + 10. For example,
                    // 0 gives 11 and thus 150, and 150 gives 36 and thus 300. Further on, 300
                    // gives 61 and thus 600, 528 gives 99 and thus 600, and 534 gives 100, which
                    // keeps the measured value.
                    uint line = (lineDelay + 6) / 6;
                    line = line + 10;
                    if (line < 10)
                    {
                        cableDelay = 60;
                    }
                    else if (line < 25)
                    {
                        cableDelay = 150;
                    }
                    else if (line < 50)
                    {
                        cableDelay = 300;
                    }
                    else if (line < 100)
                    {
                        cableDelay = 600;
                    }
                    else
                    {
                        // From 534 upward the measured delay itself is stored, cast to ushort.
                        cableDelay = (ushort)lineDelay;
                    }
                }

                // Only station name, port number and cable delay are set here; the MAU type is not
                // assigned.
                PeerPortConfig portconfig = new PeerPortConfig();
                portconfig.StationName = peerStationName;
                portconfig.portNr = portNr;
                portconfig.CableDelay = cableDelay;

                return portconfig;
            }
            return null;
        }
    }
}
