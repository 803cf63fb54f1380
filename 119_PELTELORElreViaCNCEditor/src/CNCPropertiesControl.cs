/*
 * Properties page for a CNC object that copies the object's CNC property into the controls on
 * Reload and writes the control values back on Save. Those values are the program source type,
 * compile mode, file name, queue size, default motion values, 3D flag, start position and offline
 * variable values. Initialize must be called first, because nearly every IEditor member forwards
 * to the editor it stores. Each control change goes through Control_Changed, which requests the
 * object for modification (skipped while reloading) and rechecks the file name. Save checks the
 * chosen source type, converts the object after a Yes/No prompt when the type differs, then lets
 * UpdateFromControl write the property and invalidates the source queue.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Property description and edit control for CNC objects.
	/// </summary>
	/// 
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_properties_of_cnc_object.htm")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.Editor.chm::/cnc_properties_of_cnc_object.htm")] 
    public class CNCPropertiesControl : UserControl, IPropertiesEditorView, IEditor
	{
        #region fields

        /// <summary>
        /// Editor set by Initialize; GetObjectToRead, GetObjectToModify, ObjectGuid and
        /// ProjectHandle all forward to it, so it must be set before Reload or Save.
        /// </summary>
        private IEditor _editor;
		/// <summary>
		/// True while Save runs, so a nested Save call returns at once.
		/// </summary>
		bool _bDuringSave;
		/// <summary>
		/// True while Reload fills the controls, so the change events this fires do not request the
		/// object for modification.
		/// </summary>
		bool _bDuringReload;
        /// <summary>
        /// Working copy of the offline variable values, replaced by Reload and by the variables
        /// dialog and written to the property by UpdateFromControl.
        /// </summary>
        private System.Collections.Generic.List<OfflineVarVal> m_offlineValues;
        /// <summary>
        /// Numeric variables of the program source, offered in the variables dialog; an empty list
        /// disables the Variables button.
        /// </summary>
        private System.Collections.Generic.IList<GVarRef> m_usedVars;

        #endregion

        #region designer fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox _cbCompileMode;
        private System.Windows.Forms.Label _labelCompileMode;
        private System.Windows.Forms.ComboBox _cbImplementation;
        private System.Windows.Forms.Label _labelImplementation;
        private System.Windows.Forms.GroupBox _gbStartPos;
        private System.Windows.Forms.NumericUpDown _nuA6;
        private System.Windows.Forms.Label _labelA6;
        private System.Windows.Forms.NumericUpDown _nuW;
        private System.Windows.Forms.Label _labelW;
        private System.Windows.Forms.NumericUpDown _nuV;
        private System.Windows.Forms.Label _labelV;
        private System.Windows.Forms.NumericUpDown _nuU;
        private System.Windows.Forms.Label _labelU;
        private System.Windows.Forms.NumericUpDown _nuQ;
        private System.Windows.Forms.Label _labelQ;
        private System.Windows.Forms.NumericUpDown _nuP;
        private System.Windows.Forms.Label _labelP;
        private System.Windows.Forms.NumericUpDown _nuZ;
        private System.Windows.Forms.Label _labelZ;
        private System.Windows.Forms.NumericUpDown _nuY;
        private System.Windows.Forms.Label _labelY;
        private System.Windows.Forms.NumericUpDown _nuX;
        private System.Windows.Forms.Label _labelX;
        private System.Windows.Forms.Label _labelQueueSize;
        private System.Windows.Forms.NumericUpDown _nuQueueSize;
        private System.Windows.Forms.Label _labelDefVel;
        private System.Windows.Forms.NumericUpDown _nuDefVel;
        private System.Windows.Forms.Label _labelDefAcc;
        private System.Windows.Forms.Label _labelDefDec;
        private System.Windows.Forms.NumericUpDown _nuDefAcc;
        private System.Windows.Forms.NumericUpDown _nuDefDec;
        private System.Windows.Forms.Panel _info;
        private System.Windows.Forms.Label _precompileIconLabel;
        private System.Windows.Forms.Label _labelCNCSettings;
        private System.Windows.Forms.Button _btVariables;
        private System.Windows.Forms.Label _labelOfflineValues;
        private System.Windows.Forms.Label _labelC;
        private System.Windows.Forms.Label _labelB;
        private System.Windows.Forms.Label _labelA;
        private System.Windows.Forms.NumericUpDown _nuC;
        private System.Windows.Forms.NumericUpDown _nuB;
        private System.Windows.Forms.NumericUpDown _nuA;
        private System.Windows.Forms.Label _labelFileName;
        private System.Windows.Forms.TextBox _tbFileName;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown _nuDefDecFF;
        private System.Windows.Forms.NumericUpDown _nuDefAccFF;
        private System.Windows.Forms.Label _labelDefDecFF;
        private System.Windows.Forms.Label _labelDefAccFF;
        private System.Windows.Forms.NumericUpDown _nuDefVelFF;
        private System.Windows.Forms.Label _labelDefVelFF;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox _cb3DMode;
        private System.Windows.Forms.ToolTip _tt;

        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of <see cref="CNCPropertiesControl"/>.
        /// </summary>
        public CNCPropertiesControl()
        {
            InitializeComponent();
            _bDuringSave = false;
			_bDuringReload = false;
            m_offlineValues = null;
            m_usedVars = null;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout from resources and wires every editable control to Control_Changed,
        /// the text box to _tbFileName_TextChanged and the Variables button to _btVariables_Click;
        /// the start position spinners all share one range and five decimal places.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CNCPropertiesControl));
            this._cbCompileMode = new System.Windows.Forms.ComboBox();
            this._labelCompileMode = new System.Windows.Forms.Label();
            this._cbImplementation = new System.Windows.Forms.ComboBox();
            this._labelImplementation = new System.Windows.Forms.Label();
            this._gbStartPos = new System.Windows.Forms.GroupBox();
            this._labelC = new System.Windows.Forms.Label();
            this._labelB = new System.Windows.Forms.Label();
            this._labelA = new System.Windows.Forms.Label();
            this._nuC = new System.Windows.Forms.NumericUpDown();
            this._nuB = new System.Windows.Forms.NumericUpDown();
            this._nuA = new System.Windows.Forms.NumericUpDown();
            this._nuA6 = new System.Windows.Forms.NumericUpDown();
            this._labelA6 = new System.Windows.Forms.Label();
            this._nuW = new System.Windows.Forms.NumericUpDown();
            this._labelW = new System.Windows.Forms.Label();
            this._nuV = new System.Windows.Forms.NumericUpDown();
            this._labelV = new System.Windows.Forms.Label();
            this._nuU = new System.Windows.Forms.NumericUpDown();
            this._labelU = new System.Windows.Forms.Label();
            this._nuQ = new System.Windows.Forms.NumericUpDown();
            this._labelQ = new System.Windows.Forms.Label();
            this._nuP = new System.Windows.Forms.NumericUpDown();
            this._labelP = new System.Windows.Forms.Label();
            this._nuZ = new System.Windows.Forms.NumericUpDown();
            this._labelZ = new System.Windows.Forms.Label();
            this._nuY = new System.Windows.Forms.NumericUpDown();
            this._labelY = new System.Windows.Forms.Label();
            this._nuX = new System.Windows.Forms.NumericUpDown();
            this._labelX = new System.Windows.Forms.Label();
            this._labelQueueSize = new System.Windows.Forms.Label();
            this._nuQueueSize = new System.Windows.Forms.NumericUpDown();
            this._labelDefVel = new System.Windows.Forms.Label();
            this._nuDefVel = new System.Windows.Forms.NumericUpDown();
            this._labelDefAcc = new System.Windows.Forms.Label();
            this._labelDefDec = new System.Windows.Forms.Label();
            this._nuDefAcc = new System.Windows.Forms.NumericUpDown();
            this._nuDefDec = new System.Windows.Forms.NumericUpDown();
            this._info = new System.Windows.Forms.Panel();
            this._labelCNCSettings = new System.Windows.Forms.Label();
            this._precompileIconLabel = new System.Windows.Forms.Label();
            this._btVariables = new System.Windows.Forms.Button();
            this._labelOfflineValues = new System.Windows.Forms.Label();
            this._labelFileName = new System.Windows.Forms.Label();
            this._tbFileName = new System.Windows.Forms.TextBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._nuDefDecFF = new System.Windows.Forms.NumericUpDown();
            this._nuDefAccFF = new System.Windows.Forms.NumericUpDown();
            this._labelDefDecFF = new System.Windows.Forms.Label();
            this._labelDefAccFF = new System.Windows.Forms.Label();
            this._nuDefVelFF = new System.Windows.Forms.NumericUpDown();
            this._labelDefVelFF = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._cb3DMode = new System.Windows.Forms.CheckBox();
            this._tt = new System.Windows.Forms.ToolTip(this.components);
            this._gbStartPos.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nuC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuA6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuW)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuU)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuQ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuZ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuQueueSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefVel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefAcc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefDec)).BeginInit();
            this._info.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefDecFF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefAccFF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefVelFF)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cbCompileMode
            // 
            this._cbCompileMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbCompileMode.FormattingEnabled = true;
            resources.ApplyResources(this._cbCompileMode, "_cbCompileMode");
            this._cbCompileMode.Name = "_cbCompileMode";
            this._cbCompileMode.SelectedIndexChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelCompileMode
            // 
            resources.ApplyResources(this._labelCompileMode, "_labelCompileMode");
            this._labelCompileMode.Name = "_labelCompileMode";
            // 
            // _cbImplementation
            // 
            this._cbImplementation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbImplementation.FormattingEnabled = true;
            resources.ApplyResources(this._cbImplementation, "_cbImplementation");
            this._cbImplementation.Name = "_cbImplementation";
            this._cbImplementation.SelectedIndexChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelImplementation
            // 
            resources.ApplyResources(this._labelImplementation, "_labelImplementation");
            this._labelImplementation.Name = "_labelImplementation";
            // 
            // _gbStartPos
            // 
            this._gbStartPos.Controls.Add(this._labelC);
            this._gbStartPos.Controls.Add(this._labelB);
            this._gbStartPos.Controls.Add(this._labelA);
            this._gbStartPos.Controls.Add(this._nuC);
            this._gbStartPos.Controls.Add(this._nuB);
            this._gbStartPos.Controls.Add(this._nuA);
            this._gbStartPos.Controls.Add(this._nuA6);
            this._gbStartPos.Controls.Add(this._labelA6);
            this._gbStartPos.Controls.Add(this._nuW);
            this._gbStartPos.Controls.Add(this._labelW);
            this._gbStartPos.Controls.Add(this._nuV);
            this._gbStartPos.Controls.Add(this._labelV);
            this._gbStartPos.Controls.Add(this._nuU);
            this._gbStartPos.Controls.Add(this._labelU);
            this._gbStartPos.Controls.Add(this._nuQ);
            this._gbStartPos.Controls.Add(this._labelQ);
            this._gbStartPos.Controls.Add(this._nuP);
            this._gbStartPos.Controls.Add(this._labelP);
            this._gbStartPos.Controls.Add(this._nuZ);
            this._gbStartPos.Controls.Add(this._labelZ);
            this._gbStartPos.Controls.Add(this._nuY);
            this._gbStartPos.Controls.Add(this._labelY);
            this._gbStartPos.Controls.Add(this._nuX);
            this._gbStartPos.Controls.Add(this._labelX);
            resources.ApplyResources(this._gbStartPos, "_gbStartPos");
            this._gbStartPos.Name = "_gbStartPos";
            this._gbStartPos.TabStop = false;
            // 
            // _labelC
            // 
            resources.ApplyResources(this._labelC, "_labelC");
            this._labelC.Name = "_labelC";
            // 
            // _labelB
            // 
            resources.ApplyResources(this._labelB, "_labelB");
            this._labelB.Name = "_labelB";
            // 
            // _labelA
            // 
            resources.ApplyResources(this._labelA, "_labelA");
            this._labelA.Name = "_labelA";
            // 
            // _nuC
            // 
            this._nuC.DecimalPlaces = 5;
            this._nuC.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuC, "_nuC");
            this._nuC.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuC.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuC.Name = "_nuC";
            this._nuC.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _nuB
            // 
            this._nuB.DecimalPlaces = 5;
            this._nuB.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuB, "_nuB");
            this._nuB.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuB.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuB.Name = "_nuB";
            this._nuB.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _nuA
            // 
            this._nuA.DecimalPlaces = 5;
            this._nuA.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuA, "_nuA");
            this._nuA.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuA.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuA.Name = "_nuA";
            this._nuA.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _nuA6
            // 
            this._nuA6.DecimalPlaces = 5;
            this._nuA6.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuA6, "_nuA6");
            this._nuA6.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuA6.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuA6.Name = "_nuA6";
            this._nuA6.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelA6
            // 
            resources.ApplyResources(this._labelA6, "_labelA6");
            this._labelA6.Name = "_labelA6";
            // 
            // _nuW
            // 
            this._nuW.DecimalPlaces = 5;
            this._nuW.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuW, "_nuW");
            this._nuW.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuW.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuW.Name = "_nuW";
            this._nuW.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelW
            // 
            resources.ApplyResources(this._labelW, "_labelW");
            this._labelW.Name = "_labelW";
            // 
            // _nuV
            // 
            this._nuV.DecimalPlaces = 5;
            this._nuV.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuV, "_nuV");
            this._nuV.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuV.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuV.Name = "_nuV";
            this._nuV.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelV
            // 
            resources.ApplyResources(this._labelV, "_labelV");
            this._labelV.Name = "_labelV";
            // 
            // _nuU
            // 
            this._nuU.DecimalPlaces = 5;
            this._nuU.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuU, "_nuU");
            this._nuU.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuU.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuU.Name = "_nuU";
            this._nuU.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelU
            // 
            resources.ApplyResources(this._labelU, "_labelU");
            this._labelU.Name = "_labelU";
            // 
            // _nuQ
            // 
            this._nuQ.DecimalPlaces = 5;
            this._nuQ.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuQ, "_nuQ");
            this._nuQ.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuQ.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuQ.Name = "_nuQ";
            this._nuQ.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelQ
            // 
            resources.ApplyResources(this._labelQ, "_labelQ");
            this._labelQ.Name = "_labelQ";
            // 
            // _nuP
            // 
            this._nuP.DecimalPlaces = 5;
            this._nuP.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuP, "_nuP");
            this._nuP.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuP.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuP.Name = "_nuP";
            this._nuP.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelP
            // 
            resources.ApplyResources(this._labelP, "_labelP");
            this._labelP.Name = "_labelP";
            // 
            // _nuZ
            // 
            this._nuZ.DecimalPlaces = 5;
            this._nuZ.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuZ, "_nuZ");
            this._nuZ.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuZ.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuZ.Name = "_nuZ";
            this._nuZ.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelZ
            // 
            resources.ApplyResources(this._labelZ, "_labelZ");
            this._labelZ.Name = "_labelZ";
            // 
            // _nuY
            // 
            this._nuY.DecimalPlaces = 5;
            this._nuY.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuY, "_nuY");
            this._nuY.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuY.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuY.Name = "_nuY";
            this._nuY.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelY
            // 
            resources.ApplyResources(this._labelY, "_labelY");
            this._labelY.Name = "_labelY";
            // 
            // _nuX
            // 
            this._nuX.DecimalPlaces = 5;
            this._nuX.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            resources.ApplyResources(this._nuX, "_nuX");
            this._nuX.Maximum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            0});
            this._nuX.Minimum = new decimal(new int[] {
            268435456,
            1042612833,
            542101086,
            -2147483648});
            this._nuX.Name = "_nuX";
            this._nuX.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelX
            // 
            resources.ApplyResources(this._labelX, "_labelX");
            this._labelX.Name = "_labelX";
            // 
            // _labelQueueSize
            // 
            resources.ApplyResources(this._labelQueueSize, "_labelQueueSize");
            this._labelQueueSize.Name = "_labelQueueSize";
            // 
            // _nuQueueSize
            // 
            resources.ApplyResources(this._nuQueueSize, "_nuQueueSize");
            this._nuQueueSize.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this._nuQueueSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this._nuQueueSize.Name = "_nuQueueSize";
            this._nuQueueSize.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this._nuQueueSize.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelDefVel
            // 
            resources.ApplyResources(this._labelDefVel, "_labelDefVel");
            this._labelDefVel.Name = "_labelDefVel";
            // 
            // _nuDefVel
            // 
            this._nuDefVel.DecimalPlaces = 3;
            resources.ApplyResources(this._nuDefVel, "_nuDefVel");
            this._nuDefVel.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this._nuDefVel.Name = "_nuDefVel";
            this._nuDefVel.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelDefAcc
            // 
            resources.ApplyResources(this._labelDefAcc, "_labelDefAcc");
            this._labelDefAcc.Name = "_labelDefAcc";
            // 
            // _labelDefDec
            // 
            resources.ApplyResources(this._labelDefDec, "_labelDefDec");
            this._labelDefDec.Name = "_labelDefDec";
            // 
            // _nuDefAcc
            // 
            this._nuDefAcc.DecimalPlaces = 3;
            resources.ApplyResources(this._nuDefAcc, "_nuDefAcc");
            this._nuDefAcc.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this._nuDefAcc.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            589824});
            this._nuDefAcc.Name = "_nuDefAcc";
            this._nuDefAcc.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._nuDefAcc.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _nuDefDec
            // 
            this._nuDefDec.DecimalPlaces = 3;
            resources.ApplyResources(this._nuDefDec, "_nuDefDec");
            this._nuDefDec.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this._nuDefDec.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            589824});
            this._nuDefDec.Name = "_nuDefDec";
            this._nuDefDec.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._nuDefDec.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _info
            // 
            resources.ApplyResources(this._info, "_info");
            this._info.BackColor = System.Drawing.SystemColors.Info;
            this._info.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._info.Controls.Add(this._labelCNCSettings);
            this._info.Controls.Add(this._precompileIconLabel);
            this._info.Name = "_info";
            // 
            // _labelCNCSettings
            // 
            resources.ApplyResources(this._labelCNCSettings, "_labelCNCSettings");
            this._labelCNCSettings.Name = "_labelCNCSettings";
            // 
            // _precompileIconLabel
            // 
            resources.ApplyResources(this._precompileIconLabel, "_precompileIconLabel");
            this._precompileIconLabel.Name = "_precompileIconLabel";
            // 
            // _btVariables
            // 
            resources.ApplyResources(this._btVariables, "_btVariables");
            this._btVariables.Name = "_btVariables";
            this._btVariables.UseVisualStyleBackColor = true;
            this._btVariables.Click += new System.EventHandler(this._btVariables_Click);
            // 
            // _labelOfflineValues
            // 
            resources.ApplyResources(this._labelOfflineValues, "_labelOfflineValues");
            this._labelOfflineValues.Name = "_labelOfflineValues";
            // 
            // _labelFileName
            // 
            resources.ApplyResources(this._labelFileName, "_labelFileName");
            this._labelFileName.Name = "_labelFileName";
            // 
            // _tbFileName
            // 
            this._errorProvider.SetIconAlignment(this._tbFileName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbFileName.IconAlignment"))));
            resources.ApplyResources(this._tbFileName, "_tbFileName");
            this._tbFileName.Name = "_tbFileName";
            this._tbFileName.ReadOnly = true;
            this._tbFileName.TextChanged += new System.EventHandler(this._tbFileName_TextChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _nuDefDecFF
            // 
            this._nuDefDecFF.DecimalPlaces = 3;
            resources.ApplyResources(this._nuDefDecFF, "_nuDefDecFF");
            this._nuDefDecFF.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this._nuDefDecFF.Name = "_nuDefDecFF";
            this._nuDefDecFF.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _nuDefAccFF
            // 
            this._nuDefAccFF.DecimalPlaces = 3;
            resources.ApplyResources(this._nuDefAccFF, "_nuDefAccFF");
            this._nuDefAccFF.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this._nuDefAccFF.Name = "_nuDefAccFF";
            this._nuDefAccFF.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelDefDecFF
            // 
            resources.ApplyResources(this._labelDefDecFF, "_labelDefDecFF");
            this._labelDefDecFF.Name = "_labelDefDecFF";
            // 
            // _labelDefAccFF
            // 
            resources.ApplyResources(this._labelDefAccFF, "_labelDefAccFF");
            this._labelDefAccFF.Name = "_labelDefAccFF";
            // 
            // _nuDefVelFF
            // 
            this._nuDefVelFF.DecimalPlaces = 3;
            resources.ApplyResources(this._nuDefVelFF, "_nuDefVelFF");
            this._nuDefVelFF.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this._nuDefVelFF.Name = "_nuDefVelFF";
            this._nuDefVelFF.ValueChanged += new System.EventHandler(this.Control_Changed);
            // 
            // _labelDefVelFF
            // 
            resources.ApplyResources(this._labelDefVelFF, "_labelDefVelFF");
            this._labelDefVelFF.Name = "_labelDefVelFF";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._nuDefDec);
            this.groupBox1.Controls.Add(this._nuDefAcc);
            this.groupBox1.Controls.Add(this._labelDefDec);
            this.groupBox1.Controls.Add(this._labelDefAcc);
            this.groupBox1.Controls.Add(this._nuDefVel);
            this.groupBox1.Controls.Add(this._labelDefVel);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._nuDefDecFF);
            this.groupBox2.Controls.Add(this._nuDefAccFF);
            this.groupBox2.Controls.Add(this._labelDefDecFF);
            this.groupBox2.Controls.Add(this._labelDefAccFF);
            this.groupBox2.Controls.Add(this._nuDefVelFF);
            this.groupBox2.Controls.Add(this._labelDefVelFF);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _cb3DMode
            // 
            resources.ApplyResources(this._cb3DMode, "_cb3DMode");
            this._cb3DMode.Name = "_cb3DMode";
            this._tt.SetToolTip(this._cb3DMode, resources.GetString("_cb3DMode.ToolTip"));
            this._cb3DMode.UseVisualStyleBackColor = true;
            this._cb3DMode.CheckedChanged += new System.EventHandler(this.Control_Changed);
            // 
            // CNCPropertiesControl
            // 
            this.Controls.Add(this._cb3DMode);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._tbFileName);
            this.Controls.Add(this._labelFileName);
            this.Controls.Add(this._labelOfflineValues);
            this.Controls.Add(this._info);
            this.Controls.Add(this._btVariables);
            this.Controls.Add(this._nuQueueSize);
            this.Controls.Add(this._labelQueueSize);
            this.Controls.Add(this._gbStartPos);
            this.Controls.Add(this._labelImplementation);
            this.Controls.Add(this._cbImplementation);
            this.Controls.Add(this._labelCompileMode);
            this.Controls.Add(this._cbCompileMode);
            this.Name = "CNCPropertiesControl";
            resources.ApplyResources(this, "$this");
            this._gbStartPos.ResumeLayout(false);
            this._gbStartPos.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._nuC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuA6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuW)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuU)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuQ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuZ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuQueueSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefVel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefAcc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefDec)).EndInit();
            this._info.ResumeLayout(false);
            this._info.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefDecFF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefAccFF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._nuDefVelFF)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region IEditor Members

        /// <summary>
        /// Initialisation of editor for PropertiesEditor
        /// </summary>
        /// <param name="editor">Editor</param>
        public void Initialize(IEditor editor)
        {
            // Rejects null here, since every later forwarding call would otherwise fail.
            if (editor == null)
                throw new ArgumentNullException("editor");
            _editor = editor;
        }

        /// <summary>
        /// Retrieves the object to read
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            return _editor.GetObjectToRead();
        }

        /// <summary>
        /// Retrieves the object to modify
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }

        /// <summary>
        /// Returns Guid of the object to show
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _editor.ObjectGuid; }
        }

        /// <summary>
        /// Reloads the object to edit
        /// </summary>
        public void Reload()
        {
            _bDuringReload = true;

            // The read object supplies both the property and the CNC object; when its Object is
            // null, no control is filled but the file name check still runs.
            IMetaObject mo = GetObjectToRead();
            ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(mo);
            ICNCObjectI icncObj = (ICNCObjectI)mo.Object;
            if (icncObj != null)
            {
                // The implementation list holds every source type the factory knows.
                ICNCProgramSourceType[] allProgramSourceTypes = CNCObject.ProgramSourceFactory.ProgramSourceTypes;
                Trace.Assert(allProgramSourceTypes.Length > 0);
                _cbImplementation.Items.Clear();
                _cbImplementation.Items.AddRange(allProgramSourceTypes);
                ICNCProgramSource psrc = icncObj.SourceObject;
                // Matches by display text; if no entry matches, FindStringExact gives -1 and the
                // combo box ends with no selection.
                _cbImplementation.SelectedIndex = _cbImplementation.FindStringExact(psrc.SourceType.Name);
                // With a single source type there is nothing to choose, so the combo box is
                // disabled.
                _cbImplementation.Enabled = allProgramSourceTypes.Length > 1;

                ICNCProgramSourceType psrcType = icncObj.SourceObject.SourceType;
                Trace.Assert(CNCProgramSourceFactory.SupportsCompileMode(psrcType, prop.CompileMode));
                // An object without a parent passes true, which drops FILE from the offered
                // compile modes.
                IEnumerable<CNCCompileMode> cms = GetCompileModes(mo.ParentObjectGuid == Guid.Empty, psrcType);
                Trace.Assert(!Fun.IsEmpty(cms));
                // BeginUpdate and EndUpdate hold back redrawing while the list is rebuilt.
                _cbCompileMode.BeginUpdate();
                _cbCompileMode.Items.Clear();
                foreach (CNCCompileMode cm in cms)
                {
                    _cbCompileMode.Items.Add(new CompileModeItem(cm));
                    // Selects the entry equal to the stored mode; if the filtered list lacks it,
                    // nothing is selected.
                    if (cm == prop.CompileMode)
                        _cbCompileMode.SelectedIndex = _cbCompileMode.Items.Count - 1;
                }
                _cbCompileMode.EndUpdate();

                // Setting these values fires the change handlers, which skip marking because
                // _bDuringReload is set.
                _tbFileName.Text = prop.FileName;
                _nuQueueSize.Value = prop.QueueSize;
                // NumericUpDown.Value throws when the value lies outside the control's
                // Minimum/Maximum, so stored values must fit the designer ranges.
                _nuDefVel.Value = (decimal)prop.DefaultVelocity;
                _nuDefAcc.Value = (decimal)prop.DefaultAcceleration;
                _nuDefDec.Value = (decimal)prop.DefaultDeceleration;
                _nuDefVelFF.Value = (decimal)prop.DefaultVelocityFF;
                _nuDefAccFF.Value = (decimal)prop.DefaultAccelerationFF;
                _nuDefDecFF.Value = (decimal)prop.DefaultDecelerationFF;
                _cb3DMode.Checked = prop.Use3DMode;
                {
                    CNCPosition sp = prop.StartPosition;
                    _nuX.Value = (decimal)sp.X;
                    _nuY.Value = (decimal)sp.Y;
                    _nuZ.Value = (decimal)sp.Z;
                    _nuA.Value = (decimal)sp.A;
                    _nuB.Value = (decimal)sp.B;
                    _nuC.Value = (decimal)sp.C;
                    // Spinners P, Q, U, V, W and A6 hold the axes A1 to A6; UpdateFromControl
                    // builds the position in the same order.
                    _nuP.Value = (decimal)sp.A1;
                    _nuQ.Value = (decimal)sp.A2;
                    _nuU.Value = (decimal)sp.A3;
                    _nuV.Value = (decimal)sp.A4;
                    _nuW.Value = (decimal)sp.A5;
                    _nuA6.Value = (decimal)sp.A6;

                    // A copy, so dialog edits reach the property only through UpdateFromControl.
                    m_offlineValues = new List<OfflineVarVal>(prop.OfflineValues);
                    m_usedVars = Common.FilterNumeric(psrc);
                    _btVariables.Enabled = !(m_usedVars.Count == 0);
                }
            }
            // Runs after the compile mode is selected so the file name box gets the right
            // read-only state and error icon.
            CheckFileName();
            _bDuringReload = false;
        }

        private IEnumerable<CNCCompileMode> GetCompileModes(bool bInPOUPool, ICNCProgramSourceType st)
        {
            // Keeps every compile mode of the source type, except FILE when bInPOUPool is true;
            // e.g. modes {FILE, SMC_OUT_QUEUE} with true give {SMC_OUT_QUEUE}.
            return Fun.Filter<CNCCompileMode>(delegate(CNCCompileMode cm) { return !bInPOUPool || cm != CNCCompileMode.FILE; }, st.CompileModes);
        }

        /// <summary>
        /// overridden, do not use
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        /// <summary>
        /// Retrieves the IProject object of the edited object
        /// </summary>
        public int ProjectHandle
        {
            get
            {
                return _editor.ProjectHandle;
            }
        }

        /// <summary>
        /// Retrieves the CtrlControl of the editor
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        #endregion 

        #region IPropertiesEditorView Members

        /// <summary>
        /// Saves the property view settings 
        /// The implementation saves the user changements to the objects' IProperty (IMetaObject::ProgramContainer::MetaInfo::Property)
        /// </summary>
        /// <param name="bCommit">Commit user changements</param>
        public void Save(bool bCommit)
        {
            // Nothing is written unless the caller commits, no Save is already running and the
            // read object reports IsToModify.
            if (!bCommit || _bDuringSave || !IsModified())
                return;


			IMetaObject mo = GetObjectToModify();
			if (mo == null)
				return;
			try
			{
				_bDuringSave = true;
				
				ICNCObjectI icncObj = (ICNCObjectI)mo.Object;
				CompileModeItem cmItem = (CompileModeItem)_cbCompileMode.SelectedItem;
				Trace.Assert(cmItem != null);
				ICNCProgramSourceType selectedST = (ICNCProgramSourceType)_cbImplementation.SelectedItem;
				Trace.Assert(selectedST != null);

				// While bUpdate stays true, the implementation combo box is reset below to the
				// object's actual source type, undoing a choice that was not applied.
				bool bUpdate = true;

				ICNCProgramSourceType curST = icncObj.SourceObject.SourceType;
				// A compile mode the chosen type cannot handle is reported and the source type is
				// left unchanged.
				if (!CNCProgramSourceFactory.SupportsCompileMode(selectedST, cmItem.Mode))
				{
					string strMsg = string.Format(Strings.Prop_UnsupportedCompileMode, cmItem.ToString(), selectedST.Name);
					APEnvironment.Engine.MessageService.Error(strMsg);
				}
                else if (icncObj.SourceObject.UsedIECVariables.Count > 0 && ! selectedST.SupportsIECVariables)
                {
                        // A type without IEC variable support is refused while the source uses IEC
                        // variables.
                        string strMsg = string.Format(Strings.Prop_UnsupportedVars, selectedST.Name);
                        APEnvironment.Engine.MessageService.Error(strMsg);
                }
                else
				{
					// A different type needs a Yes answer (default No); only a conversion that
					// does not throw clears bUpdate, while No or an exception leaves the old type
					// selected again.
					if (curST.Name != selectedST.Name)
					{
						string strMsg = string.Format(Strings.Prop_ConversionWarning, curST.Name, selectedST.Name);
						PromptResult res = APEnvironment.Engine.MessageService.Prompt(strMsg, PromptChoice.YesNo, PromptResult.No);
						if (res == PromptResult.Yes)
						{
							try
							{
								icncObj.ChangeSourceType(selectedST);
								bUpdate = false;
							}
							catch (Exception ex)
							{
								APEnvironment.Engine.MessageService.Error(ex.Message);
							}
						}
					}
                    else
                        bUpdate = false;
				}
				if (bUpdate)
				{
					ICNCProgramSource psrc = icncObj.SourceObject;
					_cbImplementation.SelectedIndex = _cbImplementation.FindStringExact(psrc.SourceType.Name);
				}
				// Runs in every branch, so the remaining settings are written even when the source
				// type change was refused.
				UpdateFromControl();
				// The queue is invalidated after the property is updated, so it is rebuilt from
				// the new settings.
				icncObj.SourceObject.InvalidateQueue();
			}
			finally
			{
				_bDuringSave = false;
			}
        }

        /// <summary>
        /// Writes control values into the property taken for modification; compile mode and file
        /// name are checked one by one, and a refused value only keeps its old setting while all
        /// other values are still written.
        /// </summary>
        private void UpdateFromControl()
        {
            IMetaObject mo = GetObjectToModify();
            if (mo != null)
            {
                CNCProperty prop = CNCProperty.GetCNCPropertyToModify(mo);
                Trace.Assert(prop != null);
                CompileModeItem cmItem = (CompileModeItem)_cbCompileMode.SelectedItem;
                Trace.Assert(cmItem != null);
                var icncObj = (ICNCObjectI)mo.Object;
                // IEC variables together with SMC_OUT_QUEUE are refused and the old compile mode
                // is kept.
                if (icncObj.SourceObject.UsedIECVariables.Count > 0 && cmItem.Mode == CNCCompileMode.SMC_OUT_QUEUE)
                {
                    string strMsg = string.Format(Strings.CNCED_VarsAndOutQueueError);
                    APEnvironment.Engine.MessageService.Error(strMsg);
                }
                else
                {
                    // A changed compile mode removes the object's language model before the new
                    // mode is stored.
                    if (prop.CompileMode != cmItem.Mode )
                        APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(mo.ProjectHandle, mo.ObjectGuid);
                    prop.CompileMode = cmItem.Mode;
                }
                // The file name is checked only in FILE mode; in other modes the text is stored as
                // it is.
                if (cmItem.Mode == CNCCompileMode.FILE && !CNCProperty.IsValidFileName(_tbFileName.Text))
                {
                    string strMsg = string.Format(Strings.Prop_InvalidFileName_1, _tbFileName.Text);
                    APEnvironment.Engine.MessageService.Error(strMsg);
                }
                else
                {
                    prop.FileName = _tbFileName.Text;
                }
                // Math.Round on a decimal rounds halves to even, e.g. 12.5 gives 12 and 13.5 gives
                // 14.
                prop.QueueSize = (int)Math.Round(_nuQueueSize.Value);
                prop.DefaultVelocity = (double)_nuDefVel.Value;
                prop.DefaultAcceleration = (double)_nuDefAcc.Value;
                prop.DefaultDeceleration = (double)_nuDefDec.Value;
                prop.DefaultVelocityFF = (double)_nuDefVelFF.Value;
                prop.DefaultAccelerationFF = (double)_nuDefAccFF.Value;
                prop.DefaultDecelerationFF = (double)_nuDefDecFF.Value;
                prop.Use3DMode = _cb3DMode.Checked;
                prop.StartPosition = new CNCPosition((double)_nuX.Value, (double)_nuY.Value, (double)_nuZ.Value, (double)_nuA.Value, (double)_nuB.Value, (double)_nuC.Value
                    , (double)_nuP.Value, (double)_nuQ.Value, (double)_nuU.Value, (double)_nuV.Value, (double)_nuW.Value, (double)_nuA6.Value);
                // Stores the list object itself, not a copy.
                prop.OfflineValues = m_offlineValues;
            }
        }

        private void _btVariables_Click(object sender, EventArgs e)
        {
            // The dialog receives the parent's Guid, not the edited object's own Guid.
            Guid objectGuid = this.GetObjectToRead().ParentObjectGuid;
            using (VarVals vv = new VarVals(m_offlineValues, m_usedVars, objectGuid))
            {
                if (vv.ShowDialog() == DialogResult.OK)
                {
                    // Only OK replaces the working list; Cancel leaves it and the modified state
                    // untouched.
                    m_offlineValues = new List<OfflineVarVal>(vv.Values);
                    MarkAsModified();
                }
            }
        }

        /// <summary>
        /// Requests the object for modification and discards the result; Save proceeds only once
        /// IsModified sees IsToModify on the read object.
        /// </summary>
        void MarkAsModified()
        {
            if (_bDuringReload)
                return;
            GetObjectToModify();
        }

        bool IsModified()
        {
            return GetObjectToRead().IsToModify;
        }

        /// <summary>
        /// Shared handler for every combo box, spinner and check box change, so a compile mode
        /// change also updates the file name box state at once.
        /// </summary>
        private void Control_Changed(object sender, EventArgs e)
        {
            MarkAsModified();
            CheckFileName();
        }

        private void _tbFileName_TextChanged(object sender, EventArgs e)
        {
            MarkAsModified();
            CheckFileName();
        }

        /// <summary>
        /// Makes the file name box editable only in FILE mode and shows the error icon only for an
        /// invalid name in that mode; with no compile mode selected, ReadOnly stays as it is and
        /// the error is cleared.
        /// </summary>
        void CheckFileName()
        {
            CompileModeItem cmItem = (CompileModeItem)_cbCompileMode.SelectedItem;
            if (cmItem != null)
                _tbFileName.ReadOnly = cmItem.Mode != CNCCompileMode.FILE;
            if (cmItem == null || cmItem.Mode != CNCCompileMode.FILE || CNCProperty.IsValidFileName(_tbFileName.Text))
            {
                _errorProvider.SetError(_tbFileName, "");
                return;
            }
            string strMsg = string.Format(Strings.Prop_InvalidFileName_1, _tbFileName.Text);
            _errorProvider.SetError(_tbFileName, strMsg);
           
        }

        #endregion
    }
}
