/*
 * Edits one slave connector's host parameters in a Windows Forms page: station and auto-increment
 * addresses, distributed-clock sync settings, identification and station alias, expert timeouts,
 * watchdog registers, revision check, and latch and cyclic unit control. ShowPage copies the
 * parameter set into the controls while _bReloadActive is raised, so change handlers stay quiet
 * during loading. Afterwards each handler either writes its parameter at once or marks the page
 * dirty through SetProjectChange, and Save(true) writes the buffered sync, watchdog, revision and
 * latch values. Reloads are deferred through _bReload and run from Paint or when the page becomes
 * visible. While online, watches on function block variables fill the state and actual address
 * boxes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat.Controls;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// These attributes link the page to four help topics. The class keeps its state in its
	/// controls and in the buffered sync fields below, and the connector editor frame reaches it
	/// through the editor page, appearance and visibility interfaces.
	/// </summary>
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_slave.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/Slave.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("ELREVIA.chm::/Slave.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core.DeviceEditorEtherCat.Editor.chm::/Slave.htm")]
	public class EthercatSlaveEditorPage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
	{
		/// <summary>
		/// This is the frame that owns the connector. Every parameter read or write goes through
		/// its GetConnector with ConnectorId, where the boolean asks for a modifiable connector. It
		/// is set through ConnectorEditorFrame, which also subscribes to ParameterChanged.
		/// </summary>
		private IConnectorEditorFrame _ParentFrame;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// ShowPage limits this box to -65535..0. The parameter stores the unsigned
		/// reinterpretation of its int value, so -3 is written as 4294967293.
		/// </summary>
		private NumericUpDownWarning _numAutoIncAdr;
		/// <summary>
		/// ShowPage limits this box to 1..65535. Outside reloads, each text change copies the text
		/// as typed into the physical address parameter.
		/// </summary>
		private NumericUpDownWarning _numETCAdr;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox1;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpDistributedClock;
		private System.Windows.Forms.TextBox _tbSlaveState;
		private System.Windows.Forms.Label label5;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox3;
		private System.Windows.Forms.CheckBox _ckbDCEnable;
		private System.Windows.Forms.TextBox _tbCycleTime;
		private System.Windows.Forms.Label label6;
		private NumericUpDownWarning _numCycleTimeSync0;
		private System.Windows.Forms.ComboBox _cbSync0UnitCycle;
		private System.Windows.Forms.RadioButton _rbSync0UserDefined;
		private System.Windows.Forms.CheckBox _ckBSync0;
		private System.Windows.Forms.RadioButton _rbSync0UnitCycle;
		private System.Windows.Forms.Label label4;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpSync0;
		private System.ComponentModel.IContainer components;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox groupBox5;
		private System.Windows.Forms.CheckBox _ckbExpert;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _gBTimeouts;
		private System.Windows.Forms.Label _lblms3;
		private System.Windows.Forms.Label _lblPreop;
		private NumericUpDownWarning _numPreopSafe;
		private System.Windows.Forms.Label _lblms2;
		private System.Windows.Forms.Label _lblInit;
		private NumericUpDownWarning _numInitPreop;
		private System.Windows.Forms.Label _lblms1;
		private System.Windows.Forms.Label _lblSDO;
		private NumericUpDownWarning _numSDOAccess;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _gbStartCheck;
		private System.Windows.Forms.CheckBox _ckbProductID;
		private System.Windows.Forms.CheckBox _ckbVendorID;
		private System.Windows.Forms.PictureBox pictureBox1;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpSync1;
		private NumericUpDownWarning _numCycleTimeSync1;
		private System.Windows.Forms.ComboBox _cbSync1UnitCycle;
		private System.Windows.Forms.RadioButton _rbSync1UserDefined;
		private System.Windows.Forms.RadioButton _rbSync1UnitCycle;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox _ckbSync1;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox _cbSelectDC;
		private NumericUpDownWarning _numShiftTime1;
		private System.Windows.Forms.Label label9;
		private NumericUpDownWarning _numShiftTime0;
		private System.Windows.Forms.Label label8;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _gbCyclicUnitControl;
		private System.Windows.Forms.CheckBox _ckbLatchUnit1;
		private System.Windows.Forms.CheckBox _ckbLatchUnit0;
		private System.Windows.Forms.CheckBox _ckbCyclicUnit;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel _panelExpert;
		private System.Windows.Forms.Panel _panelDiagnosis;
		private System.Windows.Forms.Panel _panelSettings;
		private System.Windows.Forms.Panel _panelStationAlias;
		private System.Windows.Forms.CheckBox _ckbOptional;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpStationAlias;
		private System.Windows.Forms.Button _btWriteEEprom;
		private NumericUpDownWarning _numStationAlias;
		private System.Windows.Forms.Label _lblActualAddress;
		private System.Windows.Forms.TextBox _tbActualAddress;
		private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpWatchdog;
		private System.Windows.Forms.TextBox _tbReg420;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox _tbReg410;
		private System.Windows.Forms.Label label10;
		private NumericUpDownWarning _numReg420;
		private System.Windows.Forms.CheckBox _ckbRegister420;
		private NumericUpDownWarning _numReg410;
		private System.Windows.Forms.CheckBox _ckbRegister410;
		private NumericUpDownWarning _numReg400;
		private System.Windows.Forms.CheckBox _ckbRegister400;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.ComboBox _cbRevisionNbr;
		private System.Windows.Forms.CheckBox _ckbRevisionNbr;
		private System.Windows.Forms.CheckBox _ckbSlotConfiguration;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.RadioButton _rbDataWord;
		private System.Windows.Forms.RadioButton _rbExplicitDevice;
		private System.Windows.Forms.RadioButton _rbStationAlias;
		private System.Windows.Forms.RadioButton _rbIdentDisabled;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label14;
		/// <summary>
		/// This hexadecimal box is capped at 65535 and starts read-only. Only ShowIdentMode's
		/// data-word case makes it editable.
		/// </summary>
		private NumericalHexControl _numAdo;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.RadioButton _rbLatch0NegativeSingle;
		private System.Windows.Forms.RadioButton _rbLatch0NegativeContinous;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.RadioButton _rbLatch0PositiveSingle;
		private System.Windows.Forms.RadioButton _rbLatch0PositiveContinous;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.RadioButton _rbLatch1NegativeSingle;
		private System.Windows.Forms.RadioButton _rbLatch1NegativeContinous;
		private System.Windows.Forms.GroupBox groupBox9;
		private System.Windows.Forms.RadioButton _rbLatch1PositiveSingle;
		private System.Windows.Forms.RadioButton _rbLatch1PositiveContinous;
		private System.Windows.Forms.GroupBox groupBox10;
		private System.Windows.Forms.CheckBox _ckbInputBased;
		/// <summary>
		/// It marks the Sync1 cycle time box when _tbCycleTimeSync1_TextChanged rejects a value,
		/// and it is cleared again when a value is accepted.
		/// </summary>
		private System.Windows.Forms.ErrorProvider errorProvider;

		#region WatchParameter
		/// <summary>
		/// It holds one watch slot per entry of _varname. PrepareWatchParameter fills the slots and
		/// OnHandleDestroyed releases them. Slot 0 is never filled because creation starts at index
		/// 1.
		/// </summary>
		private IOnlineVarRef[] _ovr;
		/// <summary>
		/// These names are appended to the function block prefix. OnOvrChanged uses the array
		/// position to pick the target box: 1 is the slave state, 2 is the actual alias address.
		/// </summary>
		private readonly string[] _varname = new string[]
		{
			"",
			"m_wSlaveStateAct",
			"m_uiActualAliasSlaveAddr",
		};

		/// <summary>
		/// This offset comes from ETCHelper.CalculateAutoAddress. With auto-configuration on,
		/// ShowPage sets the station address to offset + 1001 and the auto-increment address to
		/// -offset.
		/// </summary>
		private int _iSlaveOffset;
		/// <summary>
		/// It holds bit 0 of the master's auto-config parameter as ShowPage last read it. Paint
		/// compares the live bit with it to decide whether a reload is due.
		/// </summary>
		private bool _bAutoConfig;
		/// <summary>
		/// SetProjectChange sets this dirty flag. Save writes its buffered values only while the
		/// flag is set, and clears it first.
		/// </summary>
		private bool _bChange;
		/// <summary>
		/// Reload, outside parameter changes and Paint's master checks set this request. Paint, or
		/// IsHidden turning false, consumes it.
		/// </summary>
		private bool _bReload;
		/// <summary>
		/// It is true while controls are filled by code. Almost every change handler returns early
		/// on it, so loading neither writes parameters nor marks the page dirty. Methods that raise
		/// it temporarily restore the previous value in a finally block.
		/// </summary>
		private bool _bReloadActive;

		/// <summary>
		/// This buffers the Sync0 cycle time between loading and Save, in the unit of the plain
		/// cycle-time parameter. It can hold fractions; Save splits those into an integer value and
		/// a nanosecond parameter.
		/// </summary>
		private decimal decSync0CylceTime = 0;
		private decimal decSync1CycleTime = 0;

		/// <summary>
		/// This guard covers both UpdateControlsSync0 and UpdateControlsSync1. Setting radio
		/// buttons or values inside them raises handlers that call them again, and the nested calls
		/// return at once. Because the flag is shared, one method also blocks the other while it
		/// runs.
		/// </summary>
		private bool _bUpdateRecursive = false;

		/// <summary>
		/// Factors are kept as text: 'x N' multiplies, '/ N' divides. ShowPage strips their quotes
		/// and Save adds them back. An empty cycle factor means user-defined mode; an empty shift
		/// factor means the shift time is typed directly.
		/// </summary>
		private string sSync0CycleFactor = "";
		private string sSync1CycleFactor = "";
		private string sSync0ShiftFactor = "";
		private string sSync1ShiftFactor = "";

		/// <summary>
		/// These distributed-clock presets come from the device description in ShowPage. Their
		/// order defines the indices stored in _iSelectedDCSetting.
		/// </summary>
		private List<DistributedClockItem> _dcsettings = new List<DistributedClockItem>();
		/// <summary>
		/// This is the index into _dcsettings of the preset last applied, or -1 for none. Save
		/// stores it in the DC setting parameter.
		/// </summary>
		private int _iSelectedDCSetting = -1;

		/// <summary>
		/// This progress callback is held only while _btWriteEEprom_Click runs.
		/// </summary>
		private IProgressCallback _cb;

		public bool bExpertstate { get; set; }
		#endregion

		#region constructor

		/// <summary>
		/// The constructor only builds the controls. ShowPage loads data later, after Editor,
		/// ConnectorEditorFrame and ConnectorId have been set.
		/// </summary>
		public EthercatSlaveEditorPage()
		{
			InitializeComponent();
		}
		#endregion constructor

		#region IEditorPage Member

		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// The IsOnline setter pushes this flag in. Nearly every editing control is disabled while
		/// it is true.
		/// </summary>
		private bool _bIsOnline;
		private bool _isHidden;

		/// <summary>
		/// This method builds the control tree and wires the events. Several controls share
		/// handlers: the four identification radio buttons, the alias box and the ADO box use
		/// Ident_Changed. The watchdog checkboxes and values use watchdog_Changed, and the three
		/// unit checkboxes use _ckbCyclicUnit_CheckedChanged. The revision checkbox and combo share
		/// RevisionNbr_CheckedChanged, and both shift boxes use _tbShiftTime_TextChanged. The
		/// address, cycle and shift boxes react to TextChanged, the timeouts to ValueChanged.
		/// ShowPage replaces the resource items of the sync combos.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatSlaveEditorPage));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.groupBox1 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this._grpDistributedClock = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this._ckbInputBased = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this._cbSelectDC = new System.Windows.Forms.ComboBox();
			this._grpSync1 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this.label9 = new System.Windows.Forms.Label();
			this._cbSync1UnitCycle = new System.Windows.Forms.ComboBox();
			this._rbSync1UserDefined = new System.Windows.Forms.RadioButton();
			this._rbSync1UnitCycle = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this._ckbSync1 = new System.Windows.Forms.CheckBox();
			this.label6 = new System.Windows.Forms.Label();
			this._tbCycleTime = new System.Windows.Forms.TextBox();
			this._ckbDCEnable = new System.Windows.Forms.CheckBox();
			this._grpSync0 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this.label8 = new System.Windows.Forms.Label();
			this._cbSync0UnitCycle = new System.Windows.Forms.ComboBox();
			this._rbSync0UserDefined = new System.Windows.Forms.RadioButton();
			this._rbSync0UnitCycle = new System.Windows.Forms.RadioButton();
			this.label4 = new System.Windows.Forms.Label();
			this._ckBSync0 = new System.Windows.Forms.CheckBox();
			this._tbSlaveState = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox3 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this._ckbExpert = new System.Windows.Forms.CheckBox();
			this.groupBox5 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this._ckbOptional = new System.Windows.Forms.CheckBox();
			this._ckbProductID = new System.Windows.Forms.CheckBox();
			this._ckbVendorID = new System.Windows.Forms.CheckBox();
			this._gbStartCheck = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this._ckbSlotConfiguration = new System.Windows.Forms.CheckBox();
			this._cbRevisionNbr = new System.Windows.Forms.ComboBox();
			this._ckbRevisionNbr = new System.Windows.Forms.CheckBox();
			this._gBTimeouts = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this._lblms3 = new System.Windows.Forms.Label();
			this._lblPreop = new System.Windows.Forms.Label();
			this._lblms2 = new System.Windows.Forms.Label();
			this._lblInit = new System.Windows.Forms.Label();
			this._lblms1 = new System.Windows.Forms.Label();
			this._lblSDO = new System.Windows.Forms.Label();
			this._gbCyclicUnitControl = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this.groupBox10 = new System.Windows.Forms.GroupBox();
			this._ckbLatchUnit0 = new System.Windows.Forms.CheckBox();
			this._ckbCyclicUnit = new System.Windows.Forms.CheckBox();
			this._ckbLatchUnit1 = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this._rbLatch0NegativeSingle = new System.Windows.Forms.RadioButton();
			this._rbLatch0NegativeContinous = new System.Windows.Forms.RadioButton();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this._rbLatch0PositiveSingle = new System.Windows.Forms.RadioButton();
			this._rbLatch0PositiveContinous = new System.Windows.Forms.RadioButton();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this._rbLatch1NegativeSingle = new System.Windows.Forms.RadioButton();
			this._rbLatch1NegativeContinous = new System.Windows.Forms.RadioButton();
			this.groupBox9 = new System.Windows.Forms.GroupBox();
			this._rbLatch1PositiveSingle = new System.Windows.Forms.RadioButton();
			this._rbLatch1PositiveContinous = new System.Windows.Forms.RadioButton();
			this.panel3 = new System.Windows.Forms.Panel();
			this._panelStationAlias = new System.Windows.Forms.Panel();
			this._grpStationAlias = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this._rbDataWord = new System.Windows.Forms.RadioButton();
			this.label15 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this._rbExplicitDevice = new System.Windows.Forms.RadioButton();
			this._lblActualAddress = new System.Windows.Forms.Label();
			this._rbStationAlias = new System.Windows.Forms.RadioButton();
			this._rbIdentDisabled = new System.Windows.Forms.RadioButton();
			this._tbActualAddress = new System.Windows.Forms.TextBox();
			this._btWriteEEprom = new System.Windows.Forms.Button();
			this._panelExpert = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this._grpWatchdog = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
			this.label13 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this._tbReg420 = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this._tbReg410 = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this._ckbRegister420 = new System.Windows.Forms.CheckBox();
			this._ckbRegister410 = new System.Windows.Forms.CheckBox();
			this._ckbRegister400 = new System.Windows.Forms.CheckBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this._panelDiagnosis = new System.Windows.Forms.Panel();
			this._panelSettings = new System.Windows.Forms.Panel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this._numAdo = new NumericalHexControl();
			this._numStationAlias = new NumericUpDownWarning();
			this._numReg420 = new NumericUpDownWarning();
			this._numReg410 = new NumericUpDownWarning();
			this._numReg400 = new NumericUpDownWarning();
			this._numAutoIncAdr = new NumericUpDownWarning();
			this._numETCAdr = new NumericUpDownWarning();
			this._numShiftTime1 = new NumericUpDownWarning();
			this._numCycleTimeSync1 = new NumericUpDownWarning();
			this._numShiftTime0 = new NumericUpDownWarning();
			this._numCycleTimeSync0 = new NumericUpDownWarning();
			this._numPreopSafe = new NumericUpDownWarning();
			this._numInitPreop = new NumericUpDownWarning();
			this._numSDOAccess = new NumericUpDownWarning();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.groupBox1.SuspendLayout();
			this._grpDistributedClock.SuspendLayout();
			this._grpSync1.SuspendLayout();
			this._grpSync0.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.groupBox5.SuspendLayout();
			this._gbStartCheck.SuspendLayout();
			this._gBTimeouts.SuspendLayout();
			this._gbCyclicUnitControl.SuspendLayout();
			this.groupBox10.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.groupBox8.SuspendLayout();
			this.groupBox9.SuspendLayout();
			this.panel3.SuspendLayout();
			this._panelStationAlias.SuspendLayout();
			this._grpStationAlias.SuspendLayout();
			this._panelExpert.SuspendLayout();
			this.panel4.SuspendLayout();
			this._grpWatchdog.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this._panelDiagnosis.SuspendLayout();
			this._panelSettings.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numAdo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numStationAlias)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numReg420)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numReg410)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numReg400)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numAutoIncAdr)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numETCAdr)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numShiftTime1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numCycleTimeSync1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numShiftTime0)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numCycleTimeSync0)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numPreopSafe)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numInitPreop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numSDOAccess)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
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
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.Add(this._numAutoIncAdr);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this._numETCAdr);
			this.groupBox1.ExpandedHeight = 76;
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.HeaderTooltip = null;
			this.groupBox1.Name = "groupBox1";
			// 
			// _grpDistributedClock
			// 
			this._grpDistributedClock.BackColor = System.Drawing.Color.Transparent;
			this._grpDistributedClock.Collapsible = true;
			this._grpDistributedClock.Controls.Add(this._ckbInputBased);
			this._grpDistributedClock.Controls.Add(this.label7);
			this._grpDistributedClock.Controls.Add(this._cbSelectDC);
			this._grpDistributedClock.Controls.Add(this._grpSync1);
			this._grpDistributedClock.Controls.Add(this.label6);
			this._grpDistributedClock.Controls.Add(this._tbCycleTime);
			this._grpDistributedClock.Controls.Add(this._ckbDCEnable);
			this._grpDistributedClock.Controls.Add(this._grpSync0);
			this._grpDistributedClock.ExpandedHeight = 320;
			resources.ApplyResources(this._grpDistributedClock, "_grpDistributedClock");
			this._grpDistributedClock.HeaderTooltip = null;
			this._grpDistributedClock.Name = "_grpDistributedClock";
			// 
			// _ckbInputBased
			// 
			resources.ApplyResources(this._ckbInputBased, "_ckbInputBased");
			this._ckbInputBased.Name = "_ckbInputBased";
			this._ckbInputBased.UseVisualStyleBackColor = true;
			this._ckbInputBased.CheckedChanged += new System.EventHandler(this._ckbInputBased_CheckedChanged);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// _cbSelectDC
			// 
			this._cbSelectDC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbSelectDC.FormattingEnabled = true;
			resources.ApplyResources(this._cbSelectDC, "_cbSelectDC");
			this._cbSelectDC.Name = "_cbSelectDC";
			this._cbSelectDC.SelectedIndexChanged += new System.EventHandler(this._cbSelectDC_SelectedIndexChanged);
			// 
			// _grpSync1
			// 
			this._grpSync1.BackColor = System.Drawing.Color.Transparent;
			this._grpSync1.Controls.Add(this._numShiftTime1);
			this._grpSync1.Controls.Add(this.label9);
			this._grpSync1.Controls.Add(this._numCycleTimeSync1);
			this._grpSync1.Controls.Add(this._cbSync1UnitCycle);
			this._grpSync1.Controls.Add(this._rbSync1UserDefined);
			this._grpSync1.Controls.Add(this._rbSync1UnitCycle);
			this._grpSync1.Controls.Add(this.label3);
			this._grpSync1.Controls.Add(this._ckbSync1);
			this._grpSync1.ExpandedHeight = 101;
			resources.ApplyResources(this._grpSync1, "_grpSync1");
			this._grpSync1.HeaderTooltip = null;
			this._grpSync1.Name = "_grpSync1";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// _cbSync1UnitCycle
			// 
			this._cbSync1UnitCycle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._cbSync1UnitCycle, "_cbSync1UnitCycle");
			this._cbSync1UnitCycle.Items.AddRange(new object[] {
            resources.GetString("_cbSync1UnitCycle.Items"),
            resources.GetString("_cbSync1UnitCycle.Items1"),
            resources.GetString("_cbSync1UnitCycle.Items2"),
            resources.GetString("_cbSync1UnitCycle.Items3"),
            resources.GetString("_cbSync1UnitCycle.Items4"),
            resources.GetString("_cbSync1UnitCycle.Items5"),
            resources.GetString("_cbSync1UnitCycle.Items6"),
            resources.GetString("_cbSync1UnitCycle.Items7"),
            resources.GetString("_cbSync1UnitCycle.Items8"),
            resources.GetString("_cbSync1UnitCycle.Items9"),
            resources.GetString("_cbSync1UnitCycle.Items10"),
            resources.GetString("_cbSync1UnitCycle.Items11"),
            resources.GetString("_cbSync1UnitCycle.Items12"),
            resources.GetString("_cbSync1UnitCycle.Items13"),
            resources.GetString("_cbSync1UnitCycle.Items14")});
			this._cbSync1UnitCycle.Name = "_cbSync1UnitCycle";
			this._cbSync1UnitCycle.SelectedIndexChanged += new System.EventHandler(this._cbSync1UnitCycle_SelectedIndexChanged);
			// 
			// _rbSync1UserDefined
			// 
			resources.ApplyResources(this._rbSync1UserDefined, "_rbSync1UserDefined");
			this._rbSync1UserDefined.Name = "_rbSync1UserDefined";
			this._rbSync1UserDefined.CheckedChanged += new System.EventHandler(this._rbSync1UserDefined_CheckedChanged);
			// 
			// _rbSync1UnitCycle
			// 
			resources.ApplyResources(this._rbSync1UnitCycle, "_rbSync1UnitCycle");
			this._rbSync1UnitCycle.Name = "_rbSync1UnitCycle";
			this._rbSync1UnitCycle.CheckedChanged += new System.EventHandler(this._rbSync1UnitCycle_CheckedChanged);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// _ckbSync1
			// 
			resources.ApplyResources(this._ckbSync1, "_ckbSync1");
			this._ckbSync1.Name = "_ckbSync1";
			this._ckbSync1.CheckedChanged += new System.EventHandler(this._ckbSync1_CheckedChanged);
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// _tbCycleTime
			// 
			resources.ApplyResources(this._tbCycleTime, "_tbCycleTime");
			this._tbCycleTime.Name = "_tbCycleTime";
			this._tbCycleTime.ReadOnly = true;
			// 
			// _ckbDCEnable
			// 
			resources.ApplyResources(this._ckbDCEnable, "_ckbDCEnable");
			this._ckbDCEnable.Name = "_ckbDCEnable";
			this._ckbDCEnable.CheckedChanged += new System.EventHandler(this._ckbDCEnable_CheckedChanged);
			// 
			// _grpSync0
			// 
			this._grpSync0.BackColor = System.Drawing.Color.Transparent;
			this._grpSync0.Controls.Add(this._numShiftTime0);
			this._grpSync0.Controls.Add(this.label8);
			this._grpSync0.Controls.Add(this._numCycleTimeSync0);
			this._grpSync0.Controls.Add(this._cbSync0UnitCycle);
			this._grpSync0.Controls.Add(this._rbSync0UserDefined);
			this._grpSync0.Controls.Add(this._rbSync0UnitCycle);
			this._grpSync0.Controls.Add(this.label4);
			this._grpSync0.Controls.Add(this._ckBSync0);
			this._grpSync0.ExpandedHeight = 101;
			resources.ApplyResources(this._grpSync0, "_grpSync0");
			this._grpSync0.HeaderTooltip = null;
			this._grpSync0.Name = "_grpSync0";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// _cbSync0UnitCycle
			// 
			this._cbSync0UnitCycle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._cbSync0UnitCycle, "_cbSync0UnitCycle");
			this._cbSync0UnitCycle.Items.AddRange(new object[] {
            resources.GetString("_cbSync0UnitCycle.Items"),
            resources.GetString("_cbSync0UnitCycle.Items1"),
            resources.GetString("_cbSync0UnitCycle.Items2"),
            resources.GetString("_cbSync0UnitCycle.Items3"),
            resources.GetString("_cbSync0UnitCycle.Items4"),
            resources.GetString("_cbSync0UnitCycle.Items5"),
            resources.GetString("_cbSync0UnitCycle.Items6"),
            resources.GetString("_cbSync0UnitCycle.Items7"),
            resources.GetString("_cbSync0UnitCycle.Items8"),
            resources.GetString("_cbSync0UnitCycle.Items9"),
            resources.GetString("_cbSync0UnitCycle.Items10"),
            resources.GetString("_cbSync0UnitCycle.Items11"),
            resources.GetString("_cbSync0UnitCycle.Items12"),
            resources.GetString("_cbSync0UnitCycle.Items13"),
            resources.GetString("_cbSync0UnitCycle.Items14")});
			this._cbSync0UnitCycle.Name = "_cbSync0UnitCycle";
			this._cbSync0UnitCycle.SelectedIndexChanged += new System.EventHandler(this._cbSync0UnitCycle_SelectedIndexChanged);
			// 
			// _rbSync0UserDefined
			// 
			resources.ApplyResources(this._rbSync0UserDefined, "_rbSync0UserDefined");
			this._rbSync0UserDefined.Name = "_rbSync0UserDefined";
			this._rbSync0UserDefined.CheckedChanged += new System.EventHandler(this._rbSync0UserDefined_CheckedChanged);
			// 
			// _rbSync0UnitCycle
			// 
			resources.ApplyResources(this._rbSync0UnitCycle, "_rbSync0UnitCycle");
			this._rbSync0UnitCycle.Name = "_rbSync0UnitCycle";
			this._rbSync0UnitCycle.CheckedChanged += new System.EventHandler(this._rbSync0UnitCycle_CheckedChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// _ckBSync0
			// 
			resources.ApplyResources(this._ckBSync0, "_ckBSync0");
			this._ckBSync0.Name = "_ckBSync0";
			this._ckBSync0.CheckedChanged += new System.EventHandler(this._ckBSync0_CheckedChanged);
			// 
			// _tbSlaveState
			// 
			resources.ApplyResources(this._tbSlaveState, "_tbSlaveState");
			this._tbSlaveState.Name = "_tbSlaveState";
			this._tbSlaveState.ReadOnly = true;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// groupBox3
			// 
			this.groupBox3.BackColor = System.Drawing.Color.Transparent;
			this.groupBox3.Controls.Add(this._tbSlaveState);
			this.groupBox3.Controls.Add(this.label5);
			this.groupBox3.ExpandedHeight = 49;
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.HeaderTooltip = null;
			this.groupBox3.Name = "groupBox3";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = Strings.logo;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// _ckbExpert
			// 
			resources.ApplyResources(this._ckbExpert, "_ckbExpert");
			this._ckbExpert.Name = "_ckbExpert";
			this._ckbExpert.CheckedChanged += new System.EventHandler(this._ckbExpert_CheckedChanged);
			// 
			// groupBox5
			// 
			this.groupBox5.BackColor = System.Drawing.Color.Transparent;
			this.groupBox5.Controls.Add(this._ckbOptional);
			this.groupBox5.Controls.Add(this._ckbExpert);
			this.groupBox5.ExpandedHeight = 76;
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.HeaderTooltip = null;
			this.groupBox5.Name = "groupBox5";
			// 
			// _ckbOptional
			// 
			resources.ApplyResources(this._ckbOptional, "_ckbOptional");
			this._ckbOptional.Name = "_ckbOptional";
			this._ckbOptional.UseVisualStyleBackColor = true;
			this._ckbOptional.CheckedChanged += new System.EventHandler(this._ckbOptional_CheckedChanged);
			// 
			// _ckbProductID
			// 
			resources.ApplyResources(this._ckbProductID, "_ckbProductID");
			this._ckbProductID.Name = "_ckbProductID";
			this._ckbProductID.CheckedChanged += new System.EventHandler(this._ckbProductID_CheckedChanged);
			// 
			// _ckbVendorID
			// 
			resources.ApplyResources(this._ckbVendorID, "_ckbVendorID");
			this._ckbVendorID.Name = "_ckbVendorID";
			this._ckbVendorID.CheckedChanged += new System.EventHandler(this._ckbVendorID_CheckedChanged);
			// 
			// _gbStartCheck
			// 
			this._gbStartCheck.BackColor = System.Drawing.Color.Transparent;
			this._gbStartCheck.Collapsed = true;
			this._gbStartCheck.Collapsible = true;
			this._gbStartCheck.Controls.Add(this._ckbSlotConfiguration);
			this._gbStartCheck.Controls.Add(this._cbRevisionNbr);
			this._gbStartCheck.Controls.Add(this._ckbRevisionNbr);
			this._gbStartCheck.Controls.Add(this._ckbProductID);
			this._gbStartCheck.Controls.Add(this._ckbVendorID);
			this._gbStartCheck.ExpandedHeight = 139;
			resources.ApplyResources(this._gbStartCheck, "_gbStartCheck");
			this._gbStartCheck.HeaderTooltip = null;
			this._gbStartCheck.Name = "_gbStartCheck";
			// 
			// _ckbSlotConfiguration
			// 
			resources.ApplyResources(this._ckbSlotConfiguration, "_ckbSlotConfiguration");
			this._ckbSlotConfiguration.Name = "_ckbSlotConfiguration";
			this._ckbSlotConfiguration.UseVisualStyleBackColor = true;
			this._ckbSlotConfiguration.CheckedChanged += new System.EventHandler(this._ckbSlotConfiguration_CheckedChanged);
			// 
			// _cbRevisionNbr
			// 
			this._cbRevisionNbr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._cbRevisionNbr, "_cbRevisionNbr");
			this._cbRevisionNbr.FormattingEnabled = true;
			this._cbRevisionNbr.Items.AddRange(new object[] {
            resources.GetString("_cbRevisionNbr.Items"),
            resources.GetString("_cbRevisionNbr.Items1"),
            resources.GetString("_cbRevisionNbr.Items2"),
            resources.GetString("_cbRevisionNbr.Items3"),
            resources.GetString("_cbRevisionNbr.Items4"),
            resources.GetString("_cbRevisionNbr.Items5")});
			this._cbRevisionNbr.Name = "_cbRevisionNbr";
			this._cbRevisionNbr.SelectedIndexChanged += new System.EventHandler(this.RevisionNbr_CheckedChanged);
			// 
			// _ckbRevisionNbr
			// 
			resources.ApplyResources(this._ckbRevisionNbr, "_ckbRevisionNbr");
			this._ckbRevisionNbr.Name = "_ckbRevisionNbr";
			this._ckbRevisionNbr.CheckedChanged += new System.EventHandler(this.RevisionNbr_CheckedChanged);
			// 
			// _gBTimeouts
			// 
			this._gBTimeouts.BackColor = System.Drawing.Color.Transparent;
			this._gBTimeouts.Collapsed = true;
			this._gBTimeouts.Collapsible = true;
			this._gBTimeouts.Controls.Add(this._lblms3);
			this._gBTimeouts.Controls.Add(this._lblPreop);
			this._gBTimeouts.Controls.Add(this._numPreopSafe);
			this._gBTimeouts.Controls.Add(this._lblms2);
			this._gBTimeouts.Controls.Add(this._lblInit);
			this._gBTimeouts.Controls.Add(this._numInitPreop);
			this._gBTimeouts.Controls.Add(this._lblms1);
			this._gBTimeouts.Controls.Add(this._lblSDO);
			this._gBTimeouts.Controls.Add(this._numSDOAccess);
			this._gBTimeouts.ExpandedHeight = 139;
			resources.ApplyResources(this._gBTimeouts, "_gBTimeouts");
			this._gBTimeouts.HeaderTooltip = null;
			this._gBTimeouts.Name = "_gBTimeouts";
			// 
			// _lblms3
			// 
			resources.ApplyResources(this._lblms3, "_lblms3");
			this._lblms3.Name = "_lblms3";
			// 
			// _lblPreop
			// 
			resources.ApplyResources(this._lblPreop, "_lblPreop");
			this._lblPreop.Name = "_lblPreop";
			// 
			// _lblms2
			// 
			resources.ApplyResources(this._lblms2, "_lblms2");
			this._lblms2.Name = "_lblms2";
			// 
			// _lblInit
			// 
			resources.ApplyResources(this._lblInit, "_lblInit");
			this._lblInit.Name = "_lblInit";
			// 
			// _lblms1
			// 
			resources.ApplyResources(this._lblms1, "_lblms1");
			this._lblms1.Name = "_lblms1";
			// 
			// _lblSDO
			// 
			resources.ApplyResources(this._lblSDO, "_lblSDO");
			this._lblSDO.Name = "_lblSDO";
			// 
			// _gbCyclicUnitControl
			// 
			this._gbCyclicUnitControl.BackColor = System.Drawing.Color.Transparent;
			this._gbCyclicUnitControl.Collapsed = true;
			this._gbCyclicUnitControl.Collapsible = true;
			this._gbCyclicUnitControl.Controls.Add(this.groupBox10);
			this._gbCyclicUnitControl.Controls.Add(this.groupBox2);
			this._gbCyclicUnitControl.Controls.Add(this.groupBox7);
			this._gbCyclicUnitControl.ExpandedHeight = 159;
			resources.ApplyResources(this._gbCyclicUnitControl, "_gbCyclicUnitControl");
			this._gbCyclicUnitControl.HeaderTooltip = null;
			this._gbCyclicUnitControl.Name = "_gbCyclicUnitControl";
			// 
			// groupBox10
			// 
			this.groupBox10.Controls.Add(this._ckbLatchUnit0);
			this.groupBox10.Controls.Add(this._ckbCyclicUnit);
			this.groupBox10.Controls.Add(this._ckbLatchUnit1);
			resources.ApplyResources(this.groupBox10, "groupBox10");
			this.groupBox10.Name = "groupBox10";
			this.groupBox10.TabStop = false;
			// 
			// _ckbLatchUnit0
			// 
			resources.ApplyResources(this._ckbLatchUnit0, "_ckbLatchUnit0");
			this._ckbLatchUnit0.Name = "_ckbLatchUnit0";
			this._ckbLatchUnit0.UseVisualStyleBackColor = true;
			this._ckbLatchUnit0.CheckedChanged += new System.EventHandler(this._ckbCyclicUnit_CheckedChanged);
			// 
			// _ckbCyclicUnit
			// 
			resources.ApplyResources(this._ckbCyclicUnit, "_ckbCyclicUnit");
			this._ckbCyclicUnit.Name = "_ckbCyclicUnit";
			this._ckbCyclicUnit.UseVisualStyleBackColor = true;
			this._ckbCyclicUnit.CheckedChanged += new System.EventHandler(this._ckbCyclicUnit_CheckedChanged);
			// 
			// _ckbLatchUnit1
			// 
			resources.ApplyResources(this._ckbLatchUnit1, "_ckbLatchUnit1");
			this._ckbLatchUnit1.Name = "_ckbLatchUnit1";
			this._ckbLatchUnit1.UseVisualStyleBackColor = true;
			this._ckbLatchUnit1.CheckedChanged += new System.EventHandler(this._ckbCyclicUnit_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.groupBox6);
			this.groupBox2.Controls.Add(this.groupBox4);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this._rbLatch0NegativeSingle);
			this.groupBox6.Controls.Add(this._rbLatch0NegativeContinous);
			resources.ApplyResources(this.groupBox6, "groupBox6");
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.TabStop = false;
			// 
			// _rbLatch0NegativeSingle
			// 
			resources.ApplyResources(this._rbLatch0NegativeSingle, "_rbLatch0NegativeSingle");
			this._rbLatch0NegativeSingle.Name = "_rbLatch0NegativeSingle";
			this._rbLatch0NegativeSingle.TabStop = true;
			this._rbLatch0NegativeSingle.UseVisualStyleBackColor = true;
			this._rbLatch0NegativeSingle.CheckedChanged += new System.EventHandler(this._rbLatch_CheckedChanged);
			// 
			// _rbLatch0NegativeContinous
			// 
			resources.ApplyResources(this._rbLatch0NegativeContinous, "_rbLatch0NegativeContinous");
			this._rbLatch0NegativeContinous.Name = "_rbLatch0NegativeContinous";
			this._rbLatch0NegativeContinous.TabStop = true;
			this._rbLatch0NegativeContinous.UseVisualStyleBackColor = true;
			this._rbLatch0NegativeContinous.CheckedChanged += new System.EventHandler(this._rbLatch_CheckedChanged);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this._rbLatch0PositiveSingle);
			this.groupBox4.Controls.Add(this._rbLatch0PositiveContinous);
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// _rbLatch0PositiveSingle
			// 
			resources.ApplyResources(this._rbLatch0PositiveSingle, "_rbLatch0PositiveSingle");
			this._rbLatch0PositiveSingle.Name = "_rbLatch0PositiveSingle";
			this._rbLatch0PositiveSingle.TabStop = true;
			this._rbLatch0PositiveSingle.UseVisualStyleBackColor = true;
			this._rbLatch0PositiveSingle.CheckedChanged += new System.EventHandler(this._rbLatch_CheckedChanged);
			// 
			// _rbLatch0PositiveContinous
			// 
			resources.ApplyResources(this._rbLatch0PositiveContinous, "_rbLatch0PositiveContinous");
			this._rbLatch0PositiveContinous.Name = "_rbLatch0PositiveContinous";
			this._rbLatch0PositiveContinous.TabStop = true;
			this._rbLatch0PositiveContinous.UseVisualStyleBackColor = true;
			this._rbLatch0PositiveContinous.CheckedChanged += new System.EventHandler(this._rbLatch_CheckedChanged);
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.groupBox8);
			this.groupBox7.Controls.Add(this.groupBox9);
			resources.ApplyResources(this.groupBox7, "groupBox7");
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.TabStop = false;
			// 
			// groupBox8
			// 
			this.groupBox8.Controls.Add(this._rbLatch1NegativeSingle);
			this.groupBox8.Controls.Add(this._rbLatch1NegativeContinous);
			resources.ApplyResources(this.groupBox8, "groupBox8");
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.TabStop = false;
			// 
			// _rbLatch1NegativeSingle
			// 
			resources.ApplyResources(this._rbLatch1NegativeSingle, "_rbLatch1NegativeSingle");
			this._rbLatch1NegativeSingle.Name = "_rbLatch1NegativeSingle";
			this._rbLatch1NegativeSingle.TabStop = true;
			this._rbLatch1NegativeSingle.UseVisualStyleBackColor = true;
			this._rbLatch1NegativeSingle.CheckedChanged += new System.EventHandler(this._rbLatch_CheckedChanged);
			// 
			// _rbLatch1NegativeContinous
			// 
			resources.ApplyResources(this._rbLatch1NegativeContinous, "_rbLatch1NegativeContinous");
			this._rbLatch1NegativeContinous.Name = "_rbLatch1NegativeContinous";
			this._rbLatch1NegativeContinous.TabStop = true;
			this._rbLatch1NegativeContinous.UseVisualStyleBackColor = true;
			this._rbLatch1NegativeContinous.CheckedChanged += new System.EventHandler(this._rbLatch_CheckedChanged);
			// 
			// groupBox9
			// 
			this.groupBox9.Controls.Add(this._rbLatch1PositiveSingle);
			this.groupBox9.Controls.Add(this._rbLatch1PositiveContinous);
			resources.ApplyResources(this.groupBox9, "groupBox9");
			this.groupBox9.Name = "groupBox9";
			this.groupBox9.TabStop = false;
			// 
			// _rbLatch1PositiveSingle
			// 
			resources.ApplyResources(this._rbLatch1PositiveSingle, "_rbLatch1PositiveSingle");
			this._rbLatch1PositiveSingle.Name = "_rbLatch1PositiveSingle";
			this._rbLatch1PositiveSingle.TabStop = true;
			this._rbLatch1PositiveSingle.UseVisualStyleBackColor = true;
			this._rbLatch1PositiveSingle.CheckedChanged += new System.EventHandler(this._rbLatch_CheckedChanged);
			// 
			// _rbLatch1PositiveContinous
			// 
			resources.ApplyResources(this._rbLatch1PositiveContinous, "_rbLatch1PositiveContinous");
			this._rbLatch1PositiveContinous.Name = "_rbLatch1PositiveContinous";
			this._rbLatch1PositiveContinous.TabStop = true;
			this._rbLatch1PositiveContinous.UseVisualStyleBackColor = true;
			this._rbLatch1PositiveContinous.CheckedChanged += new System.EventHandler(this._rbLatch_CheckedChanged);
			// 
			// panel3
			// 
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Controls.Add(this._panelStationAlias);
			this.panel3.Controls.Add(this._panelExpert);
			this.panel3.Controls.Add(this._panelDiagnosis);
			this.panel3.Controls.Add(this._panelSettings);
			this.panel3.Name = "panel3";
			// 
			// _panelStationAlias
			// 
			this._panelStationAlias.Controls.Add(this._grpStationAlias);
			resources.ApplyResources(this._panelStationAlias, "_panelStationAlias");
			this._panelStationAlias.Name = "_panelStationAlias";
			// 
			// _grpStationAlias
			// 
			this._grpStationAlias.BackColor = System.Drawing.Color.Transparent;
			this._grpStationAlias.Controls.Add(this._rbDataWord);
			this._grpStationAlias.Controls.Add(this.label15);
			this._grpStationAlias.Controls.Add(this.label14);
			this._grpStationAlias.Controls.Add(this._numAdo);
			this._grpStationAlias.Controls.Add(this._rbExplicitDevice);
			this._grpStationAlias.Controls.Add(this._lblActualAddress);
			this._grpStationAlias.Controls.Add(this._rbStationAlias);
			this._grpStationAlias.Controls.Add(this._rbIdentDisabled);
			this._grpStationAlias.Controls.Add(this._tbActualAddress);
			this._grpStationAlias.Controls.Add(this._btWriteEEprom);
			this._grpStationAlias.Controls.Add(this._numStationAlias);
			this._grpStationAlias.ExpandedHeight = 158;
			resources.ApplyResources(this._grpStationAlias, "_grpStationAlias");
			this._grpStationAlias.HeaderTooltip = null;
			this._grpStationAlias.Name = "_grpStationAlias";
			// 
			// _rbDataWord
			// 
			resources.ApplyResources(this._rbDataWord, "_rbDataWord");
			this._rbDataWord.Name = "_rbDataWord";
			this._rbDataWord.UseVisualStyleBackColor = true;
			this._rbDataWord.CheckedChanged += new System.EventHandler(this.Ident_Changed);
			// 
			// label15
			// 
			resources.ApplyResources(this.label15, "label15");
			this.label15.Name = "label15";
			// 
			// label14
			// 
			resources.ApplyResources(this.label14, "label14");
			this.label14.Name = "label14";
			// 
			// _rbExplicitDevice
			// 
			resources.ApplyResources(this._rbExplicitDevice, "_rbExplicitDevice");
			this._rbExplicitDevice.Name = "_rbExplicitDevice";
			this._rbExplicitDevice.UseVisualStyleBackColor = true;
			this._rbExplicitDevice.CheckedChanged += new System.EventHandler(this.Ident_Changed);
			// 
			// _lblActualAddress
			// 
			resources.ApplyResources(this._lblActualAddress, "_lblActualAddress");
			this._lblActualAddress.Name = "_lblActualAddress";
			// 
			// _rbStationAlias
			// 
			resources.ApplyResources(this._rbStationAlias, "_rbStationAlias");
			this._rbStationAlias.Name = "_rbStationAlias";
			this._rbStationAlias.UseVisualStyleBackColor = true;
			this._rbStationAlias.CheckedChanged += new System.EventHandler(this.Ident_Changed);
			// 
			// _rbIdentDisabled
			// 
			resources.ApplyResources(this._rbIdentDisabled, "_rbIdentDisabled");
			this._rbIdentDisabled.Checked = true;
			this._rbIdentDisabled.Name = "_rbIdentDisabled";
			this._rbIdentDisabled.TabStop = true;
			this._rbIdentDisabled.UseVisualStyleBackColor = true;
			this._rbIdentDisabled.CheckedChanged += new System.EventHandler(this.Ident_Changed);
			// 
			// _tbActualAddress
			// 
			resources.ApplyResources(this._tbActualAddress, "_tbActualAddress");
			this._tbActualAddress.Name = "_tbActualAddress";
			this._tbActualAddress.ReadOnly = true;
			// 
			// _btWriteEEprom
			// 
			resources.ApplyResources(this._btWriteEEprom, "_btWriteEEprom");
			this._btWriteEEprom.Name = "_btWriteEEprom";
			this._btWriteEEprom.UseVisualStyleBackColor = true;
			this._btWriteEEprom.Click += new System.EventHandler(this._btWriteEEprom_Click);
			// 
			// _panelExpert
			// 
			resources.ApplyResources(this._panelExpert, "_panelExpert");
			this._panelExpert.Controls.Add(this.panel4);
			this._panelExpert.Controls.Add(this.panel2);
			this._panelExpert.Controls.Add(this.panel1);
			this._panelExpert.Name = "_panelExpert";
			// 
			// panel4
			// 
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Controls.Add(this._grpWatchdog);
			this.panel4.Name = "panel4";
			// 
			// _grpWatchdog
			// 
			this._grpWatchdog.BackColor = System.Drawing.Color.Transparent;
			this._grpWatchdog.Collapsed = true;
			this._grpWatchdog.Collapsible = true;
			this._grpWatchdog.Controls.Add(this.label13);
			this._grpWatchdog.Controls.Add(this.label12);
			this._grpWatchdog.Controls.Add(this._tbReg420);
			this._grpWatchdog.Controls.Add(this.label11);
			this._grpWatchdog.Controls.Add(this._tbReg410);
			this._grpWatchdog.Controls.Add(this.label10);
			this._grpWatchdog.Controls.Add(this._numReg420);
			this._grpWatchdog.Controls.Add(this._ckbRegister420);
			this._grpWatchdog.Controls.Add(this._numReg410);
			this._grpWatchdog.Controls.Add(this._ckbRegister410);
			this._grpWatchdog.Controls.Add(this._numReg400);
			this._grpWatchdog.Controls.Add(this._ckbRegister400);
			this._grpWatchdog.ExpandedHeight = 107;
			resources.ApplyResources(this._grpWatchdog, "_grpWatchdog");
			this._grpWatchdog.HeaderTooltip = null;
			this._grpWatchdog.Name = "_grpWatchdog";
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// _tbReg420
			// 
			resources.ApplyResources(this._tbReg420, "_tbReg420");
			this._tbReg420.Name = "_tbReg420";
			this._tbReg420.ReadOnly = true;
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// _tbReg410
			// 
			resources.ApplyResources(this._tbReg410, "_tbReg410");
			this._tbReg410.Name = "_tbReg410";
			this._tbReg410.ReadOnly = true;
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// _ckbRegister420
			// 
			resources.ApplyResources(this._ckbRegister420, "_ckbRegister420");
			this._ckbRegister420.Name = "_ckbRegister420";
			this._ckbRegister420.UseVisualStyleBackColor = true;
			this._ckbRegister420.CheckedChanged += new System.EventHandler(this.watchdog_Changed);
			// 
			// _ckbRegister410
			// 
			resources.ApplyResources(this._ckbRegister410, "_ckbRegister410");
			this._ckbRegister410.Name = "_ckbRegister410";
			this._ckbRegister410.UseVisualStyleBackColor = true;
			this._ckbRegister410.CheckedChanged += new System.EventHandler(this.watchdog_Changed);
			// 
			// _ckbRegister400
			// 
			resources.ApplyResources(this._ckbRegister400, "_ckbRegister400");
			this._ckbRegister400.Name = "_ckbRegister400";
			this._ckbRegister400.UseVisualStyleBackColor = true;
			this._ckbRegister400.CheckedChanged += new System.EventHandler(this.watchdog_Changed);
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Controls.Add(this._gbCyclicUnitControl);
			this.panel2.Name = "panel2";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this._gbStartCheck);
			this.panel1.Controls.Add(this._gBTimeouts);
			this.panel1.Name = "panel1";
			// 
			// _panelDiagnosis
			// 
			this._panelDiagnosis.Controls.Add(this.groupBox3);
			resources.ApplyResources(this._panelDiagnosis, "_panelDiagnosis");
			this._panelDiagnosis.Name = "_panelDiagnosis";
			// 
			// _panelSettings
			// 
			resources.ApplyResources(this._panelSettings, "_panelSettings");
			this._panelSettings.Controls.Add(this.panel6);
			this._panelSettings.Controls.Add(this.panel5);
			this._panelSettings.Name = "_panelSettings";
			// 
			// panel6
			// 
			resources.ApplyResources(this.panel6, "panel6");
			this.panel6.Controls.Add(this._grpDistributedClock);
			this.panel6.Name = "panel6";
			// 
			// panel5
			// 
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Controls.Add(this.groupBox1);
			this.panel5.Controls.Add(this.groupBox5);
			this.panel5.Controls.Add(this.pictureBox1);
			this.panel5.Name = "panel5";
			// 
			// _numAdo
			// 
			resources.ApplyResources(this._numAdo, "_numAdo");
			this._numAdo.Hexadecimal = true;
			this._numAdo.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this._numAdo.Name = "_numAdo";
			this._numAdo.ReadOnly = true;
			this._numAdo.ValueChanged += new System.EventHandler(this.Ident_Changed);
			// 
			// _numStationAlias
			// 
			resources.ApplyResources(this._numStationAlias, "_numStationAlias");
			this._numStationAlias.Name = "_numStationAlias";
			this._numStationAlias.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numStationAlias.ValueChanged += new System.EventHandler(this.Ident_Changed);
			// 
			// _numReg420
			// 
			resources.ApplyResources(this._numReg420, "_numReg420");
			this._numReg420.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this._numReg420.Name = "_numReg420";
			this._numReg420.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this._numReg420.ValueChanged += new System.EventHandler(this.watchdog_Changed);
			// 
			// _numReg410
			// 
			resources.ApplyResources(this._numReg410, "_numReg410");
			this._numReg410.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this._numReg410.Name = "_numReg410";
			this._numReg410.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this._numReg410.ValueChanged += new System.EventHandler(this.watchdog_Changed);
			// 
			// _numReg400
			// 
			resources.ApplyResources(this._numReg400, "_numReg400");
			this._numReg400.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this._numReg400.Name = "_numReg400";
			this._numReg400.Value = new decimal(new int[] {
            2498,
            0,
            0,
            0});
			this._numReg400.ValueChanged += new System.EventHandler(this.watchdog_Changed);
			// 
			// _numAutoIncAdr
			// 
			resources.ApplyResources(this._numAutoIncAdr, "_numAutoIncAdr");
			this._numAutoIncAdr.Name = "_numAutoIncAdr";
			this._numAutoIncAdr.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numAutoIncAdr.TextChanged += new System.EventHandler(this._tbAutoIncAdr_TextChanged);
			// 
			// _numETCAdr
			// 
			resources.ApplyResources(this._numETCAdr, "_numETCAdr");
			this._numETCAdr.Name = "_numETCAdr";
			this._numETCAdr.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numETCAdr.TextChanged += new System.EventHandler(this._tbETCAdr_TextChanged);
			// 
			// _numShiftTime1
			// 
			resources.ApplyResources(this._numShiftTime1, "_numShiftTime1");
			this._numShiftTime1.Name = "_numShiftTime1";
			this._numShiftTime1.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numShiftTime1.TextChanged += new System.EventHandler(this._tbShiftTime_TextChanged);
			// 
			// _numCycleTimeSync1
			// 
			this._numCycleTimeSync1.DecimalPlaces = 3;
			resources.ApplyResources(this._numCycleTimeSync1, "_numCycleTimeSync1");
			this._numCycleTimeSync1.Name = "_numCycleTimeSync1";
			this._numCycleTimeSync1.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numCycleTimeSync1.TextChanged += new System.EventHandler(this._tbCycleTimeSync1_TextChanged);
			// 
			// _numShiftTime0
			// 
			resources.ApplyResources(this._numShiftTime0, "_numShiftTime0");
			this._numShiftTime0.Name = "_numShiftTime0";
			this._numShiftTime0.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numShiftTime0.TextChanged += new System.EventHandler(this._tbShiftTime_TextChanged);
			// 
			// _numCycleTimeSync0
			// 
			this._numCycleTimeSync0.DecimalPlaces = 3;
			resources.ApplyResources(this._numCycleTimeSync0, "_numCycleTimeSync0");
			this._numCycleTimeSync0.Name = "_numCycleTimeSync0";
			this._numCycleTimeSync0.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numCycleTimeSync0.TextChanged += new System.EventHandler(this._tbCycleTimeSync0_TextChanged);
			// 
			// _numPreopSafe
			// 
			resources.ApplyResources(this._numPreopSafe, "_numPreopSafe");
			this._numPreopSafe.Name = "_numPreopSafe";
			this._numPreopSafe.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numPreopSafe.ValueChanged += new System.EventHandler(this._numPreopSafe_ValueChanged);
			// 
			// _numInitPreop
			// 
			resources.ApplyResources(this._numInitPreop, "_numInitPreop");
			this._numInitPreop.Name = "_numInitPreop";
			this._numInitPreop.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numInitPreop.ValueChanged += new System.EventHandler(this._numInitPreop_ValueChanged);
			// 
			// _numSDOAccess
			// 
			resources.ApplyResources(this._numSDOAccess, "_numSDOAccess");
			this._numSDOAccess.Name = "_numSDOAccess";
			this._numSDOAccess.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numSDOAccess.ValueChanged += new System.EventHandler(this._numSDOAccess_ValueChanged);
			// 
			// EthercatSlaveEditorPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panel3);
			this.Name = "EthercatSlaveEditorPage";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.EthercatSlaveEditorPage_Paint);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this._grpDistributedClock.ResumeLayout(false);
			this._grpDistributedClock.PerformLayout();
			this._grpSync1.ResumeLayout(false);
			this._grpSync0.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this._gbStartCheck.ResumeLayout(false);
			this._gbStartCheck.PerformLayout();
			this._gBTimeouts.ResumeLayout(false);
			this._gBTimeouts.PerformLayout();
			this._gbCyclicUnitControl.ResumeLayout(false);
			this.groupBox10.ResumeLayout(false);
			this.groupBox10.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox7.ResumeLayout(false);
			this.groupBox8.ResumeLayout(false);
			this.groupBox8.PerformLayout();
			this.groupBox9.ResumeLayout(false);
			this.groupBox9.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this._panelStationAlias.ResumeLayout(false);
			this._grpStationAlias.ResumeLayout(false);
			this._grpStationAlias.PerformLayout();
			this._panelExpert.ResumeLayout(false);
			this._panelExpert.PerformLayout();
			this.panel4.ResumeLayout(false);
			this._grpWatchdog.ResumeLayout(false);
			this._grpWatchdog.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this._panelDiagnosis.ResumeLayout(false);
			this._panelSettings.ResumeLayout(false);
			this._panelSettings.PerformLayout();
			this.panel6.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._numAdo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numStationAlias)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numReg420)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numReg410)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numReg400)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numAutoIncAdr)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numETCAdr)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numShiftTime1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numCycleTimeSync1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numShiftTime0)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numCycleTimeSync0)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numPreopSafe)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numInitPreop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numSDOAccess)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		public System.Drawing.Icon Icon
		{
			get
			{
				return null;
			}
		}

		public string PageName
		{
			get { return Strings.EtherCATSlavePageName; }
		}

		#endregion IEditorPage Member

		#region internes

		#region private methods

		/// <summary>
		/// This is the owning connector editor. It supplies the device-description helper, the
		/// master connector and the online state. ShowPage and several helpers use it without a
		/// null check, so it has to be set before loading.
		/// </summary>
		internal EthercatSlaveConnectorEditor Editor { get; set; }

		/// <summary>
		/// Sets the watch parameters with an instance of the FB EtcSlave.
		/// </summary>
		public void PrepareWatchParameter()
		{
			// The prefix comes from a function block instance whose name starts with 'etcslave' in
			// any case. If several connectors or libraries have one, the last one found wins.
			string sPrefix = string.Empty;

			// The array is allocated once and then reused; CreateWatchParameter releases older
			// watches slot by slot.
			if (_ovr == null)
				_ovr = new IOnlineVarRef[_varname.Length];

			// Without an associated device the method returns and any existing watches stay as
			// they are.
			IDeviceObject dev = ConnectorEditorFrame?.GetAssociatedDeviceObject(false);
			if (dev == null)
				return;
			foreach (IConnector2 con in dev.Connectors)
			{
				foreach (IRequiredLib lib in con.DriverInfo.RequiredLibs)
				{
					foreach (IFbInstance fb in lib.FbInstances)
					{
						if (fb.FbName.ToLowerInvariant().StartsWith("etcslave"))
						{
							sPrefix = fb.Instance.Variable + ".";
						}
					}
				}
			}
			// just use the device name
			if (string.IsNullOrEmpty(sPrefix))
				sPrefix = dev.MetaObject.Name + ".";


			// Index 0 is skipped. Each watch reads prefix plus name; with the fallback prefix of a
			// device named Slave1, slot 1 watches Slave1.m_wSlaveStateAct.
			for (int i = 1; i < _ovr.Length; i++)
			{
				CreateWatchParameter(sPrefix, i);
			}

		}

		/// <summary>
		/// Watches are created against the device's I/O application. If that guid is empty, the
		/// slot is left untouched, including any older watch in it.
		/// </summary>
		private void CreateWatchParameter(string stFBName, int nIndex)
		{
			Guid guidIo = Guid.Empty;
			var metaObject = Editor.GetHost();
			if (metaObject != null)
			{
				IDeviceObject2 dev = metaObject.Object as IDeviceObject2;
				if (dev != null)
				{
					var di = dev.DriverInfo as IDriverInfo2;
					guidIo = di.IoApplication;
				}
			}
			if (guidIo != Guid.Empty)
			{
				// dispose of existing watch (to prevent leak of server-side watch records)
				if (_ovr[nIndex] != null)
				{
					_ovr[nIndex].Changed -= new OnlineVarRefEventHandler(OnOvrChanged);
					_ovr[nIndex].Release();
					_ovr[nIndex] = null;
				}

				IVarRef varRef = null;
				try
				{
					// A watch is created only when the application has a compile context. Before
					// that the slot stays empty after the old watch is released.
					if (APEnvironment.LanguageModelMgr.GetCompileContext(guidIo) != null)
					{
						varRef = APEnvironment.LanguageModelMgr.GetVarReference(guidIo, stFBName + _varname[nIndex]);
						_ovr[nIndex] = APEnvironment.OnlineMgr.CreateWatch(varRef);
						_ovr[nIndex].Changed += new OnlineVarRefEventHandler(OnOvrChanged);
						// This direct call fills the text box with the current value without
						// waiting for the first Changed event.
						OnOvrChanged(_ovr[nIndex]);
					}

				}
				catch
				{
					// dispose of existing watch (to prevent leak of server-side watch records)
					if (_ovr[nIndex] != null)
					{
						_ovr[nIndex].Changed -= new OnlineVarRefEventHandler(OnOvrChanged);
						_ovr[nIndex].Release();
						_ovr[nIndex] = null;
					}
				}
			}
		}

		private void OnOvrChanged(IOnlineVarRef varRef)
		{
			// The watch's position in _ovr selects the target box. A reference that is not in the
			// array gives -1 and is ignored.
			int nIndex = Array.IndexOf(_ovr, varRef);
			switch (nIndex)
			{
				case 1:
					// A watch that is not valid shows its state name in angle brackets instead of
					// a value.
					if (varRef.State == VarRefState.Valid)
					{
						int nValue = 0;
						if (varRef.Value is System.UInt16)
							nValue = (System.UInt16)varRef.Value;

						// Only the low four bits pick the state text: a raw 0x12 masks to 2 and
						// shows the pre-operational text. A value that is not UInt16 counts as 0
						// and blanks the box.
						nValue &= 0xF;

						switch (nValue)
						{
							case 1:
								_tbSlaveState.Text = Strings.OperationMode_Init;
								break;
							case 2:
								_tbSlaveState.Text = Strings.OperationMode_Preoperational;
								break;
							case 3:
								_tbSlaveState.Text = Strings.OperationMode_BootStrap;
								break;
							case 4:
								_tbSlaveState.Text = Strings.OperationMode_SafeOperational;
								break;
							case 8:
								_tbSlaveState.Text = Strings.OperationMode_Operational;
								break;
							default:
								_tbSlaveState.Text = "";
								break;
						}
					}
					else
						_tbSlaveState.Text = "< " + varRef.State.ToString() + " >";
					break;

				// The actual address box changes only for valid values; otherwise it keeps its
				// last text.
				case 2:
					if (varRef.State == VarRefState.Valid)
						_tbActualAddress.Text = varRef.Value.ToString();
					break;
			}
		}

		/// <summary>
		/// An operating-state change rebuilds every watch through PrepareWatchParameter.
		/// </summary>
		private void OnOperatingChange(object sender, OnlineEventArgs e)
		{
			PrepareWatchParameter();
		}
		/// <summary>
		/// When the application stops, the state box is cleared. The EEPROM write button is
		/// re-evaluated for any state change of a known application.
		/// </summary>
		private void OnApplicationStateChanged(object sender, OnlineEventArgs e)
		{
			IOnlineApplication ou = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
			if (ou == null)
				return;

			if (ou.ApplicationState == ApplicationState.Stopped)
				_tbSlaveState.Text = string.Empty;

			EnableControls();
		}

		/// <summary>
		/// The write button is enabled only when the editor's online application exists and is
		/// running. Any exception while asking, for example from a missing application, is traced
		/// and leaves the button disabled.
		/// </summary>
		private void EnableControls()
		{
			bool bContinue = false;
			Guid guidOu = Guid.Empty;

			try
			{
				if (Editor != null)
				{
					guidOu = Editor.OnlineState.OnlineApplication;
				}
				if (guidOu != Guid.Empty && APEnvironment.OnlineMgr.GetApplication(guidOu).ApplicationState == ApplicationState.Running)
				{
					bContinue = true;
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.Message);
			}

			_btWriteEEprom.Enabled = bContinue;
		}
		/// <summary>
		/// obtain variable prefix from host object
		/// </summary>
		private void SetupWatchParameters()
		{
			// The associated device is used directly here. ShowPage wraps this call in try/catch,
			// so a failure is traced rather than stopping the load.
			var metaObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;
			if (metaObject != null)
			{
				_iSlaveOffset = ETCHelper.CalculateAutoAddress(metaObject.ObjectGuid, metaObject.ProjectHandle);
				PrepareWatchParameter();
			}
		}
		#endregion private methods

		#endregion internes

		#region IEditorPage Member

		/// <summary>
		/// This only flags the refresh; the next Paint or the page becoming visible performs it.
		/// </summary>
		public void Reload()
		{
			_bReload = true;
		}

		/// <summary>
		/// This method loads every control from the connector's host parameters. _bReloadActive is
		/// raised first so the handlers fired by the assignments below neither write back nor mark
		/// the page dirty.
		/// </summary>
		internal void ShowPage()
		{
			_bReloadActive = true;

			// Ranges are set before any value is loaded, because NumericUpDown throws
			// ArgumentOutOfRangeException outside Minimum..Maximum. The watchdog values are reset
			// here to 2498, 1000 and 1000, and stored parameters override them further down.
			_numAutoIncAdr.Minimum = -65535;
			_numAutoIncAdr.Maximum = decimal.Zero;
			_numETCAdr.Minimum = decimal.One;
			_numETCAdr.Maximum = 65535;
			_numCycleTimeSync0.Minimum = (decimal)0;
			_numCycleTimeSync0.Maximum = (decimal)UInt32.MaxValue;
			_numCycleTimeSync1.Minimum = (decimal)0;
			_numCycleTimeSync1.Maximum = (decimal)UInt32.MaxValue;
			_numShiftTime0.Minimum = (decimal)Int32.MinValue;
			_numShiftTime0.Maximum = (decimal)Int32.MaxValue;
			_numShiftTime1.Minimum = (decimal)Int32.MinValue;
			_numShiftTime1.Maximum = (decimal)Int32.MaxValue;
			_numStationAlias.Minimum = 1;
			_numStationAlias.Maximum = 65535;
			_numStationAlias.Increment = 1;
			_numReg400.Minimum = 0;
			_numReg400.Maximum = 65535;
			_numReg400.Value = 2498;
			_numReg400.Increment = 1;
			_numReg410.Minimum = 0;
			_numReg410.Maximum = 65535;
			_numReg410.Value = 1000;
			_numReg410.Increment = 1;
			_numReg420.Minimum = 0;
			_numReg420.Maximum = 65535;
			_numReg420.Value = 1000;
			_numReg420.Increment = 1;

			// Without the connector the method returns at this point, after the ranges are set.
			IConnector con = _ParentFrame.GetConnector(ConnectorId, false);
			if (con == null)
				return;

			// A failure while setting up watches is only traced, so the page still loads offline
			// or without a device.
			try
			{
				SetupWatchParameters();
			}
			catch (Exception e)
			{
				Trace.TraceError(e.Message);
			}

			// The resource items are replaced by DistributedClockFactor objects. Sync0 gets a
			// fixed list of multipliers and divisors from 1 to 16; Sync1 gets multipliers x 1 to x
			// 1024.
			_cbSync0UnitCycle.Items.Clear();
			_cbSync1UnitCycle.Items.Clear();

			DistributedClockFactor dcFactor;
			List<DistributedClockFactor> items0 = new List<DistributedClockFactor>();
			List<DistributedClockFactor> items1 = new List<DistributedClockFactor>();
			items0.Add(new DistributedClockFactor(16, "x 16"));
			items0.Add(new DistributedClockFactor(10, "x 10"));
			items0.Add(new DistributedClockFactor(8, "x 8"));
			items0.Add(new DistributedClockFactor(5, "x 5"));
			items0.Add(new DistributedClockFactor(4, "x 4"));
			items0.Add(new DistributedClockFactor(3, "x 3"));
			items0.Add(new DistributedClockFactor(2, "x 2"));
			items0.Add(new DistributedClockFactor(1, "x 1"));
			items0.Add(new DistributedClockFactor(-16, "/ 16"));
			items0.Add(new DistributedClockFactor(-10, "/ 10"));
			items0.Add(new DistributedClockFactor(-8, "/ 8"));
			items0.Add(new DistributedClockFactor(-5, "/ 5"));
			items0.Add(new DistributedClockFactor(-4, "/ 4"));
			items0.Add(new DistributedClockFactor(-3, "/ 3"));
			items0.Add(new DistributedClockFactor(-2, "/ 2"));
			items0.Add(new DistributedClockFactor(-1, "/ 1"));

			// up to 1024
			for (int i = 1; i <= 1024; i++)
			{
				string stDescription = "x " + i;
				items1.Add(new DistributedClockFactor(i, stDescription));
			}

			// Factors used by the device's DC presets are added when missing so the combos can
			// show them; Contains and Sort use DistributedClockFactor's own equality and ordering.
			// A preset whose Sync0 factor is 0 contributes its cycle-time factor, and a negative
			// one becomes a divisor, so -4 gives '/ 4'.
			if (Editor.XmlHelper.HasDistributedClock())
			{
				_dcsettings = Editor.XmlHelper.DistributedClockSettings;
				foreach (DistributedClockItem dcSetting in _dcsettings)
				{
					string stDescription = string.Empty;
					if (dcSetting.bSync0FactorSpecified)
					{
						if (dcSetting.iSync0Factor == 0)
						{
							int i = dcSetting.iCycleTimeSync0Factor;
							if (i >= 0)
								stDescription = "x " + i;
							else
								stDescription = "/ " + (-1 * i);
							dcFactor = new DistributedClockFactor(i, stDescription);
						}
						else
						{
							stDescription = "x " + dcSetting.iSync0Factor;
							dcFactor = new DistributedClockFactor(dcSetting.iSync0Factor, stDescription);
						}
						if (!items0.Contains(dcFactor))
							items0.Add(dcFactor);
					}

					if (dcSetting.bSync1FactorSpecified)
					{
						if (dcSetting.iSync1Factor == 0)
						{
							int i = dcSetting.iCycleTimeSync1Factor;
							if (i >= 0)
								stDescription = "x " + i;
							else
								stDescription = "/ " + (-1 * i);
							dcFactor = new DistributedClockFactor(i, stDescription);
						}
						else
						{
							stDescription = "x " + dcSetting.iSync1Factor; ;
							dcFactor = new DistributedClockFactor(dcSetting.iSync1Factor, stDescription);
						}
						if (!items1.Contains(dcFactor))
							items1.Add(dcFactor);
					}
				}
			}

			items0.Sort();
			_cbSync0UnitCycle.Items.AddRange(items0.ToArray());

			items1.Sort();
			_cbSync1UnitCycle.Items.AddRange(items1.ToArray());

			// A non-empty physical address fills both the station address box and the alias box;
			// ShowStationAlias may replace the alias later.
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_PHYSADRPARAADR))
			{
				string szAdd = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_PHYSADRPARAADR).Value;

				if (szAdd.Length != 0)
				{
					_numETCAdr.Text = szAdd;
					_numStationAlias.Text = szAdd;
				}
			}

			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_AUTOINCPARAADR))
			{
				string szAdd = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_AUTOINCPARAADR).Value;

				if (szAdd.Length != 0)
				{
					// The stored text is the unsigned form of a negative address: '4294967293'
					// casts back to -3 in an unchecked context. A failed parse gives 0. A value
					// outside -65535..0 makes the assignment throw, which is traced.
					uint.TryParse(szAdd, out uint uiAdd);

					int iAdd = (int)uiAdd;
					try
					{
						_numAutoIncAdr.Value = iAdd;
					}
					catch (Exception ex)
					{
						Trace.TraceError(ex.Message);
					}
				}
			}

			// Only '1' or 'true' (any case) enables DC and expands the group. Any other text,
			// including empty, disables it and collapses the group. If the parameter is absent,
			// the checkbox keeps its previous state.
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_ENABLE))
			{
				string szEnable = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_ENABLE).Value;

				if (szEnable.Length != 0)
				{
					if (szEnable == "1" || szEnable.ToLowerInvariant() == "true")
					{
						_ckbDCEnable.Checked = true;
						_grpDistributedClock.Collapsed = false;
					}
					else
					{
						_ckbDCEnable.Checked = false;
						_grpDistributedClock.Collapsed = true;
					}
				}
				else
				{
					_ckbDCEnable.Checked = false;
					_grpDistributedClock.Collapsed = true;
				}
			}

			// A missing cycle factor falls back to the default factor constant, and the Sync1
			// branch uses the same constant. The quotes that Save puts around factors are
			// stripped.
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0CYCLEFACTOR))
				sSync0CycleFactor = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0CYCLEFACTOR).Value;
			else
				sSync0CycleFactor = ETCConstants.ETC_DEFAULTSYNC0FACTOR;
			//remove possible old quotation marks 
			sSync0CycleFactor = sSync0CycleFactor.Replace("'", "");

			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC1CYCLEFACTOR))
				sSync1CycleFactor = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC1CYCLEFACTOR).Value;
			else
				sSync1CycleFactor = ETCConstants.ETC_DEFAULTSYNC0FACTOR;
			//remove possible old quotation marks 
			sSync1CycleFactor = sSync1CycleFactor.Replace("'", "");

			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0SHIFTFACTOR))
			{
				sSync0ShiftFactor = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0SHIFTFACTOR).Value;
				//remove possible old quotation marks 
				sSync0ShiftFactor = sSync0ShiftFactor.Replace("'", "");
			}

			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC1SHIFTFACTOR))
			{
				sSync1ShiftFactor = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC1SHIFTFACTOR).Value;
				//remove possible old quotation marks 
				sSync1ShiftFactor = sSync1ShiftFactor.Replace("'", "");
			}

			// The nanosecond parameter wins when present and is divided by 1000, so '62500'
			// becomes 62.5. Otherwise the plain cycle time is parsed. A failed parse leaves 0.
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0CYCLETIMENANOSECONDS))
			{
				Decimal.TryParse(con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0CYCLETIMENANOSECONDS).Value, out decSync0CylceTime);
				decSync0CylceTime /= 1000;
			}
			else if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0CYCLETIME))
			{
				Decimal.TryParse(con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0CYCLETIME).Value, out decSync0CylceTime);
			}

			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC1CYCLETIMENANOSECONDS))
			{
				Decimal.TryParse(con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC1CYCLETIMENANOSECONDS).Value, out decSync1CycleTime);
				decSync1CycleTime /= 1000;
			}
			else if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC1CYCLETIME))
			{
				Decimal.TryParse(con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC1CYCLETIME).Value, out decSync1CycleTime);
			}

			// Shift times are stored as unsigned values; the cast back to Int32 restores negative
			// shifts, so 4294967291 becomes -5.
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0SHIFTTIME))
			{
				uint ui;
				uint.TryParse(con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0SHIFTTIME).Value, out ui);
				Int32 i = (Int32)ui;
				try
				{
					_numShiftTime0.Value = i;
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex.Message);
				}

			}

			// Only text that bool.TryParse accepts as true checks the box. Anything else,
			// including '1', leaves it unchecked.
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0SHIFTINPUTBASED))
			{
				bool.TryParse(con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0SHIFTINPUTBASED).Value, out bool bInpBased);
				_ckbInputBased.Checked = bInpBased;
			}


			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC1SHIFTTIME))
			{
				uint ui;
				uint.TryParse(con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC1SHIFTTIME).Value, out ui);
				Int32 i = (Int32)ui;
				try
				{
					_numShiftTime1.Value = i;
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex.Message);
				}
			}

			// The Sync0 and Sync1 enables follow the same rule as the DC enable: '1' or 'true'
			// checks the box, other text clears it, and an absent parameter leaves it unchanged.
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_ENABLE_SYNC0))
			{
				string szEnable = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_ENABLE_SYNC0).Value;

				if (szEnable.Length != 0)
				{
					if (szEnable == "1" || szEnable.ToLowerInvariant() == "true")
					{
						_ckBSync0.Checked = true;
					}
					else
					{
						_ckBSync0.Checked = false;
					}
				}
				else
				{
					_ckBSync0.Checked = false;
				}
			}


			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_ENABLE_SYNC1))
			{
				string szEnable = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_ENABLE_SYNC1).Value;

				if (szEnable.Length != 0)
				{
					if (szEnable == "1" || szEnable.ToLowerInvariant() == "true")
					{
						_ckbSync1.Checked = true;
					}
					else
					{
						_ckbSync1.Checked = false;
					}
				}
				else
				{
					_ckbSync1.Checked = false;
				}
			}

			// Expert mode turns on only for text equal to TRUE ignoring case; empty text keeps the
			// current state.
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_EXPERTSETTINGS))
			{
				string stExpert = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_EXPERTSETTINGS).Value;

				if (stExpert != null && stExpert.Length != 0)
				{
					_ckbExpert.Checked = String.Compare(stExpert, "TRUE", StringComparison.OrdinalIgnoreCase) == 0;
				}
			}

			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SETTING))
			{
				string stDCSetting = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SETTING).Value;

				if (!string.IsNullOrEmpty(stDCSetting))
				{
					// A failed parse sets _iSelectedDCSetting to 0, the first preset, because
					// int.TryParse writes 0 on failure.
					int.TryParse(stDCSetting, out _iSelectedDCSetting);
				}
			}

			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_CYCLICUNITCONTROL))
			{
				string stUnitControl = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_CYCLICUNITCONTROL).Value;
				if (!string.IsNullOrEmpty(stUnitControl))
				{
					byte byUnitControl = 0;
					// Bit 0x01 is the cyclic unit, 0x10 latch unit 0 and 0x20 latch unit 1, so
					// '49' (0x31) checks all three. Text above 255 fails byte parsing and clears
					// all three.
					byte.TryParse(stUnitControl, out byUnitControl);

					_ckbCyclicUnit.Checked = (byUnitControl & 0x0001) != 0;
					_ckbLatchUnit0.Checked = (byUnitControl & 0x0010) != 0;
					_ckbLatchUnit1.Checked = (byUnitControl & 0x0020) != 0;
				}
			}

			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DOWNLOADSLOTCONFIG))
			{
				string stDownloadSlots = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DOWNLOADSLOTCONFIG).Value;
				if (!string.IsNullOrEmpty(stDownloadSlots))
				{
					bool.TryParse(stDownloadSlots, out bool b);
					_ckbSlotConfiguration.Checked = b;
				}
			}

			// The master connector supplies the read-only cycle time and the auto-configuration
			// bit that decides whether the addresses can be edited.
			IConnector conMaster = null;
			if (Editor != null)
				conMaster = Editor.GetConnectorMaster();
			if (conMaster != null)
			{
				IParameter param;
				param = conMaster.HostParameterSet.GetParameter((uint)ETCConstants.ETC_MASTER_CYCLETIME);
				if (param != null)
				{
					_tbCycleTime.Text = param.Value;
				}

				param = conMaster.HostParameterSet.GetParameter((uint)ETCConstants.ETC_AUTOCONFIG);
				if (param != null)
				{
					int.TryParse(param.Value, out int i);
					_bAutoConfig = (i & 0x0001) != 0;
				}

				// With auto-configuration the addresses follow the slave position: an offset of 2
				// gives station address 1003 and auto-increment -2, and the optional checkbox is
				// editable only offline. Without it the optional checkbox is disabled and both
				// addresses are editable offline.
				if (_bAutoConfig)
				{
					try
					{
						_ckbOptional.Enabled = (!_bIsOnline);
						_numETCAdr.Enabled = false;
						_numETCAdr.Value = _iSlaveOffset + 1001;
						_numStationAlias.Value = _numETCAdr.Value;
						_numAutoIncAdr.Enabled = false;
						_numAutoIncAdr.Value = -_iSlaveOffset;
					}
					catch (Exception ex)
					{
						Trace.TraceError(ex.Message);
					}
				}
				else
				{
					_ckbOptional.Enabled = false;
					_numETCAdr.Enabled = !_bIsOnline;
					_numAutoIncAdr.Enabled = !_bIsOnline;
				}
			}


			// A watchdog parameter exists only if its checkbox was saved checked, so its presence
			// checks the box. The value is converted from IEC literal text and applied only within
			// 0..65535.
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			IParameter param400;
			param400 = GetRegister400Parameter(false);
			if (param400 != null)
			{
				_ckbRegister400.Checked = true;
				ushort value;
				ConvertHelper.ConvertToUInt16(converter, param400.Value, out value);
				if (value >= _numReg400.Minimum && value <= _numReg400.Maximum)
				{
					_numReg400.Value = value;
				}
			}
			IParameter param410;
			param410 = GetRegister410Parameter(false);
			if (param410 != null)
			{
				_ckbRegister410.Checked = true;
				ushort value;
				ConvertHelper.ConvertToUInt16(converter, param410.Value, out value);
				if (value >= _numReg410.Minimum && value <= _numReg410.Maximum)
				{
					_numReg410.Value = value;
				}
			}
			IParameter param420;
			param420 = GetRegister420Parameter(false);
			if (param420 != null)
			{
				_ckbRegister420.Checked = true;
				ushort value;
				ConvertHelper.ConvertToUInt16(converter, param420.Value, out value);
				if (value >= _numReg420.Minimum && value <= _numReg420.Maximum)
				{
					_numReg420.Value = value;
				}
			}
			// The stored revision check value is an index into the revision combo; it is applied
			// only if it is smaller than the item count.
			IParameter param04FC;
			param04FC = GetCheckRevsionParameter(false);
			if (param04FC != null)
			{
				_ckbRevisionNbr.Checked = true;
				byte value;
				ConvertHelper.ConvertToByte(converter, param04FC.Value, out value);
				if (value >= 0 && value < _cbRevisionNbr.Items.Count)
				{

					_cbRevisionNbr.SelectedIndex = value;
				}
			}

			// The diagnosis panel follows the editor's online flag here; UpdateControlVisibility
			// below sets it again from _bIsOnline.
			if (Editor != null && Editor.IsOnline)
			{
				_panelDiagnosis.Visible = true;
			}
			else
			{
				_panelDiagnosis.Visible = false;
			}

			// The order matters: ShowAliasAddress reads the expert checkbox loaded above, and
			// ShowExpertSettings fills the sync controls and the preset combo from the buffered
			// fields.
			ShowAliasAddress();
			ShowExpertSettings();
			UpdateControlVisibility();

			_ckbOptional.Visible = EtherCATAdaption.SlaveOptionalVisible;
			_ckbSlotConfiguration.Enabled = false;
			// Slot configuration can be edited only for a modular device whose description reports
			// HasCanOpen. A missing or unparsable flag leaves it disabled.
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_MODULARDEVICE))
			{
				if (bool.TryParse(con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_MODULARDEVICE).Value, out bool bModularDevice))
				{
					if (bModularDevice)
						_ckbSlotConfiguration.Enabled = Editor.XmlHelper.HasCanOpen();
				}
			}

			// The latch radio buttons are loaded last, and only then is _bReloadActive cleared.
			LoadLatchSettings(con);

			_bReloadActive = false;
		}

		private void ShowAliasAddress()
		{
			if (Editor == null) return;

			// The identification radio buttons are enabled only offline, and the explicit-device
			// and data-word buttons only when the device description supports them.
			_rbExplicitDevice.Enabled = (Editor.XmlHelper.HasIdentificationReg134 && (_bIsOnline == false));
			_rbDataWord.Enabled = ((String.IsNullOrEmpty(Editor.XmlHelper.IdentificationAdo) == false) && (_bIsOnline == false));
			_rbStationAlias.Enabled = (_bIsOnline == false);
			bool bOptional = false;
			IParameter optionalParams = GetOptionalParameter(false);
			if (optionalParams != null)
			{
				bool.TryParse(optionalParams.Value, out bOptional);
				// The optional checkbox is copied from the parameter only during a reload, so a
				// user's click in progress is not overwritten.
				if (_bReloadActive)
					_ckbOptional.Checked = bOptional;
			}

			ETCConstants.ETC_IDENTIFICATION IdentMode = ETCConstants.ETC_IDENTIFICATION.None;
			IParameter deviceIdentModeParams = GetDeviceIdentModeParameter(false);
			if (deviceIdentModeParams != null)
			{
				// The mode is the same byte Ident_Changed writes: 0 disabled, 1 station alias, 2
				// explicit device, 3 data word. A failed parse reads as 0.
				byte.TryParse(deviceIdentModeParams.Value, out byte bMode);
				IdentMode = (ETCConstants.ETC_IDENTIFICATION)bMode;
			}

			ushort uiIdentAdo = 0;
			IParameter deviceIdentAdoParams = GetDeviceIdentADOParameter(false);
			if (deviceIdentAdoParams != null)
			{
				ushort.TryParse(deviceIdentAdoParams.Value, out uiIdentAdo);
			}

			// An optional slave needs identification, so ShowOptional forces the panel visible and
			// may choose a mode. Otherwise the panel is visible only in expert mode.
			if (bOptional)
			{
				ShowOptional(ref IdentMode, ref uiIdentAdo);
			}
			else
			{
				_rbIdentDisabled.Enabled = (_bIsOnline == false);
				if (_ckbExpert.Checked)
				{
					_panelStationAlias.Visible = true;
				}
				else
				{
					_panelStationAlias.Visible = false;
				}
			}

			ShowStationAlias();
			ShowIdentMode(IdentMode, uiIdentAdo);

			ShowWriteButton();
		}

		/// <summary>
		/// It runs under _bReloadActive so that checking radio buttons here does not run
		/// Ident_Changed. The mode changes only while identification is disabled, preferring data
		/// word, then explicit device, then station alias. ADO text such as '#x1234' is read as hex
		/// 0x1234; text without the prefix is read as decimal.
		/// </summary>
		private void ShowOptional(ref ETCConstants.ETC_IDENTIFICATION IdentMode, ref ushort uiIdentAdo)
		{
			bool bReload = _bReloadActive;
			try
			{
				_bReloadActive = true;

				_panelStationAlias.Visible = true;
				_rbIdentDisabled.Enabled = false;
				if (_rbIdentDisabled.Checked)
				{
					if (String.IsNullOrEmpty(Editor.XmlHelper.IdentificationAdo) == false)
					{
						_rbDataWord.Checked = true;
						IdentMode = ETCConstants.ETC_IDENTIFICATION.AdoDeviceIdentification;
						string stIdentado = Editor.XmlHelper.IdentificationAdo.ToUpperInvariant();
						if (stIdentado.Contains("#X"))
						{
							stIdentado = stIdentado.Replace("#X", "");
							ushort.TryParse(stIdentado, System.Globalization.NumberStyles.HexNumber, null, out uiIdentAdo);
						}
						else
						{
							ushort.TryParse(stIdentado, out uiIdentAdo);
						}
					}
					else if (Editor.XmlHelper.HasIdentificationReg134)
					{
						_rbExplicitDevice.Checked = true;
						IdentMode = ETCConstants.ETC_IDENTIFICATION.ExplicitDeviceIdentification;
						uiIdentAdo = ETCConstants.ETC_AL_ADO_REG0134;
					}
					else
					{
						_rbStationAlias.Checked = true;
						IdentMode = ETCConstants.ETC_IDENTIFICATION.StationAlias;
						uiIdentAdo = ETCConstants.ETC_AL_ADO_REG0012;
					}
				}
			}
			finally
			{
				_bReloadActive = bReload;
			}
		}

		/// <summary>
		/// The alias comes from the stored alias parameter, or from the station address when that
		/// parameter is absent. The box is editable only if the parameter is marked for download. A
		/// value outside 1..65535, including 0 from a failed parse, leaves the box unchanged.
		/// </summary>
		private void ShowStationAlias()
		{
			ushort uiShadowAddress;
			IParameter stationAliasParams = GetDeviceIdentValueParameter(false);
			if (stationAliasParams != null)
			{
				ushort.TryParse(stationAliasParams.Value, out uiShadowAddress);
				_numStationAlias.Enabled = stationAliasParams.Download;
			}
			else
			{
				_numStationAlias.Enabled = false;
				uiShadowAddress = (ushort)_numETCAdr.Value;
			}
			try
			{

				if (uiShadowAddress >= _numStationAlias.Minimum && uiShadowAddress <= _numStationAlias.Maximum)
				{
					_numStationAlias.Value = uiShadowAddress;
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.Message);
			}
		}
		/// <summary>
		/// Each mode sets its radio button and enable states, and only data-word mode makes the ADO
		/// box editable. Unless identification is disabled, the ADO is clamped to the box's range
		/// before assignment, so an out-of-range stored value cannot throw here.
		/// </summary>
		private void ShowIdentMode(ETCConstants.ETC_IDENTIFICATION IdentMode, ushort uiIdentAdo)
		{
			switch (IdentMode)
			{
				case ETCConstants.ETC_IDENTIFICATION.None:
					_rbIdentDisabled.Checked = true;
					_numAdo.Enabled = false;
					_numAdo.ReadOnly = true;
					_numStationAlias.Enabled = false;
					break;
				case ETCConstants.ETC_IDENTIFICATION.StationAlias:
					_rbStationAlias.Checked = true;
					_numAdo.Enabled = false;
					_numAdo.ReadOnly = true;
					_numStationAlias.Enabled = true;
					break;
				case ETCConstants.ETC_IDENTIFICATION.ExplicitDeviceIdentification:
					_rbExplicitDevice.Checked = true;
					_numAdo.Enabled = false;
					_numAdo.ReadOnly = true;
					_numStationAlias.Enabled = true;
					break;
				case ETCConstants.ETC_IDENTIFICATION.AdoDeviceIdentification:
					_rbDataWord.Checked = true;
					_numAdo.Enabled = true;
					_numAdo.ReadOnly = false;
					_numStationAlias.Enabled = true;
					break;

			}

			if (_rbIdentDisabled.Checked == false)
			{
				uiIdentAdo = (ushort)Math.Min(uiIdentAdo, _numAdo.Maximum);
				uiIdentAdo = (ushort)Math.Max(uiIdentAdo, _numAdo.Minimum);
				_numAdo.Value = uiIdentAdo;
			}
		}

		/// <summary>
		/// It looks up the 'customized-etcservices' online setting of the host device. A missing
		/// host or any exception gives Guid.Empty.
		/// </summary>
		private Guid GetOnlineSettingsGuid()
		{
			Guid returnValue;
			try
			{
				IMetaObject metaObj = Editor.GetHost();
				if (metaObj == null) { return Guid.Empty; }
				IMetaObject objHandle = APEnvironment.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ObjectGuid);
				IDeviceObject devObj = objHandle?.Object as IDeviceObject;
				returnValue = OnlineSettings.GetOnlineSettingGuid(@"customized-etcservices", devObj);
			}
			catch
			{
				return Guid.Empty;
			}
			return returnValue;
		}

		/// <summary>
		/// It returns true when that online setting exists or the editor is online. The out flag is
		/// true only in the online-setting case.
		/// </summary>
		private bool CheckOnlineForWriteButton(out bool bEnableWriteButton)
		{
			// If an online settings guid is set, the write button will be enabled.
			// Without an online settings guid, the write button will only enabled if the device is online.

			bEnableWriteButton = false;
			if (GetOnlineSettingsGuid() != Guid.Empty)
			{
				bEnableWriteButton = true;
				return true;
			}
			else
			{
				return Editor?.IsOnline ?? false;
			}
		}

		/// <summary>
		/// The write button is visible only in station-alias mode. With an online setting its
		/// enabled state is left as it is; otherwise EnableControls enables it only for a running
		/// application.
		/// </summary>
		private void ShowWriteButton()
		{
			bool bEnableWriteButton;

			if (CheckOnlineForWriteButton(out bEnableWriteButton))
			{
				_btWriteEEprom.Visible = _rbStationAlias.Checked;
				_lblActualAddress.Visible = true;
				_tbActualAddress.Visible = true;
			}
			else
			{
				_btWriteEEprom.Visible = false;
				_lblActualAddress.Visible = false;
				_tbActualAddress.Visible = false;
			}

			if (!bEnableWriteButton)
				EnableControls();
		}

		private void ShowExpertSettings()
		{
			// The expert controls switch together; the start-check and cyclic-unit groups also
			// need their adaptation switches.
			_lblInit.Visible = _ckbExpert.Checked;
			_lblPreop.Visible = _ckbExpert.Checked;
			_lblSDO.Visible = _ckbExpert.Checked;
			_lblms1.Visible = _ckbExpert.Checked;
			_lblms2.Visible = _ckbExpert.Checked;
			_lblms3.Visible = _ckbExpert.Checked;
			_gbStartCheck.Visible = _ckbExpert.Checked && EtherCATAdaption.SlaveStartupCheckingVisible;
			_gBTimeouts.Visible = _ckbExpert.Checked;
			_gbCyclicUnitControl.Visible = _ckbExpert.Checked && EtherCATAdaption.SlaveDCCyclicControlVisible;
			_panelExpert.Visible = _ckbExpert.Checked;
			_ckbProductID.Visible = _ckbExpert.Checked;
			_ckbVendorID.Visible = _ckbExpert.Checked;
			_numInitPreop.Visible = _ckbExpert.Checked;
			_numPreopSafe.Visible = _ckbExpert.Checked;
			_numSDOAccess.Visible = _ckbExpert.Checked;

			// Ranges are set before loading so the clamping below uses 0..100000; a stored SDO
			// timeout of 250000 is shown as 100000.
			_numInitPreop.Minimum = decimal.Zero;
			_numInitPreop.Maximum = 100000;
			_numPreopSafe.Minimum = decimal.Zero;
			_numPreopSafe.Maximum = 100000;
			_numSDOAccess.Minimum = decimal.Zero;
			_numSDOAccess.Maximum = 100000;

			// An absent timeout parameter shows the defaults 1000, 3000 and 10000. The parameters
			// are created with the shown values only when _ckbExpert_CheckedChanged runs.
			IConnector con = _ParentFrame.GetConnector(ConnectorId, false);
			string stHexaDeciaml;
			stHexaDeciaml = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_CHECKPRODUCTID)?.Value;
			if (!string.IsNullOrEmpty(stHexaDeciaml))
			{
				_ckbProductID.Checked = (String.Compare(stHexaDeciaml, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
			}
			stHexaDeciaml = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_CHECKVENDORID)?.Value;
			if (!string.IsNullOrEmpty(stHexaDeciaml))
			{
				_ckbVendorID.Checked = (String.Compare(stHexaDeciaml, "TRUE", StringComparison.OrdinalIgnoreCase) == 0);
			}
			stHexaDeciaml = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_SDOTIMEOUT)?.Value;
			if (!string.IsNullOrEmpty(stHexaDeciaml))
			{
				// An unparsable value becomes 0 and is then clamped to the minimum.
				UInt64.TryParse(stHexaDeciaml, out ulong ui64SDOTimeout);
				ui64SDOTimeout = Math.Min(ui64SDOTimeout, (ulong)_numSDOAccess.Maximum);
				ui64SDOTimeout = Math.Max(ui64SDOTimeout, (ulong)_numSDOAccess.Minimum);
				_numSDOAccess.Value = ui64SDOTimeout;
			}
			else
				_numSDOAccess.Value = 1000;

			stHexaDeciaml = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_INITPREOPTIMEOUT)?.Value;
			if (!string.IsNullOrEmpty(stHexaDeciaml))
			{
				UInt64.TryParse(stHexaDeciaml, out ulong ui64InitOpTimeout);
				ui64InitOpTimeout = Math.Min(ui64InitOpTimeout, (ulong)_numInitPreop.Maximum);
				ui64InitOpTimeout = Math.Max(ui64InitOpTimeout, (ulong)_numInitPreop.Minimum);
				_numInitPreop.Value = ui64InitOpTimeout;
			}
			else
				_numInitPreop.Value = 3000;

			stHexaDeciaml = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_PREOPOPTIMEOUT)?.Value;
			if (!string.IsNullOrEmpty(stHexaDeciaml))
			{
				UInt64.TryParse(stHexaDeciaml, out ulong ui64PreopOpTimeout);
				ui64PreopOpTimeout = Math.Min(ui64PreopOpTimeout, (ulong)_numPreopSafe.Maximum);
				ui64PreopOpTimeout = Math.Max(ui64PreopOpTimeout, (ulong)_numPreopSafe.Minimum);
				_numPreopSafe.Value = ui64PreopOpTimeout;
			}
			else
				_numPreopSafe.Value = 10000;

			// The preset combo is usable only offline and only when the device defines presets.
			if (Editor.XmlHelper.HasDistributedClock())
			{
				_cbSelectDC.Enabled = (_bIsOnline == false);
				ShowDcComboBox();
			}
			else
				_cbSelectDC.Enabled = false;

			// The sync groups and the DC checkbox are editable only in expert mode and offline.
			_grpSync0.Enabled = _ckbExpert.Checked && (_bIsOnline == false);
			_grpSync1.Enabled = _ckbExpert.Checked && (_bIsOnline == false);
			_ckbDCEnable.Enabled = _ckbExpert.Checked && (_bIsOnline == false);

			UpdateControlsSync0();
			UpdateControlsSync1();
			ShowDcComboBox();
		}

		/// <summary>
		/// It writes only on a commit with pending changes, and clears _bChange first. Addresses,
		/// timeouts, identification, optional flag and cyclic unit control are written by their
		/// handlers. Save covers the DC and sync enables, shift times, preset index, cycle times
		/// and factors, input-based flag, watchdog registers, revision check and latch bytes.
		/// </summary>
		public void Save(bool bCommit)
		{
			if (bCommit && _bChange)
			{
				_bChange = false;
				IConnector con = _ParentFrame.GetConnector(ConnectorId, true);
				if (con != null)
				{
					IParameter param;
					// The DC and Sync0 enable parameters are written without an existence check;
					// the Sync1 enable is created if missing.
					if (_ckbDCEnable.Checked)
						((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_ENABLE)).Value = "1";
					else
						((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_ENABLE)).Value = "0";

					if (_ckBSync0.Checked)
						((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_ENABLE_SYNC0)).Value = "1";
					else
						((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_ENABLE_SYNC0)).Value = "0";

					if (!con.HostParameterSet.Contains((uint)ETCConstants.ETC_ENABLE_SYNC1))
					{
						param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_ENABLE_SYNC1, ETCConstants.ETC_NAME_DC_SYNC1_ENABLE, ETCConstants.ETC_IECTYPE_BOOL);
						if (param != null)
						{
							if (_ckbSync1.Checked)
							{
								((IDataElement)param).Value = "1";
							}
							else
							{
								((IDataElement)param).Value = "0";
							}
						}
					}
					else
					{
						if (_ckbSync1.Checked)
							((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_ENABLE_SYNC1)).Value = "1";
						else
							((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_ENABLE_SYNC1)).Value = "0";
					}

					// Shift times are stored as the unsigned form of the int: -5 becomes
					// 4294967291, which ShowPage casts back.
					int i = (Int32)_numShiftTime0.Value;
					if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0SHIFTTIME))
					{
						param = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0SHIFTTIME);
					}
					else
					{
						param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_SYNC0SHIFTTIME, ETCConstants.ETC_NAME_DC_SYNC0SHIFTTIME, ETCConstants.ETC_IECTYPE_DWORD);

					}
					if (param != null)
					{
						uint ui = (uint)i;
						((IDataElement)param).Value = ui.ToString();
					}

					i = (Int32)_numShiftTime1.Value;
					if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC1SHIFTTIME))
					{
						param = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC1SHIFTTIME);

					}
					else
					{
						param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_SYNC1SHIFTTIME, ETCConstants.ETC_NAME_DC_SYNC1SHIFTTIME, ETCConstants.ETC_IECTYPE_DWORD);
					}
					if (param != null)
					{
						uint ui = (uint)i;
						((IDataElement)param).Value = ui.ToString();
					}

					// The preset index goes into a parameter created with NoAccess rights and
					// download turned off.
					if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SETTING))
					{
						param = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SETTING);
					}
					else
					{
						param = con.HostParameterSet.AddParameter((uint)ETCConstants.ETC_DC_SETTING, "DCSetting", AccessRight.NoAccess, AccessRight.NoAccess, ChannelType.Both, ETCConstants.ETC_IECTYPE_WORD);
						if (param is IParameter5)
						{
							(param as IParameter5).SetDownload(false);
						}
					}
					if (param != null)
					{
						((IDataElement)param).Value = _iSelectedDCSetting.ToString();
					}

					// The plain parameter gets the integer part. A fractional time also writes the
					// full value in nanoseconds, so 62.5 stores '62' and '62500'. A whole number
					// removes the nanosecond parameter so ShowPage reads the plain value again.
					if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0CYCLETIME))
					{
						string stSync0CycleTime = ((int)(decSync0CylceTime)).ToString();
						((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0CYCLETIME)).Value = stSync0CycleTime;
					}

					if (decSync0CylceTime % 1 != 0)
					{
						param = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0CYCLETIMENANOSECONDS);
						if (param == null)
							param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_SYNC0CYCLETIMENANOSECONDS, ETCConstants.ETC_NAME_DC_SYNC0CYCLETIME, ETCConstants.ETC_IECTYPE_DWORD);
						if (param != null)
						{
							((IDataElement)param).Value = ((int)(decSync0CylceTime * 1000)).ToString();
						}
					}
					else
					{
						con.HostParameterSet.RemoveParameter((uint)ETCConstants.ETC_DC_SYNC0CYCLETIMENANOSECONDS);
					}

					// Factors are stored inside single quotes, which ShowPage strips.
					if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0CYCLEFACTOR))
					{
						((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0CYCLEFACTOR)).Value = ("'" + sSync0CycleFactor + "'");
					}
					else
					{
						param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_SYNC0CYCLEFACTOR, ETCConstants.ETC_NAME_DC_SYNC0_FACTOR, ETCConstants.ETC_IECTYPE_STRING);
						if (param != null)
						{
							((IDataElement)param).Value = ("'" + sSync0CycleFactor + "'");
						}
					}

					// The Sync1 cycle time is written only while Sync1 is enabled; otherwise its
					// stored parameters stay as they were.
					if (_ckbSync1.Checked)
					{
						param = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC1CYCLETIME);
						if (param == null)
							param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_SYNC1CYCLETIME, ETCConstants.ETC_NAME_DC_SYNC1CYCLETIME, ETCConstants.ETC_IECTYPE_DWORD);

						if (param != null)
						{
							((IDataElement)param).Value = ((int)decSync1CycleTime).ToString();
						}

						if (decSync1CycleTime % 1 != decimal.Zero)
						{
							param = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC1CYCLETIMENANOSECONDS);
							if (param == null)
								param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_SYNC1CYCLETIMENANOSECONDS, ETCConstants.ETC_NAME_DC_SYNC1CYCLETIME, ETCConstants.ETC_IECTYPE_DWORD);
							if (param != null)
							{
								((IDataElement)param).Value = ((int)(decSync1CycleTime * 1000)).ToString();
							}
						}
						else
						{
							con.HostParameterSet.RemoveParameter((uint)ETCConstants.ETC_DC_SYNC1CYCLETIMENANOSECONDS);
						}
					}

					if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC1CYCLEFACTOR))
					{
						((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC1CYCLEFACTOR)).Value = ("'" + sSync1CycleFactor + "'");
					}
					else
					{
						param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_SYNC1CYCLEFACTOR, ETCConstants.ETC_NAME_DC_SYNC1_FACTOR, ETCConstants.ETC_IECTYPE_STRING);
						if (param != null)
						{
							((IDataElement)param).Value = ("'" + sSync1CycleFactor + "'");
						}
					}

					// An empty shift factor removes its parameter. A new shift factor parameter is
					// created with download disabled.
					if (!string.IsNullOrEmpty(sSync0ShiftFactor))
					{
						if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0SHIFTFACTOR))
						{
							((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0SHIFTFACTOR)).Value = ("'" + sSync0ShiftFactor + "'");
						}
						else
						{
							param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_SYNC0SHIFTFACTOR, ETCConstants.ETC_NAME_DC_SHIFT0_FACTOR, ETCConstants.ETC_IECTYPE_STRING);
							if (param != null)
							{
								if (param is IParameter5)
								{
									(param as IParameter5).SetDownload(false);
								}
								((IDataElement)param).Value = ("'" + sSync0ShiftFactor + "'");
							}
						}
					}
					else
					{
						if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0SHIFTFACTOR))
						{
							con.HostParameterSet.RemoveParameter((uint)ETCConstants.ETC_DC_SYNC0SHIFTFACTOR);
						}
					}

					if (!string.IsNullOrEmpty(sSync1ShiftFactor))
					{
						if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC1SHIFTFACTOR))
						{
							((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC1SHIFTFACTOR)).Value = ("'" + sSync1ShiftFactor + "'");
						}
						else
						{
							param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_SYNC1SHIFTFACTOR, ETCConstants.ETC_NAME_DC_SHIFT1_FACTOR, ETCConstants.ETC_IECTYPE_STRING);
							if (param != null)
							{
								if (param is IParameter5)
								{
									(param as IParameter5).SetDownload(false);
								}
								((IDataElement)param).Value = ("'" + sSync1ShiftFactor + "'");
							}
						}
					}
					else
					{
						if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC1SHIFTFACTOR))
						{
							con.HostParameterSet.RemoveParameter((uint)ETCConstants.ETC_DC_SYNC1SHIFTFACTOR);
						}
					}

					SaveInputsBasedParameter(con);

					// Each watchdog register and the revision check exist only while checked:
					// checked creates or updates the parameter, and unchecked removes it.
					if (_ckbRegister400.Checked)
					{
						param = GetRegister400Parameter(true);
						if (param != null)
						{
							((IDataElement)param).Value = _numReg400.Value.ToString();
						}
					}
					else
					{
						param = GetRegister400Parameter(false);
						if (param != null)
						{
							con.HostParameterSet.RemoveParameter(param.Id);
						}
					}
					if (_ckbRegister410.Checked)
					{
						param = GetRegister410Parameter(true);
						if (param != null)
						{
							((IDataElement)param).Value = _numReg410.Value.ToString();
						}
					}
					else
					{
						param = GetRegister410Parameter(false);
						if (param != null)
						{
							con.HostParameterSet.RemoveParameter(param.Id);
						}
					}
					if (_ckbRegister420.Checked)
					{
						param = GetRegister420Parameter(true);
						if (param != null)
						{
							((IDataElement)param).Value = _numReg420.Value.ToString();
						}
					}
					else
					{
						param = GetRegister420Parameter(false);
						if (param != null)
						{
							con.HostParameterSet.RemoveParameter(param.Id);
						}
					}
					if (_ckbRevisionNbr.Checked)
					{
						param = GetCheckRevsionParameter(true);
						if (param != null)
						{
							((IDataElement)param).Value = _cbRevisionNbr.SelectedIndex.ToString();
						}
					}
					else
					{
						param = GetCheckRevsionParameter(false);
						if (param != null)
						{
							con.HostParameterSet.RemoveParameter(param.Id);
						}
					}
					SaveLatchSettings(con);
				}
			}
		}

		/// <summary>
		/// Outside reloads the text is written as typed.
		/// </summary>
		private void _tbETCAdr_TextChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			IConnector con = _ParentFrame.GetConnector(ConnectorId, true);
			if (con != null)
			{

				((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_PHYSADRPARAADR)).Value = _numETCAdr.Text;

			}
		}

		private void _tbAutoIncAdr_TextChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			// The parameter gets the unsigned reinterpretation, so -3 is written as '4294967293'.
			uint iAdd = (uint)(int)_numAutoIncAdr.Value;

			IConnector con = _ParentFrame.GetConnector(ConnectorId, true);
			if (con != null)
			{
				((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_AUTOINCPARAADR)).Value = iAdd.ToString();
			}
		}
		#endregion IEditorPage Member

		#region Public method/properties

		/// <summary>
		/// Setting a frame subscribes to its ParameterChanged so outside edits request a reload.
		/// Setting null unsubscribes from the current frame.
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{
				return _ParentFrame;
			}
			set
			{
				if (value == null && _ParentFrame != null)
				{
					_ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
				}
				else
				{
					_ParentFrame = value;
					if (_ParentFrame != null)
					{
						_ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
					}
				}
			}
		}

		public int ConnectorId { get; set; }

		#endregion Public method/properties

		#region overrides

		/// <summary>
		/// The three online events are hooked for the lifetime of the window handle and unhooked in
		/// OnHandleDestroyed.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			APEnvironment.OnlineMgr.ApplicationStateChanged += new ApplicationStateChangedEventHandler(OnApplicationStateChanged);
			APEnvironment.OnlineMgr.OperatingStateChanged += new OperatingStateChangedEventHandler(OnOperatingChange);
			APEnvironment.OnlineMgr.AfterApplicationDownload += OnlineMgr_AfterApplicationDownload;
			base.OnHandleCreated(e);
		}

		/// <summary>
		/// After each application download all watches are rebuilt through PrepareWatchParameter.
		/// </summary>
		private void OnlineMgr_AfterApplicationDownload(object sender, OnlineEventArgs e)
		{
			PrepareWatchParameter();
		}

		/// <summary>
		/// It unhooks the online events, then releases and clears every watch slot.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			APEnvironment.OnlineMgr.ApplicationStateChanged -= new ApplicationStateChangedEventHandler(OnApplicationStateChanged);
			APEnvironment.OnlineMgr.OperatingStateChanged -= new OperatingStateChangedEventHandler(OnOperatingChange);
			APEnvironment.OnlineMgr.AfterApplicationDownload -= OnlineMgr_AfterApplicationDownload;
			if (_ovr != null)
			{
				for (int i = 0; i < _ovr.Length; i++)
				{
					if (_ovr[i] != null)
					{
						_ovr[i].Changed -= new OnlineVarRefEventHandler(OnOvrChanged);
						_ovr[i].Release();
						_ovr[i] = null;
					}
				}
			}
		}

		#endregion overrides

		#region eventHandler

		/// <summary>
		/// A parameter change from elsewhere only flags a reload; Paint or the visibility setter
		/// performs it.
		/// </summary>
		private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			_bReload = true;
		}

		#endregion eventHandler

		/// <summary>
		/// Paint is the refresh point. A reload runs when the master's auto-config bit or cycle
		/// time differs from what ShowPage captured, or when one was requested. It saves first
		/// (Save writes only if _bChange is set) and then reloads.
		/// </summary>
		private void EthercatSlaveEditorPage_Paint(object sender, PaintEventArgs e)
		{
			IConnector con = Editor?.GetConnectorMaster();
			if (con != null)
			{
				string s = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_AUTOCONFIG)?.Value;
				if (!string.IsNullOrEmpty(s))
				{
					int.TryParse(s, out int i);
					if (((i & 0x0001) != 0) != _bAutoConfig)
					{
						_bReload = true;
					}
				}
				s = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_MASTER_CYCLETIME)?.Value;
				if (!string.IsNullOrEmpty(s) && (s != _tbCycleTime.Text))
				{
					_bReload = true;
				}
			}

			if (_bReload)
			{
				Save(true);
				ShowPage();
				_bReload = false;
			}
		}

		/// <summary>
		/// It derives the Sync0 cycle time from the factor and the master cycle time, then sets the
		/// enable states. A master cycle of '1000' with 'x 4' gives 4000, and with '/ 4' gives 250.
		/// The master time is parsed as int, so text with a decimal part gives 0.
		/// </summary>
		private void UpdateControlsSync0()
		{
			if (_bUpdateRecursive)
			{
				return;
			}
			_bUpdateRecursive = true;
			if (_ckbDCEnable.Checked)
			{
				if (sSync0CycleFactor == "")
				{
					_rbSync0UserDefined.Checked = true;
					// A user-defined Sync0 time of 0 is seeded from the master cycle time.
					if (decSync0CylceTime == 0)
					{
						Decimal.TryParse(_tbCycleTime.Text, out decSync0CylceTime);
					}
				}
				else
				{
					_rbSync0UnitCycle.Checked = true;
					char[] sep = new char[1];
					sep[0] = ' ';
					string[] arTime = sSync0CycleFactor.Split(sep, 2);
					if (arTime != null)
					{
						int i0;
						int i1;
						int.TryParse(_tbCycleTime.Text, out i0);
						int.TryParse(arTime[1], out i1);
						if (arTime[0] == "x")
						{
							decSync0CylceTime = i0 * i1;
						}
						else
						{
							if (i1 != 0)
							{
								decSync0CylceTime = (decimal)i0 / (decimal)i1;
							}
						}
					}
				}
				// Assigning the value raises TextChanged, whose handler copies it back into the
				// buffer; outside reloads the page is also marked dirty here.
				if (_numCycleTimeSync0.Value != decSync0CylceTime)
				{
					_numCycleTimeSync0.Value = decSync0CylceTime;
					if (!_bReloadActive)
						SetProjectChange();
				}
				if (_rbSync0UserDefined.Checked && _ckbExpert.Checked)
				{
					_numCycleTimeSync0.Enabled = true;
				}
				else
				{
					_numCycleTimeSync0.Enabled = false;
				}
				_cbSync0UnitCycle.Text = sSync0CycleFactor;
			}
			else
			{
				_numCycleTimeSync0.Enabled = false;
				_numCycleTimeSync0.Text = "";
				_cbSync0UnitCycle.Text = "";
			}

			// A shift factor derives the shift time from the Sync0 cycle time, so 4000 with 'x 2'
			// gives 8000, and such a shift time is not editable.
			if (!string.IsNullOrEmpty(sSync0ShiftFactor))
			{
				char[] sep = new char[1];
				sep[0] = ' ';
				string[] arTime = sSync0ShiftFactor.Split(sep, 2);
				if (arTime != null)
				{
					int i1;
					int.TryParse(arTime[1], out i1);
					if (arTime[0] == "x")
					{
						_numShiftTime0.Value = decSync0CylceTime * i1;
					}
					else
					{
						if (i1 != 0)
						{
							_numShiftTime0.Value = decSync0CylceTime / i1;
						}
					}
				}
			}

			// Each control needs every level above it: DC on, Sync0 on, expert mode, and for the
			// combo also the unit-cycle radio button.
			_ckBSync0.Enabled = _ckbDCEnable.Checked;
			_numShiftTime0.Enabled = _ckbDCEnable.Checked && _ckBSync0.Checked && (string.IsNullOrEmpty(sSync0ShiftFactor));
			_rbSync0UnitCycle.Enabled = _ckbExpert.Checked && _ckbDCEnable.Checked && _ckBSync0.Checked;
			_rbSync0UserDefined.Enabled = _ckbExpert.Checked && _ckbDCEnable.Checked && _ckBSync0.Checked;
			_cbSync0UnitCycle.Enabled = _ckbExpert.Checked && _ckbDCEnable.Checked && _ckBSync0.Checked && _rbSync0UnitCycle.Checked;
			_ckbInputBased.Enabled = _ckbExpert.Checked && _ckbDCEnable.Checked && _ckBSync0.Checked;

			_bUpdateRecursive = false;
		}

		/// <summary>
		/// It mirrors UpdateControlsSync0, except that a multiplier scales the Sync0 cycle time and
		/// a divisor divides the master cycle time. Sync0 2000 with 'x 3' gives 6000; master 1000
		/// with '/ 2' gives 500.
		/// </summary>
		private void UpdateControlsSync1()
		{
			if (_bUpdateRecursive)
			{
				return;
			}
			_bUpdateRecursive = true;
			if (_ckbDCEnable.Checked)
			{
				if (sSync1CycleFactor == "")
				{
					_rbSync1UserDefined.Checked = true;
					if (decSync1CycleTime == 0)
					{
						Decimal.TryParse(_tbCycleTime.Text, out decSync1CycleTime);
					}
				}
				else
				{
					_rbSync1UnitCycle.Checked = true;
					char[] sep = new char[1];
					sep[0] = ' ';
					string[] arTime = sSync1CycleFactor.Split(sep, 2);
					if (arTime != null)
					{
						int i1;
						int.TryParse(arTime[1], out i1);
						if (arTime[0] == "x")
						{
							decSync1CycleTime = decSync0CylceTime * i1;
						}
						else
						{
							if (i1 != 0)
							{
								decimal dCycleTime;
								Decimal.TryParse(_tbCycleTime.Text, out dCycleTime);
								decSync1CycleTime = dCycleTime / i1;
							}
						}
					}
				}
				if (_numCycleTimeSync1.Value != decSync1CycleTime)
				{
					_numCycleTimeSync1.Value = decSync1CycleTime;
					if (!_bReloadActive)
						SetProjectChange();
				}
				if (_rbSync1UserDefined.Checked && _ckbExpert.Checked)
				{
					_numCycleTimeSync1.Enabled = true;
				}
				else
				{
					_numCycleTimeSync1.Enabled = false;
				}
				_cbSync1UnitCycle.Text = sSync1CycleFactor;
			}
			else
			{
				_numCycleTimeSync1.Enabled = false;
				_numCycleTimeSync1.Text = "";
				_cbSync1UnitCycle.Text = "";
			}

			// Sync1 shift factors scale the value shown in the Sync1 cycle box rather than the
			// buffered field.
			if (!string.IsNullOrEmpty(sSync1ShiftFactor))
			{
				char[] sep = new char[1];
				sep[0] = ' ';
				string[] arTime = sSync1ShiftFactor.Split(sep, 2);
				if (arTime != null)
				{
					int i1;
					int.TryParse(arTime[1], out i1);
					if (arTime[0] == "x")
					{
						_numShiftTime1.Value = _numCycleTimeSync1.Value * i1;
					}
					else
					{
						if (i1 != 0)
						{
							_numShiftTime1.Value = _numCycleTimeSync1.Value / i1;
						}
					}
				}
			}

			_ckbSync1.Enabled = _ckbDCEnable.Checked;
			_numShiftTime1.Enabled = _ckbDCEnable.Checked && _ckbSync1.Checked && (string.IsNullOrEmpty(sSync1ShiftFactor));
			_rbSync1UnitCycle.Enabled = _ckbExpert.Checked && _ckbDCEnable.Checked && _ckbSync1.Checked;
			_rbSync1UserDefined.Enabled = _ckbExpert.Checked && _ckbDCEnable.Checked && _ckbSync1.Checked;
			_cbSync1UnitCycle.Enabled = _ckbExpert.Checked && _ckbDCEnable.Checked && _ckbSync1.Checked && _rbSync1UnitCycle.Checked;

			_bUpdateRecursive = false;
		}

		/// <summary>
		/// It rebuilds the preset list and selects the preset that matches the current controls.
		/// Matching continues until the stored _iSelectedDCSetting is reached, so the stored preset
		/// is chosen when it matches; otherwise the last matching preset is chosen. Exceptions are
		/// traced.
		/// </summary>
		private void ShowDcComboBox()
		{
			try
			{
				_cbSelectDC.Items.Clear();
				bool bFoundEntry = false;
				bool bUserDefined = false;
				bool bSelectedEntryFound = false;
				foreach (DistributedClockItem dcSetting in _dcsettings)
				{
					bool b = true;
					int i = _cbSelectDC.Items.Add(dcSetting.stDescription);
					// Comparisons stop once a match exists and the stored preset has been matched.
					if ((bUserDefined == false) || (bSelectedEntryFound == false))
					{
						// A preset fails the Sync0 check in four cases: its factor differs or
						// user-defined mode is on; its absolute time (factor / 1000) differs from
						// the current cycle time; it has no shift factor and its shift time / 1000
						// differs from the shift box; or its input-based flag differs.
						if (_ckBSync0.Checked)
						{
							string sync0Cycle = string.Empty;
							if (dcSetting.bSync0FactorSpecified)
							{
								if (dcSetting.iSync0Factor == 0)
								{
									int i0 = dcSetting.iCycleTimeSync0Factor;
									if (i0 >= 0)
										sync0Cycle = "x " + i0;
									else
										sync0Cycle = "/ " + (-1 * i0);
								}
								else
								{
									if (dcSetting.iCycleTimeSync0Factor == 0)
										sync0Cycle = "x 1";
									else
										sync0Cycle = "x " + dcSetting.iSync0Factor;
								}
							}

							int i1 = (Int32)_numShiftTime0.Value;
							if ((((sync0Cycle != sSync0CycleFactor) || (_rbSync0UserDefined.Checked == true)) && ((dcSetting.bSync0FactorSpecified == true) && (dcSetting.iCycleTimeSync0Factor != 0))) ||
								((((dcSetting.iCycleTimeSync0Factor == 0) && (dcSetting.bSync0FactorSpecified == true)) && ((((decimal)dcSetting.iSync0Factor) / 1000) != decSync0CylceTime)) ||
									(((i1 != (dcSetting.iShiftTimeSync0 / 1000)) && (dcSetting.bShiftTime0FactorSpecified == false))
									|| (dcSetting.bShiftTimeSync0InputBase != _ckbInputBased.Checked))))
								b = false;
						}
						if (_ckbSync1.Checked)
						{
							string sync1Cycle = string.Empty;
							if (dcSetting.iSync1Factor == 0)
							{
								int i0 = dcSetting.iCycleTimeSync1Factor;
								if (i0 >= 0)
									sync1Cycle = "x " + i0;
								else
									sync1Cycle = "/ " + (-1 * i0);
							}
							else
							{
								if (dcSetting.iCycleTimeSync1Factor == 0)
									sync1Cycle = "x 1";
								else
									sync1Cycle = "x " + dcSetting.iSync1Factor;
							}

							int i1 = (Int32)_numShiftTime1.Value;
							uint ui1;
							// The Sync1 cycle time is compared scaled by 1000, so 2.5 becomes 2500
							// and is checked against the preset's absolute value when no factor is
							// specified.
							ui1 = (uint)(_numCycleTimeSync1.Value * 1000);

							if (((sync1Cycle != sSync1CycleFactor || _rbSync1UserDefined.Checked == true) && ((dcSetting.bSync1FactorSpecified == true) && (dcSetting.iCycleTimeSync1Factor != 0))) ||
								(((dcSetting.bSync1FactorSpecified == false) && ((long)ui1 != dcSetting.iSync1Factor && dcSetting.iSync1Factor != 0)) || ((i1 != (dcSetting.iShiftTimeSync1 / 1000)) && (dcSetting.bShiftTime1FactorSpecified == false)))
								)
								b = false;

						}
						// Setting SelectedIndex would run _cbSelectDC_SelectedIndexChanged and
						// apply the preset again, so _bReloadActive is raised around it.
						bool bReloadActive = _bReloadActive;
						try
						{
							_bReloadActive = true;
							if (((dcSetting.bDCEnabled == _ckbDCEnable.Checked) &&
								(dcSetting.bSync0Enabled == _ckBSync0.Checked) &&
								(dcSetting.bSync1Enabled == _ckbSync1.Checked))
								&& b)
							{
								// A match removes the user-defined entry so only real presets
								// remain.
								if (bSelectedEntryFound == false)
								{
									string item = Strings.UserDefinedDCSettings;
									if (_cbSelectDC.Items.Contains(item) == true)
										_cbSelectDC.Items.Remove(item);

									_cbSelectDC.SelectedIndex = i;
									bFoundEntry = true;
									bUserDefined = true;
								}

								if (i == _iSelectedDCSetting)
									bSelectedEntryFound = true;
							}
						}
						finally
						{
							_bReloadActive = bReloadActive;
						}
					}
				}
				// When no preset matched and the list is non-empty or the combo is enabled, the
				// user-defined entry is added once and selected. Outside a reload, selecting it
				// runs the selection handler, which finds no preset with that text and only marks
				// the page dirty.
				if (((bFoundEntry == false) && (_cbSelectDC.Items.Count > 0)) || ((bUserDefined == false) && (_cbSelectDC.Enabled == true)))
				{
					string item = Strings.UserDefinedDCSettings;
					if (_cbSelectDC.Items.Contains(item) == false)
						_cbSelectDC.Items.Add(item);

					_cbSelectDC.SelectedItem = item;
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.Message);
			}
		}
		/// <summary>
		/// It marks pending changes for Save and requests the connector for modification; the
		/// returned connector is not used.
		/// </summary>
		private void SetProjectChange()
		{
			_bChange = true;
			_ParentFrame.GetConnector(ConnectorId, true);
		}

		/// <summary>
		/// Toggling DC refreshes both sync groups and the preset selection.
		/// </summary>
		private void _ckbDCEnable_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			SetProjectChange();
			UpdateControlsSync0();
			UpdateControlsSync1();
			ShowDcComboBox();
		}

		private void _ckBSync0_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			SetProjectChange();
			UpdateControlsSync0();
			ShowDcComboBox();
		}

		/// <summary>
		/// Switching to unit-cycle mode starts from the default factor when none is set.
		/// </summary>
		private void _rbSync0UnitCycle_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			if (_rbSync0UnitCycle.Checked)
			{
				if (sSync0CycleFactor == "")
				{
					sSync0CycleFactor = ETCConstants.ETC_DEFAULTSYNC0FACTOR.Replace("'", "");
				}
				_cbSync0UnitCycle.Text = sSync0CycleFactor;
				SetProjectChange();
				UpdateControlsSync0();
				ShowDcComboBox();
			}
		}

		/// <summary>
		/// The Sync0 factor also feeds the Sync1 multiplier, so both groups are refreshed.
		/// </summary>
		private void _cbSync0UnitCycle_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			if (_cbSync0UnitCycle.SelectedIndex >= 0)
			{
				sSync0CycleFactor = _cbSync0UnitCycle.Items[_cbSync0UnitCycle.SelectedIndex].ToString();
				SetProjectChange();
				UpdateControlsSync0();
				UpdateControlsSync1();
				ShowDcComboBox();
			}
		}

		/// <summary>
		/// User-defined mode drops both the cycle factor and the shift factor so the times become
		/// directly editable.
		/// </summary>
		private void _rbSync0UserDefined_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			if (_rbSync0UserDefined.Checked)
			{
				sSync0CycleFactor = "";
				sSync0ShiftFactor = string.Empty;
				_cbSync0UnitCycle.Text = sSync0CycleFactor;
				SetProjectChange();
				UpdateControlsSync0();
				ShowDcComboBox();
			}
		}

		/// <summary>
		/// It copies the typed value into the buffer that Save and preset matching use; exceptions
		/// are traced.
		/// </summary>
		private void _tbCycleTimeSync0_TextChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			try
			{
				decSync0CylceTime = _numCycleTimeSync0.Value;
				SetProjectChange();
				ShowDcComboBox();
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.Message);
			}
		}

		/// <summary>
		/// It checks a slave's sync settings against its master's cycle time without any page. If
		/// the check fails, the object is opened for modification and ETCHelper.UpdateSlaveData
		/// recalculates it; the finally block hands it back with the modified flag. bResult becomes
		/// false only where the master connector was found, so slave is set in that branch.
		/// </summary>
		public static void CheckData(Guid guidSlave, int nProjectHandle)
		{
			bool bResult = true;
			IConnector slave = null;

			IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidSlave);
			if (metaObj != null)
			{
				IDeviceObject dev = (IDeviceObject)metaObj.Object;
				if (dev.Connectors.Count > 0)
				{
					IConnector con = dev.Connectors[0];
					slave = ETCHelper.GetConnectorMaster(guidSlave, nProjectHandle);
					if (con != null && slave != null)
					{
						if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_SYNC0CYCLETIME) && slave.HostParameterSet.Contains((uint)ETCConstants.ETC_MASTER_CYCLETIME))
						{
							string stTmp = slave.HostParameterSet.GetParameter((uint)ETCConstants.ETC_MASTER_CYCLETIME).Value;
							int.TryParse(stTmp, out int i);
							bResult = ETCHelper.CalcSyncSettings(con, i, true);
						}
						else if (con.ModuleType == 68)
							bResult = false;
					}
				}
			}
			if (!bResult)
			{
				bool bModified = false;
				try
				{
					metaObj = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidSlave);
					if (metaObj != null)
					{
						IDeviceObject dev = (IDeviceObject)metaObj.Object;
						int i = 0;
						if (slave.HostParameterSet.Contains((uint)ETCConstants.ETC_MASTER_CYCLETIME))
						{
							string stCylceTime = slave.HostParameterSet.GetParameter((uint)ETCConstants.ETC_MASTER_CYCLETIME).Value;
							int.TryParse(stCylceTime, out i);
						}

						bModified = ETCHelper.UpdateSlaveData(dev.Connectors[0], i);
					}
					// This return still runs the finally block that hands the object back.
					return;
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex.Message);
				}
				finally
				{
					if (metaObj != null && metaObj.IsToModify)
						APEnvironment.ObjectMgr.SetObject(metaObj, bModified, null);
				}
			}
		}

		/// <summary>
		/// Turning expert mode on stores the flag with download off; turning it off removes the
		/// flag. The ID-check and timeout parameters are created in the General section on first
		/// use, with the current control values, and stay when expert mode is switched off.
		/// </summary>
		private void _ckbExpert_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			IConnector con = _ParentFrame.GetConnector(ConnectorId, true);
			if (con != null)
			{
				if (_ckbExpert.Checked)
				{
					IParameter param;
					if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_EXPERTSETTINGS))
					{
						param = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_EXPERTSETTINGS);

					}
					else
					{
						param = con.HostParameterSet.AddParameter((uint)ETCConstants.ETC_EXPERTSETTINGS, "EnableExpertSettings", AccessRight.NoAccess, AccessRight.NoAccess, ChannelType.Both, ETCConstants.ETC_IECTYPE_BOOL);
					}
					if (param != null)
					{
						((IDataElement)param).Value = _ckbExpert.Checked.ToString();
						if (param is IParameter4)
						{
							(param as IParameter4).SetDownload(false);
						}
					}
				}
				else
				{
					if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_EXPERTSETTINGS))
					{

						con.HostParameterSet.RemoveParameter((uint)ETCConstants.ETC_EXPERTSETTINGS);
					}
				}

				IParameterSet2 paramSet = null;
				IStringTable stringTable = null;
				try
				{
					paramSet = (IParameterSet2)con.HostParameterSet;
					stringTable = paramSet.StringTable;
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex.Message);
				}
				IParameterSection2 paramSection = SectionHelper.GetOrCreateSection(paramSet, null, "General");

				if (paramSection != null)
				{
					IStringRef emptyDescentry = stringTable.CreateStringRef("", "", "");

					if (!con.HostParameterSet.Contains((uint)ETCConstants.ETC_CHECKPRODUCTID))
					{
						IStringRef description = stringTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_PRODUCTCODECHECK);
						IParameter param = paramSet.AddParameter((uint)ETCConstants.ETC_CHECKPRODUCTID, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_BOOL, paramSection);
						if (param != null)
						{
							((IDataElement)param).Value = _ckbProductID.Checked.ToString();
						}
					}
					if (!con.HostParameterSet.Contains((uint)ETCConstants.ETC_CHECKVENDORID))
					{
						IStringRef description = stringTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_VENDORCODECHECK);
						IParameter param = paramSet.AddParameter((uint)ETCConstants.ETC_CHECKVENDORID, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_BOOL, paramSection);
						if (param != null)
						{
							((IDataElement)param).Value = _ckbVendorID.Checked.ToString();
						}
					}
					if (!con.HostParameterSet.Contains((uint)ETCConstants.ETC_SDOTIMEOUT))
					{
						IStringRef description = stringTable.CreateStringRef("", "", "Timeout SDO Access");
						IParameter param = paramSet.AddParameter((uint)ETCConstants.ETC_SDOTIMEOUT, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_DWORD, paramSection);
						if (param != null)
						{
							((IDataElement)param).Value = _numSDOAccess.Value.ToString();
						}
					}
					if (!con.HostParameterSet.Contains((uint)ETCConstants.ETC_INITPREOPTIMEOUT))
					{
						IStringRef description = stringTable.CreateStringRef("", "", "Timeout Init to Preop");
						IParameter param = paramSet.AddParameter((uint)ETCConstants.ETC_INITPREOPTIMEOUT, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_DWORD, paramSection);
						if (param != null)
						{
							((IDataElement)param).Value = _numInitPreop.Value.ToString();
						}
					}
					if (!con.HostParameterSet.Contains((uint)ETCConstants.ETC_PREOPOPTIMEOUT))
					{
						IStringRef description = stringTable.CreateStringRef("", "", "Timeout Preop to Safeop");
						IParameter param = paramSet.AddParameter((uint)ETCConstants.ETC_PREOPOPTIMEOUT, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_DWORD, paramSection);
						if (param != null)
						{
							((IDataElement)param).Value = _numPreopSafe.Value.ToString();
						}
					}
				}

				// The frame is asked to rebuild its pages for this editor before the page
				// refreshes its own sections.
				if (Editor != null && ConnectorEditorFrame is IParameterSetEditorFrame2)
					((IParameterSetEditorFrame2)ConnectorEditorFrame).UpdatePages(Editor);

				ShowExpertSettings();
				ShowAliasAddress();
			}
		}

		/// <summary>
		/// This handler and the three timeout handlers below write only to an existing parameter;
		/// the parameters are created when expert mode is switched on.
		/// </summary>
		private void _ckbVendorID_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			IConnector con = _ParentFrame.GetConnector(ConnectorId, true);
			if (con != null && con.HostParameterSet.Contains((uint)ETCConstants.ETC_CHECKVENDORID))
			{
				((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_CHECKVENDORID)).Value = _ckbVendorID.Checked.ToString();
			}
		}

		private void _ckbProductID_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			IConnector con = _ParentFrame.GetConnector(ConnectorId, true);
			if (con != null && con.HostParameterSet.Contains((uint)ETCConstants.ETC_CHECKPRODUCTID))
			{
				((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_CHECKPRODUCTID)).Value = _ckbProductID.Checked.ToString();
			}
		}

		private void _numSDOAccess_ValueChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;
			IConnector con = _ParentFrame.GetConnector(ConnectorId, true);
			if (con != null && con.HostParameterSet.Contains((uint)ETCConstants.ETC_SDOTIMEOUT))
			{
				((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_SDOTIMEOUT)).Value = _numSDOAccess.Value.ToString();
			}
		}

		private void _numInitPreop_ValueChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			IConnector con = _ParentFrame.GetConnector(ConnectorId, true);
			if (con != null && con.HostParameterSet.Contains((uint)ETCConstants.ETC_INITPREOPTIMEOUT))
			{
				((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_INITPREOPTIMEOUT)).Value = _numInitPreop.Value.ToString();
			}
		}

		private void _numPreopSafe_ValueChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			IConnector con = _ParentFrame.GetConnector(ConnectorId, true);
			if (con != null && con.HostParameterSet.Contains((uint)ETCConstants.ETC_PREOPOPTIMEOUT))
			{
				((IDataElement)con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_PREOPOPTIMEOUT)).Value = _numPreopSafe.Value.ToString();
			}
		}

		private void _ckbSync1_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			SetProjectChange();
			UpdateControlsSync1();
			ShowDcComboBox();
		}

		/// <summary>
		/// Like Sync0, an empty factor is replaced by the default Sync0 factor constant.
		/// </summary>
		private void _rbSync1UnitCycle_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			if (_rbSync1UnitCycle.Checked)
			{
				if (sSync1CycleFactor == "")
				{
					sSync1CycleFactor = ETCConstants.ETC_DEFAULTSYNC0FACTOR.Replace("'", "");
				}
				_cbSync1UnitCycle.Text = sSync1CycleFactor;
				SetProjectChange();
				UpdateControlsSync1();
				ShowDcComboBox();
			}
		}

		private void _rbSync1UserDefined_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;
			if (_rbSync1UserDefined.Checked)
			{
				sSync1CycleFactor = "";
				sSync1ShiftFactor = string.Empty;
				_cbSync1UnitCycle.Text = sSync1CycleFactor;
				SetProjectChange();
				UpdateControlsSync1();
				ShowDcComboBox();
			}
		}

		private void _cbSync1UnitCycle_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			if (_cbSync1UnitCycle.SelectedIndex >= 0)
			{
				sSync1CycleFactor = _cbSync1UnitCycle.Items[_cbSync1UnitCycle.SelectedIndex].ToString();
				SetProjectChange();
				UpdateControlsSync1();
				ShowDcComboBox();
			}
		}

		/// <summary>
		/// Sync1 is accepted only as a non-zero value whose remainder modulo the Sync0 time is at
		/// most 1: with Sync0 at 1000, 3000 passes and 2500 (remainder 500) fails. A Sync0 time of
		/// 0 makes the decimal remainder throw DivideByZeroException, which is traced. A rejected
		/// value keeps the old buffer and does not mark the page dirty.
		/// </summary>
		private void _tbCycleTimeSync1_TextChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			try
			{
				if (((_numCycleTimeSync1.Value % (decSync0CylceTime)) > 1) || (_numCycleTimeSync1.Value == 0))
				{
					errorProvider.SetError(_numCycleTimeSync1, Strings.Error_Value_not_allowed);
					return;
				}

				errorProvider.SetError(_numCycleTimeSync1, null);
				decSync1CycleTime = _numCycleTimeSync1.Value;
				ShowDcComboBox();
				SetProjectChange();
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.Message);
			}
		}

		/// <summary>
		/// It reassigns PDOs to sync managers for a preset that lists oversampling data. The
		/// current PDO list is loaded and, unless all PDO items are saved, merged with the
		/// description's list. The result is written back per item or all at once.
		/// </summary>
		private void ChangeOversamplingData(DistributedClockItem dcSetting)
		{
			if (dcSetting.liSm.Count == 0)
				return;

			ArrayList ALPdoList = new ArrayList();
			LoadSavePDOData loadSavePDOData = new LoadSavePDOData(Editor.XmlHelper);
			IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);

			loadSavePDOData.LoadDataFromConfig(ALPdoList, con);
			if (!LoadSavePDOData.CheckSaveAllPdoItems(con))
				ALPdoList = Editor.XmlHelper.MergePdoList(Editor.XmlHelper.CreatePdoListFromXML(), ALPdoList);

			ETCStructSyncChannel[] syncman;
			syncman = SyncManager.GetSyncManagersFromDevice(con);
			int i = 0;
			ArrayList almitems = new ArrayList();
			ArrayList alpitems = new ArrayList();
			almitems.Clear();
			alpitems.Clear();
			// It records the positions of output and input process-data sync managers, which
			// SetExcpectedSyncMan uses for RX and TX PDOs.
			foreach (ETCStructSyncChannel p in syncman)
			{
				if ((p.byType == (byte)ETCConstants.SYNC_MANAGER_TYPE.PROCESS_DATA_WRITE) || (p.byType == (byte)ETCConstants.SYNC_MANAGER_TYPE.PROCESS_DATA_WRITE_EX))
				{
					almitems.Add(i);
				}
				if ((p.byType == (byte)ETCConstants.SYNC_MANAGER_TYPE.PROCESS_DATA_READ) || (p.byType == (byte)ETCConstants.SYNC_MANAGER_TYPE.PROCESS_DATA_READ_EX))
				{
					alpitems.Add(i);
				}
				i++;
			}

			try
			{
				bool bSaveAllPdoItems = LoadSavePDOData.CheckSaveAllPdoItems(con);

				// Updates are batched when the parameter set supports it, and EndUpdate runs in
				// finally.
				if (con.HostParameterSet is IParameterSet5)
					(con.HostParameterSet as IParameterSet5).BeginUpdate();

				loadSavePDOData.SetExcpectedSyncMan(ALPdoList, PDOTYPE.RX, almitems);
				loadSavePDOData.SetExcpectedSyncMan(ALPdoList, PDOTYPE.TX, alpitems);
				foreach (PDOITEM item in ALPdoList)
				{
					// A PDO stays unassigned (-1) unless one of the preset's sync managers covers
					// its index. With iPdo 0x1A00 and a factor of 4 the range is 0x1A00..0x1A03; a
					// factor of -1 matches only the exact index.
					item.iSm = -1;
					foreach (DistributedClockSm sm in dcSetting.liSm)
					{
						foreach (DistributedClockSmPdo smPdo in sm.liSmPdo)
						{
							if ((((long)(ulong)item.uiIndex >= smPdo.iPdo) && ((long)(ulong)item.uiIndex < smPdo.iPdo + smPdo.iPdoOsFac)) ||
								((smPdo.iPdoOsFac == -1) && ((long)(ulong)item.uiIndex == smPdo.iPdo)))
							{
								item.iSm = item.iExpectedSm;
							}
						}
					}
					if (bSaveAllPdoItems)
					{
						loadSavePDOData.SaveMappingToConfig(ALPdoList, item, con);
					}
				}

				if (!bSaveAllPdoItems)
					loadSavePDOData.SaveAllPdos(con, ALPdoList);
			}
			finally
			{
				if (con.HostParameterSet is IParameterSet5)
					(con.HostParameterSet as IParameterSet5).EndUpdate();
			}
		}
		/// <summary>
		/// It finds the preset by its description text and copies it into the controls under
		/// _bReloadActive, then recalculates. The user-defined entry matches no preset and only
		/// marks the page dirty.
		/// </summary>
		private void _cbSelectDC_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			int i = 0;
			foreach (DistributedClockItem dcSetting in _dcsettings)
			{

				if (dcSetting.stDescription == _cbSelectDC.Text)
				{
					// The PDO assignment is changed before the controls so the mapping follows the
					// chosen preset.
					ChangeOversamplingData(dcSetting);

					try
					{
						_bReloadActive = true;

						_iSelectedDCSetting = i;
						_ckbDCEnable.Checked = dcSetting.bDCEnabled;
						_ckBSync0.Checked = dcSetting.bSync0Enabled;
						_ckbSync1.Checked = dcSetting.bSync1Enabled;
						_ckbCyclicUnit.Checked = (dcSetting.byCyclicUnitControl & 0x01) != 0;
						_ckbLatchUnit0.Checked = (dcSetting.byCyclicUnitControl & 0x10) != 0;
						_ckbLatchUnit1.Checked = (dcSetting.byCyclicUnitControl & 0x20) != 0;
						_rbSync1UnitCycle.Checked = true;
						_rbSync0UnitCycle.Checked = true;
						_ckbInputBased.Checked = dcSetting.bShiftTimeSync0InputBase;

						// In a Sync0 preset, a factor of 0 means a cycle-time multiplier or
						// divisor. A non-zero factor without multiplier is an absolute time
						// divided by 1000, so 62500 gives 62.5. Without a specified factor, the
						// absolute time is used only when Sync0 is on.
						if (dcSetting.bSync0FactorSpecified)
						{
							if (dcSetting.iSync0Factor == 0)
							{
								int i0 = dcSetting.iCycleTimeSync0Factor;
								if (i0 >= 0)
									sSync0CycleFactor = "x " + i0;
								else
									sSync0CycleFactor = "/ " + (-1 * i0);
								_cbSync0UnitCycle.Text = sSync0CycleFactor;
							}
							else
							{
								if (dcSetting.iCycleTimeSync0Factor == 0)
								{
									_rbSync0UserDefined.Checked = true;
									decSync0CylceTime = ((decimal)dcSetting.iSync0Factor) / 1000;
									_numCycleTimeSync0.Value = decSync0CylceTime;
									sSync0CycleFactor = string.Empty;
								}
								else
									_cbSync0UnitCycle.Text = "x " + dcSetting.iSync0Factor;
							}
						}
						else
						{
							// shifttime based values copied to task config are in nanoseconds
							// usability with shifttime rounded values in milliseconds
							if (_ckBSync0.Checked)
							{
								_rbSync0UserDefined.Checked = true;
								sSync0CycleFactor = string.Empty;
								decSync0CylceTime = ((decimal)dcSetting.iSync0Factor) / 1000;
								if (decSync0CylceTime >= _numCycleTimeSync0.Minimum && decSync0CylceTime <= _numCycleTimeSync0.Maximum)
								{
									_numCycleTimeSync0.Value = decSync0CylceTime;
								}
							}
						}

						// Sync1 absolute times use integer division by 1000, so 2500 becomes 2.
						if (dcSetting.bSync1FactorSpecified)
						{
							if (dcSetting.iSync1Factor == 0)
							{
								int i1 = dcSetting.iCycleTimeSync1Factor;
								if (i1 > 0)
									sSync1CycleFactor = "x " + i1;
								else
									sSync1CycleFactor = "/ " + (-1 * i1);
								_cbSync1UnitCycle.Text = sSync1CycleFactor;
							}
							else
							{
								if (dcSetting.iCycleTimeSync1Factor == 0)
								{
									_rbSync1UserDefined.Checked = true;
									sSync1CycleFactor = string.Empty;
									_numCycleTimeSync1.Text = (dcSetting.iSync1Factor / 1000).ToString();
								}
								else
									_cbSync1UnitCycle.Text = "x " + dcSetting.iSync1Factor;
							}
						}
						else
						{
							if (_ckbSync1.Checked)
							{
								_rbSync1UserDefined.Checked = true;
								sSync1CycleFactor = string.Empty;
								int i1 = (dcSetting.iSync1Factor / 1000);
								if (i1 >= _numCycleTimeSync1.Minimum && i1 <= _numCycleTimeSync1.Maximum)
								{
									_numCycleTimeSync1.Value = i1;
								}
							}
						}

						// Shift times without a factor are divided by 1000 and kept only within
						// range. With a factor, the factor text is rebuilt and
						// UpdateControlsSync0/1 derive the shift box.
						if (!dcSetting.bShiftTime0FactorSpecified)
						{
							int i0 = (dcSetting.iShiftTimeSync0 / 1000);
							if (i0 >= _numShiftTime0.Minimum && i0 <= _numShiftTime0.Maximum)
							{
								_numShiftTime0.Value = i0;
							}
							sSync0ShiftFactor = string.Empty;
						}
						else
						{
							int i1 = dcSetting.iShiftTimeSync0Factor;
							if (i1 > 0)
								sSync0ShiftFactor = "x " + i1;
							else
								sSync0ShiftFactor = "/ " + (-1 * i1);
						}

						if (!dcSetting.bShiftTime1FactorSpecified)
						{
							int i1 = (dcSetting.iShiftTimeSync1 / 1000);
							if (i1 >= _numShiftTime1.Minimum && i1 <= _numShiftTime1.Maximum)
							{
								_numShiftTime1.Value = i1;
							}
							sSync1ShiftFactor = string.Empty;
						}
						else
						{
							int i1 = dcSetting.iShiftTimeSync1Factor;
							if (i1 > 0)
								sSync1ShiftFactor = "x " + i1;
							else
								sSync1ShiftFactor = "/ " + (-1 * i1);
						}
					}
					finally
					{
						_bReloadActive = false;
					}
					// With _bReloadActive cleared, the recalculation and the Sync1 validation run
					// normally and can mark the page dirty.
					UpdateControlsSync0();
					UpdateControlsSync1();
					ShowDcComboBox();
					_tbCycleTimeSync1_TextChanged(sender, e);
				}
				i++;
			}
			SetProjectChange();
		}

		/// <summary>
		/// Shift edits are not buffered, because Save reads both shift boxes directly.
		/// </summary>
		private void _tbShiftTime_TextChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			SetProjectChange();
			ShowDcComboBox();
		}

		public string PageIdentifier
		{
			get { return "EthercatSlaveEditorPage"; }
		}

		/// <summary>
		/// The latch radio states are refreshed even during reloads. Outside reloads, the three
		/// flags are OR-ed into the cyclic unit control byte, which is written at once and created
		/// when missing.
		/// </summary>
		private void _ckbCyclicUnit_CheckedChanged(object sender, EventArgs e)
		{
			DoLatchControls();
			if (_bReloadActive)
				return;

			IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
			if (con == null)
				return;

			IParameter param;
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_CYCLICUNITCONTROL))
			{
				param = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_CYCLICUNITCONTROL);
			}
			else
			{
				param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_CYCLICUNITCONTROL, ETCConstants.ETC_NAME_DC_CYCLICUNITCONTROL, ETCConstants.ETC_IECTYPE_BYTE);
			}
			if (param != null)
			{
				byte byInt = 0;
				if (_ckbCyclicUnit.Checked)
				{
					byInt = (byte)(byInt | (byte)ETCConstants.CYCLIC_UNIT_CONTROL.CUC_CYCLIC_UNIT_CONTROL);
				}
				if (_ckbLatchUnit0.Checked)
				{
					byInt = (byte)(byInt | (byte)ETCConstants.CYCLIC_UNIT_CONTROL.CUC_LATCHUNIT_0_CONTROL);
				}
				if (_ckbLatchUnit1.Checked)
				{
					byInt = (byte)(byInt | (byte)ETCConstants.CYCLIC_UNIT_CONTROL.CUC_LATCHUNIT_1_CONTROL);
				}
				((IDataElement)param).Value = byInt.ToString();
			}
		}

		/// <summary>
		/// It writes mode, ADO and alias at once. Disabled stores 0 with download off and ADO 0.
		/// The other modes turn download on and store 1, 2 or 3 with their ADO. The description's
		/// ADO is re-read only when switching into data-word mode, so a user-edited ADO survives
		/// later calls. The ADO is downloaded only in data-word mode, the alias in any enabled
		/// mode.
		/// </summary>
		private void Ident_Changed(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			IParameter possiblevalue = GetDeviceIdentModeParameter(true);
			if (possiblevalue != null)
			{
				if (_rbIdentDisabled.Checked)
				{
					possiblevalue.Value = "0";
					(possiblevalue as IParameter4).SetDownload(false);
					_numAdo.Value = 0;
				}
				else
				{
					(possiblevalue as IParameter4).SetDownload(true);
					if (_rbStationAlias.Checked)
					{
						possiblevalue.Value = "1";
						_numAdo.Value = ETCConstants.ETC_AL_ADO_REG0012;
					}
					if (_rbExplicitDevice.Checked)
					{
						possiblevalue.Value = "2";
						_numAdo.Value = ETCConstants.ETC_AL_ADO_REG0134;
					}
					if (_rbDataWord.Checked)
					{
						if (possiblevalue.Value != "3")
						{
							ushort w;
							string stIdentado = Editor.XmlHelper.IdentificationAdo.ToUpperInvariant();
							if (stIdentado.Contains("#X"))
							{
								stIdentado = stIdentado.Replace("#X", "");
								ushort.TryParse(stIdentado, System.Globalization.NumberStyles.HexNumber, null, out w);
							}
							else
							{
								ushort.TryParse(stIdentado, out w);
							}
							try
							{
								_numAdo.Value = w;

							}
							catch (Exception ex)
							{
								Trace.TraceError(ex.Message);
							}
						}
						possiblevalue.Value = "3";
					}
				}
			}

			IParameter param = GetDeviceIdentADOParameter(true);
			if (param != null)
			{
				param.Value = _numAdo.Value.ToString();
				(param as IParameter4).SetDownload(_rbDataWord.Checked);
			}
			param = GetDeviceIdentValueParameter(true);
			if (param != null)
			{
				param.Value = _numStationAlias.Value.ToString();
				(param as IParameter4).SetDownload(!_rbIdentDisabled.Checked);
			}
			ShowAliasAddress();
		}

		/// <summary>
		/// This get-or-create helper and the ones below share one pattern. Each returns the
		/// parameter when present. With bModify true it creates the parameter in the General
		/// section; otherwise it returns null.
		/// </summary>
		private IParameter GetDeviceIdentValueParameter(bool bModify)
		{
			IConnector con = ConnectorEditorFrame?.GetConnector(ConnectorId, bModify);
			if (con != null)
			{
				if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_STATIONALIAS))
				{
					return con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_STATIONALIAS);
				}
				else if (bModify)
				{
					IParameterSet2 paramSet = null;
					IStringTable stringTable = null;
					try
					{
						paramSet = (IParameterSet2)con.HostParameterSet;
						stringTable = paramSet.StringTable;
					}
					catch (Exception ex)
					{
						Trace.TraceError(ex.Message);
					}
					IParameterSection2 paramSection = SectionHelper.GetOrCreateSection(paramSet, null, "General");
					if (paramSection != null)
					{
						IStringRef emptyDescentry = stringTable.CreateStringRef("", "", "");
						IStringRef description = stringTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_STATIONALIAS);
						return paramSet.AddParameter((uint)ETCConstants.ETC_STATIONALIAS, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_WORD, paramSection);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The mode parameter is created with the type std:USINT, holding the values 0..3 that
		/// Ident_Changed writes.
		/// </summary>
		private IParameter GetDeviceIdentModeParameter(bool bModify)
		{
			IConnector con = ConnectorEditorFrame?.GetConnector(ConnectorId, bModify);
			if (con != null)
			{
				if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DEVICEIDENTMODE))
				{
					return con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DEVICEIDENTMODE);
				}
				else if (bModify)
				{
					IParameterSet2 paramSet = null;
					IStringTable stringTable = null;
					try
					{
						paramSet = (IParameterSet2)con.HostParameterSet;
						stringTable = paramSet.StringTable;
					}
					catch (Exception ex)
					{
						Trace.TraceError(ex.Message);
					}
					IParameterSection2 paramSection = SectionHelper.GetOrCreateSection(paramSet, null, "General");
					if (paramSection != null)
					{
						IStringRef emptyDescentry = stringTable.CreateStringRef("", "", "");
						IStringRef description = stringTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_DEVICEIDENTMODE);
						return paramSet.AddParameter((uint)ETCConstants.ETC_DEVICEIDENTMODE, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, "std:USINT", paramSection);
					}
				}
			}
			return null;
		}

		private IParameter GetDeviceIdentADOParameter(bool bModify)
		{
			IConnector con = ConnectorEditorFrame?.GetConnector(ConnectorId, bModify);
			if (con != null)
			{
				if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DEVICEIDENTADO))
				{
					return con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DEVICEIDENTADO);
				}
				else if (bModify)
				{
					IParameterSet2 paramSet = null;
					IStringTable stringTable = null;
					try
					{
						paramSet = (IParameterSet2)con.HostParameterSet;
						stringTable = paramSet.StringTable;
					}
					catch (Exception ex)
					{
						Trace.TraceError(ex.Message);
					}
					IParameterSection2 paramSection = SectionHelper.GetOrCreateSection(paramSet, null, "General");
					if (paramSection != null)
					{
						IStringRef emptyDescentry = stringTable.CreateStringRef("", "", "");
						IStringRef description = stringTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_DEVICEIDENTADO);
						return paramSet.AddParameter((uint)ETCConstants.ETC_DEVICEIDENTADO, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_UINT, paramSection);
					}
				}
			}
			return null;
		}

		private IParameter GetOptionalParameter(bool bModify)
		{
			IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, bModify);
			if (con != null)
			{
				if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_OPTIONAL))
				{
					return con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_OPTIONAL);
				}
				else if (bModify)
				{
					IParameterSet2 paramSet = null;
					IStringTable stringTable = null;
					try
					{
						paramSet = (IParameterSet2)con.HostParameterSet;
						stringTable = paramSet.StringTable;
					}
					catch (Exception ex)
					{
						Trace.TraceError(ex.Message);
					}
					IParameterSection2 paramSection = SectionHelper.GetOrCreateSection(paramSet, null, "General");
					if (paramSection != null)
					{
						IStringRef emptyDescentry = stringTable.CreateStringRef("", "", "");
						IStringRef description = stringTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_OPTIONAL);
						return paramSet.AddParameter((uint)ETCConstants.ETC_OPTIONAL, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_BOOL, paramSection);
					}
				}
			}
			return null;
		}

		private IParameter GetRegister400Parameter(bool bModify)
		{
			IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, bModify);
			if (con != null)
			{
				if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_WATCHDOG_REG0400))
				{
					return con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_WATCHDOG_REG0400);
				}
				else if (bModify)
				{
					IParameterSet2 paramSet = null;
					IStringTable stringTable = null;
					try
					{
						paramSet = (IParameterSet2)con.HostParameterSet;
						stringTable = paramSet.StringTable;
					}
					catch (Exception ex)
					{
						Trace.TraceError(ex.Message);
					}
					IParameterSection2 paramSection = SectionHelper.GetOrCreateSection(paramSet, null, "General");
					if (paramSection != null)
					{
						IStringRef emptyDescentry = stringTable.CreateStringRef("", "", "");
						IStringRef description = stringTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_WATCHDOG_REG0400);
						return paramSet.AddParameter((uint)ETCConstants.ETC_WATCHDOG_REG0400, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_WORD, paramSection);
					}
				}
			}
			return null;
		}

		private IParameter GetRegister410Parameter(bool bModify)
		{
			IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, bModify);
			if (con != null)
			{
				if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_WATCHDOG_REG0410))
				{
					return con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_WATCHDOG_REG0410);
				}
				else if (bModify)
				{
					IParameterSet2 paramSet = null;
					IStringTable stringTable = null;
					try
					{
						paramSet = (IParameterSet2)con.HostParameterSet;
						stringTable = paramSet.StringTable;
					}
					catch (Exception ex)
					{
						Trace.TraceError(ex.Message);
					}
					IParameterSection2 paramSection = SectionHelper.GetOrCreateSection(paramSet, null, "General");
					if (paramSection != null)
					{
						IStringRef emptyDescentry = stringTable.CreateStringRef("", "", "");
						IStringRef description = stringTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_WATCHDOG_REG0410);
						return paramSet.AddParameter((uint)ETCConstants.ETC_WATCHDOG_REG0410, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_WORD, paramSection);
					}
				}
			}
			return null;
		}


		private IParameter GetRegister420Parameter(bool bModify)
		{
			IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, bModify);
			if (con != null)
			{
				if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_WATCHDOG_REG0420))
				{
					return con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_WATCHDOG_REG0420);
				}
				else if (bModify)
				{
					IParameterSet2 paramSet = null;
					IStringTable stringTable = null;
					try
					{
						paramSet = (IParameterSet2)con.HostParameterSet;
						stringTable = paramSet.StringTable;
					}
					catch (Exception ex)
					{
						Trace.TraceError(ex.Message);
					}
					IParameterSection2 paramSection = SectionHelper.GetOrCreateSection(paramSet, null, "General");
					if (paramSection != null)
					{
						IStringRef emptyDescentry = stringTable.CreateStringRef("", "", "");
						IStringRef description = stringTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_WATCHDOG_REG0420);
						return paramSet.AddParameter((uint)ETCConstants.ETC_WATCHDOG_REG0420, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_WORD, paramSection);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// It stores the selected index of the revision combo as a byte.
		/// </summary>
		private IParameter GetCheckRevsionParameter(bool bModify)
		{
			IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, bModify);
			if (con == null)
				return null;

			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_CHECKREVISIONNBR))
				return con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_CHECKREVISIONNBR);
			else if (bModify)
			{
				IParameterSet2 paramSet = null;
				IStringTable stringTable = null;
				try
				{
					paramSet = (IParameterSet2)con.HostParameterSet;
					stringTable = paramSet.StringTable;
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex.Message);
				}
				IParameterSection2 paramSection = SectionHelper.GetOrCreateSection(paramSet, null, "General");
				if (paramSection != null)
				{
					IStringRef emptyDescentry = stringTable.CreateStringRef("", "", "");
					IStringRef description = stringTable.CreateStringRef("", "", ETCConstants.ETC_DESCR_REVISIONNBRCHECK);
					return paramSet.AddParameter((uint)ETCConstants.ETC_CHECKREVISIONNBR, description, emptyDescentry, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.Both, ETCConstants.ETC_IECTYPE_BYTE, paramSection);
				}
			}
			return null;
		}

		/// <summary>
		/// The input-based parameter exists only while the box is checked: checked writes 'True',
		/// unchecked removes the parameter.
		/// </summary>
		void SaveInputsBasedParameter(IConnector con)
		{
			if (con == null)
				return;

			if (_ckbInputBased.Checked)
			{
				IParameter result = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_SYNC0SHIFTINPUTBASED);
				if (result == null)
				{
					result = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_SYNC0SHIFTINPUTBASED, ETCConstants.ETC_NAME_DC_SYNC0SHIFTINPUTBASED, ETCConstants.ETC_IECTYPE_BOOL);
				}
				if (result != null)
				{
					((IDataElement)result).Value = true.ToString();
				}
			}
			else
			{
				con.HostParameterSet.RemoveParameter((uint)ETCConstants.ETC_DC_SYNC0SHIFTINPUTBASED);
			}
		}

		/// <summary>
		/// The optional flag also controls its own download. Clearing it while an identification
		/// mode is set switches to disabled, and that change reaches Ident_Changed, which stores
		/// mode 0.
		/// </summary>
		private void _ckbOptional_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bReloadActive)
			{
				IParameter4 param = GetOptionalParameter(true) as IParameter4;
				if (param != null)
				{
					param.SetDownload(_ckbOptional.Checked);
					param.Value = _ckbOptional.Checked.ToString();
				}
				if (_ckbOptional.Checked == false && _rbIdentDisabled.Checked == false)
				{

					_rbIdentDisabled.Checked = true;
				}

				ShowAliasAddress();
			}
		}


		/// <summary>
		/// It sends the station address and alias through the master's device object under a
		/// progress operation that cannot be aborted. Any exception is ignored and the progress is
		/// always finished.
		/// </summary>
		private void _btWriteEEprom_Click(object sender, EventArgs e)
		{
			try
			{
				IMetaObject metaObj = Editor.GetConnectorMaster()?.GetDeviceObject().MetaObject;
				if (metaObj != null)
				{
					_cb = APEnvironment.Engine.StartLengthyOperation();
					_cb.Abortable = false;
					_cb.NextTask(String.Empty, 1);

					if (APEnvironment.EthercatService.SendAliasAddressService(null, metaObj.ObjectGuid, (ushort)_numETCAdr.Value, false, (ushort)_numStationAlias.Value))
					{
						APEnvironment.MessageService.Information(Strings.MessageWriteEEprom, "MessageWriteEEprom", Array.Empty<object>());
					}
					else
					{
						APEnvironment.MessageService.Error(Strings.MessageWriteEEpromWatchdogExpired, "MessageWriteEEpromWatchdogExpired", Array.Empty<object>());
					}
				}
			}
			catch
			{
			}
			finally
			{
				_cb?.Finish();
				_cb = null;
			}
		}

		public bool HasOnlineMode { get { return false; } }

		/// <summary>
		/// Offline, the alias section is refreshed under _bReloadActive. Online, the write button
		/// is re-evaluated and every identification radio button is disabled.
		/// </summary>
		private void UpdateControlVisibility()
		{
			_panelDiagnosis.Visible = _bIsOnline;
			if (_bIsOnline == false)
			{
				bool bReloadActive = _bReloadActive;
				_bReloadActive = true;
				try
				{
					ShowAliasAddress();
				}
				finally
				{
					_bReloadActive = bReloadActive;
				}
			}
			else
			{
				ShowWriteButton();
				_rbDataWord.Enabled = (_bIsOnline == false);
				_rbExplicitDevice.Enabled = (_bIsOnline == false);
				_rbIdentDisabled.Enabled = (_bIsOnline == false);
				_rbStationAlias.Enabled = (_bIsOnline == false);
			}
		}


		/// <summary>
		/// Unchecked registers fall back to their defaults, and both derived times are
		/// recalculated. With the defaults, (2498 + 2) * 1000 / 25000 gives 100.00 for both boxes.
		/// Outside reloads the page is marked dirty.
		/// </summary>
		private void watchdog_Changed(object sender, EventArgs e)
		{
			_numReg400.Enabled = _ckbRegister400.Checked;
			_numReg410.Enabled = _ckbRegister410.Checked;
			_numReg420.Enabled = _ckbRegister420.Checked;
			if (_ckbRegister400.Checked == false)
			{
				_numReg400.Value = 2498;
			}
			if (_ckbRegister410.Checked == false)
			{
				_numReg410.Value = 1000;
			}
			if (_ckbRegister420.Checked == false)
			{
				_numReg420.Value = 1000;
			}

			double d0;
			d0 = (double)(_numReg400.Value + 2) * (double)_numReg410.Value;
			// 200.000.000 / ((2498 + 2) * 4) Hz  = 20kHz
			d0 = d0 / 25000.0;
			_tbReg410.Text = d0.ToString("f");

			double d1;
			d1 = (double)(_numReg400.Value + 2) * (double)_numReg420.Value;
			// 200.000.000 / ((2498 + 2) * 4) Hz  = 20kHz
			d1 = d1 / 25000.0;
			_tbReg420.Text = d1.ToString("f");

			if (!_bReloadActive)
				SetProjectChange();
		}

		/// <summary>
		/// Toggling the checkbox resets the selection to index 0, and changing the selection only
		/// marks the page dirty.
		/// </summary>
		private void RevisionNbr_CheckedChanged(object sender, EventArgs e)
		{
			_cbRevisionNbr.Enabled = _ckbRevisionNbr.Checked;

			if (sender == _ckbRevisionNbr)
			{
				_cbRevisionNbr.SelectedIndex = 0;   //eg. "Don't Care"
			}
			if (!_bReloadActive)
				SetProjectChange();
		}

		/// <summary>
		/// It runs only outside reloads and when the description reports HasCanOpen. Checked stores
		/// the flag with download off, and unchecked removes it. Modular device data is then
		/// updated from the associated device.
		/// </summary>
		private void _ckbSlotConfiguration_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive || !Editor.XmlHelper.HasCanOpen())
				return;

			IConnector con = _ParentFrame.GetConnector(ConnectorId, true);
			if (con == null)
				return;

			if (_ckbSlotConfiguration.Checked)
			{
				IParameter param = null;
				if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DOWNLOADSLOTCONFIG))
				{
					param = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DOWNLOADSLOTCONFIG);
				}
				else
				{
					param = con.HostParameterSet.AddParameter((uint)ETCConstants.ETC_DOWNLOADSLOTCONFIG, "DownloadSlotConfig", AccessRight.NoAccess, AccessRight.NoAccess, ChannelType.Both, ETCConstants.ETC_IECTYPE_BOOL);
				}
				if (param != null)
				{
					((IDataElement)param).Value = _ckbSlotConfiguration.Checked.ToString();
					(param as IParameter4)?.SetDownload(false);
				}
			}
			else
			{
				if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DOWNLOADSLOTCONFIG))
				{
					con.HostParameterSet.RemoveParameter((uint)ETCConstants.ETC_DOWNLOADSLOTCONFIG);
				}
			}

			// Update pages in modular devices
			ETCNotification.UpdateModularDeviceData(ConnectorEditorFrame.GetAssociatedDeviceObject(true), false, true, false, false);
		}

		/// <summary>
		/// Each call returns a new list holding the station alias panel and the expert checkbox.
		/// </summary>
		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				return new List<Control> { _panelStationAlias, _ckbExpert };
			}
		}

		/// <summary>
		/// Setting the flag immediately reapplies control visibility and enable states.
		/// </summary>
		public bool IsOnline
		{
			get { return _bIsOnline; }
			set
			{
				_bIsOnline = value;
				UpdateControlVisibility();
			}
		}
		/// <summary>
		/// Becoming visible runs any pending reload at once; hiding only stores the flag.
		/// </summary>
		public bool IsHidden
		{
			get { return _isHidden; }
			set
			{
				_isHidden = value;
				if (_isHidden == false && _bReload)
				{
					ShowPage();
					_bReload = false;
				}
			}
		}

		#region dc synchronisation

		/// <summary>
		/// A checked latch unit disables all four edge and mode radio buttons of that unit.
		/// </summary>
		private void DoLatchControls()
		{
			var unit0 = _ckbLatchUnit0.Checked;
			_rbLatch0PositiveSingle.Enabled = !unit0;
			_rbLatch0NegativeSingle.Enabled = !unit0;
			_rbLatch0PositiveContinous.Enabled = !unit0;
			_rbLatch0NegativeContinous.Enabled = !unit0;

			var unit1 = _ckbLatchUnit1.Checked;
			_rbLatch1PositiveSingle.Enabled = !unit1;
			_rbLatch1NegativeSingle.Enabled = !unit1;
			_rbLatch1PositiveContinous.Enabled = !unit1;
			_rbLatch1NegativeContinous.Enabled = !unit1;
		}

		/// <summary>
		/// The positive-group buttons follow mask 1 and the negative-group buttons mask 2, so a
		/// byte of 3 checks both 'single' buttons. A missing or unparsable value reads as 0.
		/// </summary>
		private void LoadLatchSettings(IConnector con)
		{
			var stLatch = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_LATCH0CONTROL)?.Value;
			byte byLatch = 0;
			if (!string.IsNullOrEmpty(stLatch))
			{
				byte.TryParse(stLatch, out byLatch);
			}
			// bit 1: type of latching 0:continuous 1:single event
			_rbLatch0PositiveContinous.Checked = ((byLatch & 1) == 0);
			_rbLatch0PositiveSingle.Checked = ((byLatch & 1) != 0);
			// bit 2: edge of latching 0:positive edge 1:negative edge 
			_rbLatch0NegativeContinous.Checked = ((byLatch & 2) == 0);
			_rbLatch0NegativeSingle.Checked = ((byLatch & 2) != 0);

			stLatch = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_LATCH1CONTROL)?.Value;
			byLatch = 0;
			if (!string.IsNullOrEmpty(stLatch))
			{
				byte.TryParse(stLatch, out byLatch);
			}
			// bit 1: type of latching 0:continuous 1:single event
			_rbLatch1PositiveContinous.Checked = ((byLatch & 1) == 0);
			_rbLatch1PositiveSingle.Checked = ((byLatch & 1) != 0);
			// bit 2: edge of latching 0:positive edge 1:negative edge 
			_rbLatch1NegativeContinous.Checked = ((byLatch & 2) == 0);
			_rbLatch1NegativeSingle.Checked = ((byLatch & 2) != 0);
		}

		/// <summary>
		/// For each latch unit the flag constants of the two checked 'single' radio buttons are
		/// OR-ed into one byte, and the parameter is created when missing.
		/// </summary>
		private void SaveLatchSettings(IConnector con)
		{
			// bit 1: type of latching 0:continuous 1:single event
			IParameter param;
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_LATCH0CONTROL))
			{
				param = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_LATCH0CONTROL);
			}
			else
			{
				param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_LATCH0CONTROL, ETCConstants.ETC_NAME_DC_LATCH0CONTROL, ETCConstants.ETC_IECTYPE_BYTE);
			}
			if (param != null)
			{
				byte byInt = 0;
				if (_rbLatch0PositiveSingle.Checked)
				{
					byInt = (byte)(byInt | (byte)ETCConstants.DC_LATCHCONTROL.DC_LATCH_CONTINOUS);
				}
				if (_rbLatch0NegativeSingle.Checked)
				{
					byInt = (byte)(byInt | (byte)ETCConstants.DC_LATCHCONTROL.DC_LATCH_NEGATIVE);
				}
				((IDataElement)param).Value = byInt.ToString();
			}
			if (con.HostParameterSet.Contains((uint)ETCConstants.ETC_DC_LATCH1CONTROL))
			{
				param = con.HostParameterSet.GetParameter((uint)ETCConstants.ETC_DC_LATCH1CONTROL);
			}
			else
			{
				param = ETCHelper.CreateSyncParameter(con, (int)ETCConstants.ETC_DC_LATCH1CONTROL, ETCConstants.ETC_NAME_DC_LATCH1CONTROL, ETCConstants.ETC_IECTYPE_BYTE);
			}
			if (param != null)
			{
				byte byInt = 0;
				if (_rbLatch1PositiveSingle.Checked)
				{
					byInt = (byte)(byInt | (byte)ETCConstants.DC_LATCHCONTROL.DC_LATCH_CONTINOUS);
				}
				if (_rbLatch1NegativeSingle.Checked)
				{
					byInt = (byte)(byInt | (byte)ETCConstants.DC_LATCHCONTROL.DC_LATCH_NEGATIVE);
				}
				((IDataElement)param).Value = byInt.ToString();
			}

		}

		/// <summary>
		/// Latch selections are only marked dirty; Save writes them through SaveLatchSettings.
		/// </summary>
		private void _rbLatch_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			SetProjectChange();
		}

		/// <summary>
		/// The input-based flag takes part in preset matching, so the preset combo is re-evaluated.
		/// </summary>
		private void _ckbInputBased_CheckedChanged(object sender, EventArgs e)
		{
			if (_bReloadActive)
				return;

			SetProjectChange();
			ShowDcComboBox();
		}

		#endregion dc synchronisation

	}
}
