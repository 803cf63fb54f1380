/*
 * Dialog for choosing an object-directory entry by index and subindex, either for PDO mapping or
 * as an SDO startup value with an edited value. LoadXMLFile builds the tree from the XML object
 * directory, falling back to EDS when the XML yields no entries. It filters entries by mapping
 * direction or by writability, and a SetFormData overload then seeds the controls and fixes the
 * mode. Tree selection, the data-type combo, the length spinner and the two checkboxes all rewrite
 * the shared fields _stDatatype, _htEnum and the min/max strings, and several of these handlers
 * call each other. On OK the inputs are validated and the tree selection is captured, so
 * GetFormData can copy it out after the dialog closes.
 */
namespace PELTELOR.ElreVia.Ethercat
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls.Collections;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.ComponentModel.Parameters.Modules;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.SettingsStorage;
	using PELTELOR.ElreVia.Ethercat.Controls;
	using PELTELOR.ElreVia.Utilities;

	[AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_start_parameter.htm")]
	[AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/startup_parameters.htm")]
	public class EthercatSDOSelect : System.Windows.Forms.Form
	{
		/// <summary>
		/// Current data type text. SetFormData, SelectNode and the combo handlers set it, and
		/// GetFormData writes it back.
		/// </summary>
		private string _stDatatype = "";
		/// <summary>
		/// Default value string of the last node loaded by SelectNode; GetFormData(SDOITEM) copies
		/// it back unchanged.
		/// </summary>
		private string _stDefault = "";
		// der Anzeige-Minimum- bzw Maximum-Wert
		private string _stMinValue = string.Empty;
		/// <summary>
		/// Empty means no device limit, so SetMinValue and SetMaxValue leave the type range from
		/// CalcValueMinMax in place.
		/// </summary>
		private string _stMaxValue = string.Empty;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _parametersTree;
		private System.Windows.Forms.Button _btOK;
		private System.Windows.Forms.Button _btCancel;
		private System.Windows.Forms.Label _lblIndex;
		private System.Windows.Forms.Label _lblSubIndex;
		private System.Windows.Forms.Label _lblValue;
		private NumericUpDownWarning _numIndex;
		private NumericUpDownWarning _numSubIndex;
		private NumericUpDownWarning _numValue;
		private EthercatSDOSelectModel _model;
		private NumericUpDownWarning _numLength;
		private System.Windows.Forms.Label _lblLength;
		private TextBox _tbName;
		private System.Windows.Forms.Label label3;
		private ComboBox _comboDataType;
		private System.Windows.Forms.Label label4;
		private ComboBox _cbEnum;
		private System.Windows.Forms.CheckBox _ckbCompleteAccess;
		private System.Windows.Forms.TextBox _tbCompleteAccess;
		/// <summary>
		/// Mapping direction used by ShouldAddItem. It is read while LoadXMLFile fills the tree, so
		/// SetFormData(PDOITEMENTRY, false) must run before loading for transmit entries to be
		/// listed instead of receive entries.
		/// </summary>
		private bool _bReceivePDO = true;
		// Only SDO objects marked as PDO mappable will be shown
		private bool _bPDOMappable;
		/// <summary>
		/// Whether the caller allows complete access; it gates the complete-access checkbox on
		/// selection and SelectCompleteObject.
		/// </summary>
		private bool _bCompleteAccessAvailable;
		/// <summary>
		/// Enumeration texts keyed by value, as int or as numeric string; ShowEnum lists them in
		/// key order.
		/// </summary>
		private System.Collections.SortedList _htEnum = new System.Collections.SortedList();
		private ErrorProvider errorProvider1;
		/// <summary>
		/// Object directory grouped by object index. Each list holds the root entry first and then
		/// its subentries, as AddItem and SelectCompleteObject expect.
		/// </summary>
		private PELTELOR.ElreVia.Utilities.LDictionary<uint, PELTELOR.ElreVia.Utilities.LList<SDOITEM>> _sdoarray;
	    /// <summary>
	    /// Tree selection captured by the OK handler; the array GetFormData overloads read it by
	    /// position through GetSelectedNode(int).
	    /// </summary>
	    private readonly LList<SDOSelectNode> _selectedNodes = new LList<SDOSelectNode>();
		private System.Windows.Forms.CheckBox _ckbByteArray;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public EthercatSDOSelect()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatSDOSelect));
			this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._btOK = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._lblIndex = new System.Windows.Forms.Label();
			this._lblSubIndex = new System.Windows.Forms.Label();
			this._lblValue = new System.Windows.Forms.Label();
			this._numIndex = new NumericUpDownWarning();
			this._numSubIndex = new NumericUpDownWarning();
			this._numValue = new NumericUpDownWarning();
			this._numLength = new NumericUpDownWarning();
			this._lblLength = new System.Windows.Forms.Label();
			this._tbName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this._comboDataType = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this._cbEnum = new System.Windows.Forms.ComboBox();
			this._ckbCompleteAccess = new System.Windows.Forms.CheckBox();
			this._tbCompleteAccess = new System.Windows.Forms.TextBox();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this._ckbByteArray = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this._numIndex)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numSubIndex)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._numLength)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// _parametersTree
			// 
			this._parametersTree.AllowColumnReorder = false;
			resources.ApplyResources(this._parametersTree, "_parametersTree");
			this._parametersTree.AutoRestoreSelection = false;
			this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
			this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._parametersTree.DoNotShrinkColumnsAutomatically = false;
			this._parametersTree.ForceFocusOnClick = false;
			this._parametersTree.GridLines = true;
			this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._parametersTree.HideSelection = false;
			this._parametersTree.ImmediateEdit = true;
			this._parametersTree.Indent = 20;
			this._parametersTree.KeepColumnWidthsAdjusted = false;
			this._parametersTree.Model = null;
			this._parametersTree.MultiSelect = false;
			this._parametersTree.Name = "_parametersTree";
			this._parametersTree.NoSearchStrings = false;
			this._parametersTree.OnlyWhenFocused = false;
			this._parametersTree.OpenEditOnDblClk = true;
			this._parametersTree.ReadOnly = false;
			this._parametersTree.Scrollable = true;
			this._parametersTree.ShowLines = true;
			this._parametersTree.ShowPlusMinus = true;
			this._parametersTree.ShowRootLines = true;
			this._parametersTree.ToggleOnDblClk = false;
			this._parametersTree.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
			// 
			// _btOK
			// 
			resources.ApplyResources(this._btOK, "_btOK");
			this._btOK.Name = "_btOK";
			this._btOK.Click += new System.EventHandler(this._btOK_Click);
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			// 
			// _lblIndex
			// 
			resources.ApplyResources(this._lblIndex, "_lblIndex");
			this._lblIndex.Name = "_lblIndex";
			// 
			// _lblSubIndex
			// 
			resources.ApplyResources(this._lblSubIndex, "_lblSubIndex");
			this._lblSubIndex.Name = "_lblSubIndex";
			// 
			// _lblValue
			// 
			resources.ApplyResources(this._lblValue, "_lblValue");
			this._lblValue.Name = "_lblValue";
			// 
			// _numIndex
			// 
			resources.ApplyResources(this._numIndex, "_numIndex");
			this._numIndex.Hexadecimal = true;
			this._numIndex.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this._numIndex.Name = "_numIndex";
			this._numIndex.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// _numSubIndex
			// 
			resources.ApplyResources(this._numSubIndex, "_numSubIndex");
			this._numSubIndex.Hexadecimal = true;
			this._numSubIndex.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this._numSubIndex.Name = "_numSubIndex";
			this._numSubIndex.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// _numValue
			// 
			resources.ApplyResources(this._numValue, "_numValue");
			this._numValue.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this._numValue.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
			this._numValue.Minimum = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
			this._numValue.Name = "_numValue";
			this._numValue.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this._numValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._numValue_KeyPress);
			// 
			// _numLength
			// 
			resources.ApplyResources(this._numLength, "_numLength");
			this._numLength.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
			this._numLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._numLength.Name = "_numLength";
			this._numLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._numLength.ValueChanged += new System.EventHandler(this._numLength_ValueChanged);
			// 
			// _lblLength
			// 
			resources.ApplyResources(this._lblLength, "_lblLength");
			this._lblLength.Name = "_lblLength";
			// 
			// _tbName
			// 
			resources.ApplyResources(this._tbName, "_tbName");
			this._tbName.Name = "_tbName";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// _comboDataType
			// 
			resources.ApplyResources(this._comboDataType, "_comboDataType");
			this._comboDataType.Name = "_comboDataType";
			this._comboDataType.SelectedIndexChanged += new System.EventHandler(this._comboDataType_SelectedIndexChanged);
			this._comboDataType.TextChanged += new System.EventHandler(this._comboDataType_TextChanged);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// _cbEnum
			// 
			resources.ApplyResources(this._cbEnum, "_cbEnum");
			this._cbEnum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbEnum.FormattingEnabled = true;
			this._cbEnum.Name = "_cbEnum";
			this._cbEnum.SelectedIndexChanged += new System.EventHandler(this._cbEnum_SelectedIndexChanged);
			// 
			// _ckbCompleteAccess
			// 
			resources.ApplyResources(this._ckbCompleteAccess, "_ckbCompleteAccess");
			this._ckbCompleteAccess.Name = "_ckbCompleteAccess";
			this._ckbCompleteAccess.UseVisualStyleBackColor = true;
			this._ckbCompleteAccess.CheckedChanged += new System.EventHandler(this.checkbox_CheckedChanged);
			// 
			// _tbCompleteAccess
			// 
			resources.ApplyResources(this._tbCompleteAccess, "_tbCompleteAccess");
			this._tbCompleteAccess.Name = "_tbCompleteAccess";
			this._tbCompleteAccess.TextChanged += new System.EventHandler(this._tbCompleteAccess_TextChanged);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// _ckbByteArray
			// 
			resources.ApplyResources(this._ckbByteArray, "_ckbByteArray");
			this._ckbByteArray.Name = "_ckbByteArray";
			this._ckbByteArray.UseVisualStyleBackColor = true;
			this._ckbByteArray.CheckedChanged += new System.EventHandler(this.checkbox_CheckedChanged);
			// 
			// EthercatSDOSelect
			// 
			this.AcceptButton = this._btOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._btCancel;
			this.ControlBox = false;
			this.Controls.Add(this._ckbByteArray);
			this.Controls.Add(this._ckbCompleteAccess);
			this.Controls.Add(this._comboDataType);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._tbName);
			this.Controls.Add(this._numLength);
			this.Controls.Add(this._lblLength);
			this.Controls.Add(this._numValue);
			this.Controls.Add(this._numSubIndex);
			this.Controls.Add(this._numIndex);
			this.Controls.Add(this._lblValue);
			this.Controls.Add(this._lblSubIndex);
			this.Controls.Add(this._lblIndex);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOK);
			this.Controls.Add(this._parametersTree);
			this.Controls.Add(this._cbEnum);
			this.Controls.Add(this._tbCompleteAccess);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EthercatSDOSelect";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this._numIndex)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numSubIndex)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._numLength)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// XML-Datei laden und Model erstellen
		/// </summary>
		/// <param name="helper"></param>
        /// <param name="bPDOMappable"></param>
		public void LoadXMLFile(XMLFileHelper helper, bool bPDOMappable)
		{
			// Create new model
            _model = new EthercatSDOSelectModel(_parametersTree, false);
			// The model is attached before filling so that AddItem's nodes appear in this tree; a
			// second call replaces the previous model.
			_parametersTree.Model = _model;

			// Daten aus der Datei holen
			_sdoarray = helper.CreateObjectDirectoryFromXML();

			// A null directory from the XML ends loading early, leaving an empty tree and the
			// value and length controls in their designer state; only an empty but non-null result
			// falls back to the EDS source.
			if (_sdoarray == null)
			{
				return;
			}

            if(_sdoarray.Count == 0)
                _sdoarray = helper.CreateObjectDirectoryFromEDS();

            if (_sdoarray == null)
            {
                return;
            }

			// Each index list becomes one root node with its passing subentries as children.
			foreach (LList<SDOITEM> sdoitem in _sdoarray.Values)
			{
				// empty object <-> an error occurred
				if (sdoitem.Count != 0)
				{
					AddItem(sdoitem, bPDOMappable);
				}
			}

            if (_sdoarray.Count > 0)
            {
                _model.Sort(null, true, new SDOSourceComparer());
            }

			// column bestimmen
			_model.AdjustColumnWidths();

			// hide values
			_bPDOMappable = bPDOMappable;

			// PDO mode hides the value and steps the bit length by 1; SDO mode shows the value and
			// steps the length by whole bytes (8 bits).
			if (_bPDOMappable)
			{
				_numValue.Visible = false;
				_lblValue.Visible = false;
				_numLength.Visible = true;
				_lblLength.Visible = true;
				_numLength.Increment = 1;
				_cbEnum.Visible = false;
			}
			else
			{
				_numValue.Visible = true;
				_lblValue.Visible = true;
				_numLength.Visible = true;
				_numLength.Increment = 8;
				_lblLength.Visible = true;
				_cbEnum.Visible = false;
			}
		}

        /// <summary>
        /// PDO mode keeps mappable entries of the configured direction (receive or transmit); SDO
        /// mode keeps writable entries. It is used both while loading and when a node is selected.
        /// </summary>
        private bool ShouldAddItem(SDOITEM item, bool bPDOMappable) {
            // Es werden nur Index/SubIndex Kombinationen im PDO geschrieben,
            // bei denen der Index auch unter PDOMapping steht.
            return bPDOMappable
                ? item.bIsMappable && (_bReceivePDO ? item.bIsReceivePDO : item.bIsTransmitPDO)
                : item.bIsWritable; // SDO extra item
        }

		/// <summary>
		/// Entry 0 of the list becomes the root and the others become its children. If entry 0 is
		/// filtered out but a later entry passes, entry 0 is still added as a root so the child has
		/// a parent; if nothing passes, the object is absent from the tree.
		/// </summary>
		private void AddItem(LList<SDOITEM> sdoitems, bool bPDOMappable)
		{
			// add as cild to last root node
            SDOSelectNode lastRootNode = null;
			for (int i = 0; i < sdoitems.Count; i++)
			{
		        SDOITEM sdoItem = sdoitems[i];
                if (!ShouldAddItem(sdoItem, bPDOMappable)) continue;

                if (i == 0)
                {
                    lastRootNode = _model.AddSDORootNode(sdoitems[0]);
				}
				else
				{
                    if (lastRootNode == null)
				    {
                        // add dummy root node to show at least the child node
                        lastRootNode = _model.AddSDORootNode(sdoitems[0]);
				    }

				    if (lastRootNode != null)
				    {
                        _model.AddSDOChild(sdoItem, lastRootNode);
                    }
                }
			}
		}

		// selected node
		private SDOSelectNode GetSelectedNode()
		{
			// With multiselect, only the first selected node is used here.
			if (_parametersTree.SelectedNodes.Count == 0)
			{
				return null;
			}

			TreeTableViewNode node = _parametersTree.SelectedNodes[0];
			SDOSelectNode selectedNode = _parametersTree.GetModelNode(node) as SDOSelectNode;

			return selectedNode;
		}

		/// <summary>
		/// Reads the snapshot taken on OK, not the live tree; an index past its end yields null, so
		/// callers skip that slot.
		/// </summary>
		private SDOSelectNode GetSelectedNode(int iIndex)
		{
			if (iIndex >= _selectedNodes.Count)
			{
				return null;
			}

			return _selectedNodes[iIndex];
		}

		public int GetNumberSelected()
		{
			return _selectedNodes.Count;
        }

        /// <summary>
        /// Scans the whole directory and ORs the complete-access flag of every entry with the same
        /// index and subindex into the passed item, which is modified in place. It never clears a
        /// flag that is already set.
        /// </summary>
        private void CheckCompleteAccess(SDOITEM sdoitem)
        {
            if (_sdoarray != null)
            {
                foreach (KeyValuePair<uint, LList<SDOITEM>> item in _sdoarray)
                {
                    foreach (SDOITEM value in item.Value)
                    {
                        if (value.uiIndex == sdoitem.uiIndex && value.usSubIndex == sdoitem.usSubIndex)
                        {
                            sdoitem.bCompleteAccessPossible |= value.bCompleteAccessPossible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses the item's value into the value spinner, choosing the parse by data type.
        /// BOOL/BIT text such as "true" gives 1, signed IEC integer types use a signed parse, and
        /// anything else, including a missing or unparsable type, uses an unsigned parse. A BOOL
        /// value that bool.TryParse rejects falls through to the unsigned parse.
        /// </summary>
        private void SetNumericalControl(SDOITEM sdoitem)
        {
            var converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            try
            {
                _numValue.Value = 0;
                // An empty value keeps the spinner at 0.
                if (sdoitem.sValue == "")
                    return;
                bool bIsPropablySigned = false;
                bool bIsProbablyBool = false;
                // Use datatype for prediction of a signed value, but some devices set datatype wrong.
                if (!string.IsNullOrEmpty(sdoitem.sDataType))
                {
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(sdoitem.sDataType, false, false, false, false);
                    TypeClass type = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration().Class;
                    switch (type)
                    {
                        case TypeClass.Bool:
                        case TypeClass.Bit:
                            bIsProbablyBool = true;
                            break;
                        case TypeClass.SInt:
                        case TypeClass.Int:
                        case TypeClass.LInt:
                        case TypeClass.DInt:
                            bIsPropablySigned = true;
                            break;
                        default:
                            // Fallback use unsigned
                            break;
                    }
                }
                bool b;
                if (bIsProbablyBool && bool.TryParse(sdoitem.sValue, out b))
                {
                    _numValue.Value = b ? 1 : 0;
                }
                else if (!bIsPropablySigned)
                {
                    uint uiValue;
                    ConvertHelper.ConvertToUInt32(converter, sdoitem.sValue, out uiValue);
                    _numValue.Value = uiValue;
                }
                else
                {
                    int iValue;
                    ConvertHelper.ConvertToInt32(converter, sdoitem.sValue, out iValue);
                    _numValue.Value = iValue;
                }
            }
            catch
            {
                // 0 is assigned only when it lies inside the current limits, so the reset itself
                // cannot throw.
                if (_numValue.Maximum >= 0 && _numValue.Minimum <= 0)
                    _numValue.Value = 0;
            }
        }

		/// <summary>
		/// Seeds the dialog for editing a PDO mapping entry: forces PDO mode, hides the value and
		/// complete-access controls and stores the mapping direction.
		/// </summary>
		public void SetFormData(PDOITEMENTRY entry, bool bReceivePDO)
		{
		    _bPDOMappable = true;
			// Multiselection allowed
			_parametersTree.MultiSelect = true;

			_numIndex.Minimum = 0;
			_numIndex.Maximum = 65535;
			_numIndex.Increment = 1;

			_numSubIndex.Minimum = 0;
			_numSubIndex.Maximum = 255;
			_numSubIndex.Increment = 1;

			_numLength.Increment = 1;

			_numValue.Minimum = Int32.MinValue;
			_numValue.Maximum = Int32.MaxValue;
			_numValue.Increment = 100;

			_numValue.Visible = false;
			_lblValue.Visible = false;

			_cbEnum.Visible = false;
			_ckbCompleteAccess.Visible = false;
			_tbCompleteAccess.Visible = false;
			_ckbByteArray.Visible = false;
			_bReceivePDO = bReceivePDO;

			try
			{
				_numIndex.Value = entry.uiIndex;
				_numSubIndex.Value = entry.usSubIndex;
				_tbName.Text = entry.sName;

				_numLength.Minimum = 1;
				// The length limit is at least 255 bits and grows to the entry's size: 16 gives a
				// maximum of 255, 300 gives 300.
				_numLength.Maximum = entry.uiSize > 255 ? entry.uiSize : 255;

				// A size of 0 keeps the spinner's current value, and a rejected value is ignored.
				if (entry.uiSize > 0)
				{
					try
					{
						_numLength.Value = entry.uiSize;
					}
					catch
					{
						// nichts tun
					}
				}
				_stDatatype = entry.sDataType;
			}
			catch
			{
			}
			// Called outside the try so the combo is filled even when a control assignment failed.
			// Changing the selection can fire the combo handlers, which recompute the length.
			SetDataTypes(entry.sDataType);
			label4.Visible = true;
		}

		/// <summary>
		/// Seeds the dialog for editing an SDO startup value. Order matters here: CalcValueMinMax
		/// sets the limits from type and length before SetNumericalControl writes the value, since
		/// an out-of-range value throws. The value must also be in place before ShowEnum picks the
		/// matching enumeration entry.
		/// </summary>
		public void SetFormData(SDOITEM sdoitem, bool bCompleteAccessAvailable)
		{
			_bCompleteAccessAvailable = bCompleteAccessAvailable;

			// Multiselection allowed
			_parametersTree.MultiSelect = true;

			_numIndex.Minimum = 0;
			_numIndex.Maximum = 65535;
			_numIndex.Increment = 1;

			_numSubIndex.Minimum = 0;
			_numSubIndex.Maximum = 255;
			_numSubIndex.Increment = 1;

			_numLength.Increment = 8;

			_numValue.Minimum = Int32.MinValue;
			_numValue.Maximum = Int32.MaxValue;
			_numValue.Increment = 100;

			// May set sdoitem.bCompleteAccessPossible, which the visibility test on the next line
			// reads.
			CheckCompleteAccess(sdoitem);

			_ckbCompleteAccess.Visible = sdoitem.bCompleteAccess | sdoitem.bCompleteAccessPossible | bCompleteAccessAvailable;
			_stDatatype = sdoitem.sDataType;
			_stMinValue = sdoitem.stMinValue;
			_stMaxValue = sdoitem.stMaxValue;
			_htEnum = sdoitem.htEnumTexts;

			try
			{
				_numIndex.Value = sdoitem.uiIndex;
				_numSubIndex.Value = sdoitem.usSubIndex;
				_tbName.Text = sdoitem.sName;
				_numLength.Minimum = 8;
				_numLength.Maximum = 64;
				// Clamps the item's own size into 8..64 bits, so 1 becomes 8 and 128 becomes 64;
				// the clamped value stays in sdoitem.
				sdoitem.uiSize = Math.Max(sdoitem.uiSize, 8);
				sdoitem.uiSize = Math.Min(sdoitem.uiSize, 64);
				_numLength.Value = sdoitem.uiSize;
			}
			catch
			{
				_numIndex.Value = 0;
				_numSubIndex.Value = 0;
				_numLength.Value = 1;
			}

		    CalcValueMinMax();

            SetNumericalControl(sdoitem);

			// These are substring tests, so LREAL also counts as real.
			bool isReal = sdoitem.sDataType.ToLowerInvariant().Contains("real");
			bool isArray = sdoitem.sDataType.ToLowerInvariant().Contains("array");

            // Array values are edited as text. Checking the byte-array box runs
            // checkbox_CheckedChanged, which rearranges the value controls.
            if (isArray)
			{
				_numLength.Enabled = false;
				_ckbByteArray.Checked = true;
            }

			label4.Visible = false;

			_ckbCompleteAccess.Checked = sdoitem.bCompleteAccess;

			bool showCompleteCheckCheckbox = _ckbCompleteAccess.Checked || isReal || isArray;

			_tbCompleteAccess.Visible = showCompleteCheckCheckbox;

			// The raw value string goes into the text box only when that box is used.
			if (showCompleteCheckCheckbox)
				_tbCompleteAccess.Text = sdoitem.sValue;

			SetDataTypes(sdoitem.sDataType);

			// Scalar values use the spinner or, if enumeration texts exist, the enumeration combo.
			if (!_ckbCompleteAccess.Checked && !isReal && !isArray)
			{
				ShowEnum();
			}
			else
			{
				_numValue.Visible = false;
				_cbEnum.Visible = false;
			}
		}

		/// <summary>
		/// <see cref="CheckDataType"/>
		/// </summary>
		/// <param name="stSelected"></param>
		internal void SetDataTypes(string stSelected)
		{
			// Rebuilds the list of sixteen IEC elementary types. A type not in the list, such as
			// an ARRAY declaration, leaves SelectedItem null and is written as free text. A null
			// argument selects the first entry, BIT.
			_comboDataType.Items.Clear();
			string[] values = { "BIT", "BOOL", "BYTE", "USINT", "SINT", "WORD", "UINT", "INT", "DWORD", "UDINT", "DINT", "LWORD", "ULINT", "LINT", "REAL", "LREAL" };
			_comboDataType.Items.AddRange(values);
			if (stSelected != null)
			{
				_comboDataType.SelectedItem = stSelected;
				// search datatype if not in list
				if (_comboDataType.SelectedItem == null)
				{
					_comboDataType.Text = stSelected;
				}
			}
			else
			{
				_comboDataType.SelectedIndex = 0;
			}
			_comboDataType.Visible = true;
		}

		/// <summary>
		/// Counts the comma-separated values and returns a byte array type of that length, with 8
		/// bits per value: "1,2,3" gives size 24 and ARRAY [0..2] OF BYTE. An empty string still
		/// counts as one value.
		/// </summary>
		internal static string CalcArrayDataType(string stValue, out uint uiSize)
		{
			var items = stValue.Split(',');
			uiSize = (uint) (items.Length*8);
			return "ARRAY [0.." + (items.Length - 1) + "] OF BYTE";
		}

		/// <summary>
		/// Copies the manual fields back; the data type comes from _stDatatype rather than from the
		/// combo text.
		/// </summary>
		public void GetFormData(PDOITEMENTRY entry)
		{
			entry.uiIndex = (uint)_numIndex.Value;
			entry.usSubIndex = (ushort)_numSubIndex.Value;
			entry.uiSize = (uint)_numLength.Value;
			entry.sName = _tbName.Text;
			entry.sDataType = _stDatatype;
		}

		/// <summary>
		/// Fills one slot per captured selection, in selection order. Slots without a selection are
		/// left as they were, and any exception ends the copy silently.
		/// </summary>
		public void GetFormData(PDOITEMENTRY[] entries)
		{
			try
			{
				for (int i = 0; i < entries.Length; i++)
				{
					SDOSelectNode selectedNode = GetSelectedNode(i);
					if (selectedNode != null)
					{
						entries[i] = new PDOITEMENTRY();
						entries[i].uiIndex = selectedNode.ItemData.uiIndex;
						entries[i].usSubIndex = selectedNode.ItemData.usSubIndex;
						entries[i].uiSize = selectedNode.ItemData.uiSize;
						entries[i].sName = selectedNode.ItemData.sName;
						entries[i].sDataType = selectedNode.ItemData.sDataType;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Writes the dialog state into the item. The value starts as the spinner's decimal text
		/// and is replaced by the text-box contents when complete access, byte array or an array
		/// type applies. In that case the data type and size are recomputed from the value count,
		/// overriding the length spinner.
		/// </summary>
		public void GetFormData(SDOITEM sdoitem)
		{
			sdoitem.uiIndex = (uint)_numIndex.Value;
			sdoitem.usSubIndex = (ushort)_numSubIndex.Value;
			sdoitem.sValue = _numValue.Value.ToString();
			sdoitem.sName = _tbName.Text;
			sdoitem.sDefault = _stDefault;
			sdoitem.sDataType = _stDatatype;
			sdoitem.stMinValue = _stMinValue;
			sdoitem.stMaxValue = _stMaxValue;
			sdoitem.uiSize = (uint)_numLength.Value;
			sdoitem.htEnumTexts = _htEnum;
			sdoitem.bCompleteAccess = _ckbCompleteAccess.Checked;
			// Complete access is recorded as possible exactly when its checkbox was shown.
			sdoitem.bCompleteAccessPossible = _ckbCompleteAccess.Visible;

			bool isArray = sdoitem.sDataType.ToLowerInvariant().Contains("array");

			if ((sdoitem.bCompleteAccess || _ckbByteArray.Checked) || isArray)
			{
				sdoitem.sValue = _tbCompleteAccess.Text;
				sdoitem.sDataType = CalcArrayDataType(sdoitem.sValue, out sdoitem.uiSize);
			}

			// The real test uses _stDatatype, not the possibly recomputed sdoitem.sDataType, so
			// real values also come from the text box.
			if (_stDatatype.ToLowerInvariant().Contains("real"))
			{
				sdoitem.sValue = _tbCompleteAccess.Text;
			}
		}

		/// <summary>
		/// Builds fresh items from the captured selection; each value starts as the entry's
		/// default.
		/// </summary>
		public void GetFormData(SDOITEM[] sdoitem)
		{
			try
			{
				for (int i = 0; i < sdoitem.Length; i++)
				{
					SDOSelectNode selectedNode = GetSelectedNode(i);
					if (selectedNode != null)
					{
						sdoitem[i] = new SDOITEM();
						sdoitem[i].uiIndex = selectedNode.ItemData.uiIndex;
						sdoitem[i].usSubIndex = selectedNode.ItemData.usSubIndex;
						// Rounds the bit size up to whole bytes: 1 becomes 8, 12 becomes 16, and
						// 16 stays 16.
						sdoitem[i].uiSize = ((selectedNode.ItemData.uiSize + 7) / 8) * 8;
						sdoitem[i].sName = selectedNode.ItemData.sName;
						sdoitem[i].sDataType = selectedNode.ItemData.sDataType;
						sdoitem[i].sDefault = selectedNode.ItemData.sDefault;
						sdoitem[i].sValue = selectedNode.ItemData.sDefault;
						sdoitem[i].htEnumTexts = selectedNode.ItemData.htEnumTexts;
						sdoitem[i].bCompleteAccess = selectedNode.ItemData.bCompleteAccess;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// With several nodes selected, the manual fields are locked, since GetFormData then reads
		/// the selection instead. With one node or none, the fields are reset. The complete-access
		/// box is offered when complete access is available and either nothing or a subindex-0
		/// entry is selected.
		/// </summary>
		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			SDOSelectNode selectedNode = GetSelectedNode();
			_ckbCompleteAccess.Visible = false;

			// is more than one element selected
			if (_parametersTree.SelectedNodes.Count > 1)
			{
				_numIndex.Enabled = false;
				_numSubIndex.Enabled = false;
				_numValue.Enabled = false;
				_tbName.Enabled = false;
				_numLength.Enabled = false;
				_comboDataType.Enabled = false;
				_ckbCompleteAccess.Checked = false;
			}
			else
			{
				_stMinValue = string.Empty;
				_stMaxValue = string.Empty;
				_tbCompleteAccess.Visible = false;
				_tbCompleteAccess.Text = string.Empty;
				_ckbCompleteAccess.Checked = false;
				_ckbCompleteAccess.Visible = (selectedNode == null && _bCompleteAccessAvailable) || (selectedNode != null && _bCompleteAccessAvailable && selectedNode.ItemData.usSubIndex < 1);
				_numIndex.Enabled = true;
				_numSubIndex.Enabled = true;
				_tbName.Enabled = true;
				_numLength.Enabled = true;

				if (_bPDOMappable == true)
				{
					_comboDataType.Enabled = true;
					_comboDataType.Visible = true;
					_numValue.Enabled = false;
					_numValue.Visible = false;
				}
				else
				{
					_numValue.Enabled = true;
					_numValue.Visible = true;
					_comboDataType.Enabled = true;
					_comboDataType.Visible = true;
				}
				_ckbByteArray.Checked = (selectedNode != null && selectedNode.ItemData.sDataType.ToLowerInvariant().Contains("array"));
			}

			if (selectedNode == null)
				return;

			// The non-short-circuit | always runs SelectCompleteObject, so a qualifying root gets
			// its complete-access buffer built even when it also passes the filter. A node that
			// neither passes the filter nor qualifies is not loaded into the fields.
			if (!(ShouldAddItem(selectedNode.ItemData, _bPDOMappable) | SelectCompleteObject(selectedNode)))
				return;

			// A zero size with a known type name is rejected with a message instead of being
			// loaded.
			if (selectedNode.ItemData.uiSize == 0 && selectedNode.ItemData.sDataType != "")
			{
				APEnvironment.MessageService.Error(Strings.UnsupportedDatatype, "UnsupportedDatatype");
				return; // Model is (no generic) readonly, so reset selection not needed.
			}

			SelectNode(selectedNode);
		}

		/// <summary>
		/// Builds the complete-access byte image of an object from its subentries' defaults and
		/// shows it in the text box. It applies only to a subindex-0 root with children, when
		/// complete access is available and the index is in the directory. Otherwise, or if any
		/// default fails to convert, it returns false. On success it also sets bCompleteAccess on
		/// the node's own item.
		/// </summary>
		private bool SelectCompleteObject(SDOSelectNode selectedNode)
		{
			// Is it a complete object?
			LList<SDOITEM> lSubSDOITEM;
			if (selectedNode.ItemData.usSubIndex != 0 ||
				!_bCompleteAccessAvailable ||
				!selectedNode.HasChildren ||
				!_sdoarray.TryGetValue(selectedNode.ItemData.uiIndex, out lSubSDOITEM))
				return false;

			// Add complete value to this item.
			byte[] byData = new byte[Math.Max((selectedNode.ItemData.uiSize + 7) / 8, 2)];
            // The buffer holds the root's bit size rounded up to bytes, with at least 2 bytes for
            // the leading count: 48 bits give 6 bytes, and 8 bits give 2.
            ushort countForSize = 0;
            // Subentry data starts after the 16-bit count. Each subentry advances the offset by
            // its size, even when its default is empty.
            uint uiMaxBitOffset = 16;
		    foreach (var sub in lSubSDOITEM)
		    {
		        if(sub.usSubIndex != 0)
		        {
		            countForSize = Math.Max(countForSize, sub.usSubIndex);
		            try
		            {
		                string tmp = sub.sDataType.ToLowerInvariant();
		                // Single bits are converted as a byte, so ConvertToRaw returns at least
		                // one byte for CopyValue to shift.
		                if (tmp == "bool" || tmp == "bit")
		                    tmp = "BYTE";
		                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(tmp, false, false, false, false);
		                IType type = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
		                IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
		                string value = sub.sDefault;
		                if (!string.IsNullOrEmpty(value))
		                {
		                    object data;
		                    TypeClass tcl;
		                    conv.GetInteger(value, out data, out tcl);
                            byte[] aData = APEnvironment.LanguageModelMgr.ConvertToRaw(data, type, Guid.Empty, ByteOrder.MachineDependent);
                            CopyValue(sub, uiMaxBitOffset, ref byData, aData);
                        }
                    }
		            catch
		            {
		                return false;
		            }
                    uiMaxBitOffset += sub.uiSize;
                }
            }

            // The highest subindex seen is stored low byte first in bytes 0 and 1; for example,
            // subentries 1 and 2 give 02 00.
            byData[0] = (byte)(countForSize & 0xff);
            byData[1] = (byte)((countForSize >> 8) & 0xff);
            selectedNode.ItemData.bCompleteAccess = true;
			_tbCompleteAccess.Text = ConvertHelper.ConvertArrayToString(byData);
		    return true;
        }

        /// <summary>
        /// Places one subentry's raw default into the buffer, at the entry's own bit offset when it
        /// has one and otherwise at the running offset. The buffer is passed by ref because it is
        /// resized when the value would run past its end.
        /// </summary>
        private void CopyValue(SDOITEM item, uint uiBitOffset, ref byte[] byData, byte[] byDefaultValue)
        {
            if (byDefaultValue == null)
                return;
            if (item.uiBitOffs > 0)
                uiBitOffset = item.uiBitOffs;
            // A one-bit value is ORed into its byte: bit offset 19 means byte 2, shift 3.
            if (item.uiSize == 1)
            {
                uint offset = uiBitOffset/8;
                byte bitOffset = (byte)(uiBitOffset%8);
                if (byData.Length <= offset)
                {
                    Array.Resize(ref byData, (int)offset + 1);
                }
                byData[offset] |= (byte) (byDefaultValue[0] << bitOffset);
            }
            else
            {
                // Wider values start at the next whole byte: bit offset 20 means byte 3, and bit
                // offset 16 means byte 2.
                uint offset = (uiBitOffset + 7) / 8;
                if (byData.Length < byDefaultValue.Length + offset)
                {
                    Array.Resize(ref byData, (int) (byDefaultValue.Length + offset));
                }
                byDefaultValue.CopyTo(byData, offset);
            }
        }

		/// <summary>
		/// Loads one selected node into the manual fields and picks which value control is shown.
		/// </summary>
		private void SelectNode(SDOSelectNode selectedNode)
		{
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			_numIndex.Value = selectedNode.ItemData.uiIndex;
			_numSubIndex.Value = selectedNode.ItemData.usSubIndex;
            // Clamped to the spinner range so the assignment cannot throw: 128 bits with a maximum
            // of 64 give 64.
            decimal uiSize = selectedNode.ItemData.uiSize;
            uiSize = Math.Min(uiSize, _numLength.Maximum);
            uiSize = Math.Max(uiSize, _numLength.Minimum);
            _numLength.Value = uiSize;

			bool bIsReal = selectedNode.ItemData.sDataType.ToLowerInvariant().Contains("real");
			bool bIsArray = selectedNode.ItemData.sDataType.ToLowerInvariant().Contains("array");

			// PDO mode never shows a value. SDO mode uses the text box for real, complete-access
			// and array values, and the spinner otherwise.
			if (_bPDOMappable == true)
			{
				_tbCompleteAccess.Visible = false;
				_numValue.Visible = false;
			}
			else
			{
				_tbCompleteAccess.Visible = (bIsReal || selectedNode.ItemData.bCompleteAccess) || bIsArray;
				_numValue.Visible = !_tbCompleteAccess.Visible && !bIsArray;
			}

			_tbName.Text = selectedNode.ItemData.sName;
			_stDefault = selectedNode.ItemData.sDefault;
			_htEnum = selectedNode.ItemData.htEnumTexts;
			_stMinValue = selectedNode.ItemData.stMinValue;
			_stMaxValue = selectedNode.ItemData.stMaxValue;
			_stDatatype = ETCHelper.CheckDataType(selectedNode.ItemData.sDataType, selectedNode.ItemData.uiSize);
		    // Only a listed type is selected as an item; the text is set in every case, so
		    // unlisted types still appear.
		    if (_comboDataType.Items.Contains(_stDatatype))
		    {
		        _comboDataType.SelectedItem = _stDatatype;
		    }
		    _comboDataType.Text = _stDatatype;
			_ckbCompleteAccess.Checked = selectedNode.ItemData.bCompleteAccess;

			// Runs after _stDatatype and the min/max strings are set, so the spinner limits match
			// the new node before its default is written.
			CalcValueMinMax();

			// set default value
			try
			{
				string stTemp = _stDefault;
				// Only the upper-case 0X prefix is rewritten to the IEC 16# form, so 0X1F becomes
				// 16#1F. The default is always parsed as unsigned.
				if (stTemp.Contains("0X"))
					stTemp = stTemp.Replace("0X", "16#");

				if (stTemp != "")
				{
				    uint uiValue;
                    ConvertHelper.ConvertToUInt32(converter, stTemp, out uiValue);
                    _numValue.Value = uiValue;
				}
				else
					_numValue.Value = 0;
			}
			catch
			{
				if (_numValue.Maximum >= 0 && _numValue.Minimum <= 0)
					_numValue.Value = 0;
			}

			if (!bIsReal && !selectedNode.ItemData.bCompleteAccess && !bIsArray)
			{
				ShowEnum();
			}
		}

		private void SetMinValue()
		{
			// A device-declared minimum overrides the type range; it is applied after
			// CalcValueMinMax's own limits.
			if (!string.IsNullOrEmpty(_stMinValue))
			{
				_numValue.Minimum = ConvertHelper.GetDecimalValue(_stMinValue, _stDatatype);
			}
		}

		private void SetMaxValue()
		{
			// A device-declared maximum overrides the type range in the same way.
			if (!string.IsNullOrEmpty(_stMaxValue))
			{
				_numValue.Maximum = ConvertHelper.GetDecimalValue(_stMaxValue, _stDatatype);
			}
		}

		// calculate value min-/maximum
		private void CalcValueMinMax()
		{
			// Sets the value spinner limits. Without a data type they come from the length in
			// bits: 8 bits give -128 to 255. With a type and an ITypeInfo3, BOOL/BIT give 0..1,
			// REAL/LREAL give the full decimal range, and other types give the range the type info
			// reports. The current value is then clamped, errors are ignored, and device limits
			// are applied last.
			try
			{
				if (string.IsNullOrEmpty(_stDatatype))
				{
					// The cast to byte takes the spinner value as a bit count.
					byte iBits = (byte)_numLength.Value;
					Int64 iValue = 1L << iBits;
					Int64 iMinus = 1L << (iBits - 1);

					_numValue.Maximum = iValue - 1;
					_numValue.Minimum = -iMinus;
				}
				else
				{
					IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_stDatatype, false, false, false, false);
					ICompiledType type = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
					if (APEnvironment.LanguageModelMgr.TypeInfo is ITypeInfo3)
					{
						ITypeInfo3 typeInfo = (ITypeInfo3)APEnvironment.LanguageModelMgr.TypeInfo;
						switch (type.Class)
						{
							case TypeClass.Bool:
							case TypeClass.Bit:
								_numValue.Minimum = 0;
								_numValue.Maximum = 1;
								break;
							case TypeClass.Real:
							case TypeClass.LReal:
								// All 96 mantissa bits are set, giving the extreme decimal values,
								// so real values are not bounded here.
								_numValue.Minimum = new decimal(-1, -1, -1, true, 0);
								_numValue.Maximum = new decimal(-1, -1, -1, false, 0);
								break;
							default:
								_numValue.Maximum = (decimal)typeInfo.GetTypeRangeHigh(type.Class);
								_numValue.Minimum = (decimal)typeInfo.GetTypeRangeLow(type.Class);
								break;
						}
					}
				}

				_numValue.Value = Math.Max(_numValue.Value, _numValue.Minimum);
				_numValue.Value = Math.Min(_numValue.Value, _numValue.Maximum);
			}
			catch
			{
				// nichts tun
			}
			SetMinValue();
			SetMaxValue();
		}

		private void ShowEnum()
		{
			// If enumeration texts exist, this lists them and selects the one whose key, as int or
			// as numeric string, equals the spinner value; no match leaves no selection. Otherwise
			// a null or empty list is replaced by a fresh one so later Add and Clear calls work,
			// and SDO mode falls back to the spinner.
			if (_htEnum?.Count > 0)
			{
				_cbEnum.Visible = true;
				_numValue.Visible = false;
				// i tracks each entry's combo position, which matches enumeration order because
				// entries are added in that order.
				int i = 0;
				_cbEnum.Items.Clear();
				foreach (DictionaryEntry item in _htEnum)
				{
					_cbEnum.Items.Add(item.Value);
					try
					{
						if ((item.Key is int) && ((int)item.Key) == _numValue.Value)
						{
							_cbEnum.SelectedIndex = i;
						}
						if (item.Key is String)
						{
							int iValue;
							if (int.TryParse(item.Key.ToString(), out iValue) && iValue == _numValue.Value)
							{
								_cbEnum.SelectedIndex = i;
							}
						}
					}
					catch
					{
					}

					i++;
				}
			}
			else
			{
				_htEnum = new System.Collections.SortedList();
				if (_bPDOMappable == false)
				{
					_cbEnum.Visible = false;
					_numValue.Visible = true;
				}
			}
		}

		private void _numLength_ValueChanged(object sender, EventArgs e)
		{
			// Limits are recomputed first because the length drives them when no data type is set.
			CalcValueMinMax();

			// length must be a multible of 8 (except PDOs)
			if (!this._bPDOMappable)
			{
				// In SDO mode the length snaps down to a multiple of 8 when that stays in range,
				// so 13 becomes 8. The reassignment raises this handler once more, where the value
				// is already aligned.
				int iNumber = ((int)_numLength.Value) / 8;

				if (iNumber * 8 >= _numLength.Minimum && iNumber * 8 <= _numLength.Maximum)
				{
					_numLength.Value = iNumber * 8;
				}
			}
		}

		private void _comboDataType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// BOOL and BIT fix the length at 1 bit for PDOs and 8 bits for SDOs. Other types take
			// their byte size times 8.
			_stDatatype = _comboDataType.SelectedItem.ToString();

			string stDatatype = _stDatatype.ToUpperInvariant();
			if (stDatatype == "BOOL" || stDatatype == "BIT")
			{
				_numLength.Value = _bPDOMappable ? 1 : 8;
				return;
			}

			// A type that fails to parse, or whose size lies outside the length limits, leaves the
			// length unchanged.
			try
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_stDatatype, false, false, false, false);
				ICompiledType type = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
				_numLength.Value = type.Size(null) * 8;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Maps the chosen text back to its key and writes it to the value spinner; keys that are
		/// neither int nor numeric strings leave the value alone.
		/// </summary>
		private void _cbEnum_SelectedIndexChanged(object sender, EventArgs e)
		{
			foreach (DictionaryEntry item in _htEnum)
			{
				if (((string)item.Value) == _cbEnum.Text)
				{
					try
					{
						if (item.Key is int)
						{
							_numValue.Value = (int)item.Key;
						}
						if (item.Key is String)
						{
							int iValue;
							if (int.TryParse(item.Key.ToString(), out iValue))
							{
								_numValue.Value = iValue;
							}
						}
					}
					catch
					{
					}
				}
			}
		}

		/// <summary>
		/// Shared by both checkboxes. Complete access or a byte array means the value is entered as
		/// comma-separated text, so length and type are locked, and complete access also locks the
		/// subindex. Complete access also forces the byte-array box on, which raises this handler
		/// again.
		/// </summary>
		private void checkbox_CheckedChanged(object sender, EventArgs e)
		{
			bool isReal = _comboDataType.Text.ToLowerInvariant().Contains("real");

			_tbCompleteAccess.Visible = _ckbCompleteAccess.Checked | isReal | _ckbByteArray.Checked;
			_numLength.Enabled = !_ckbCompleteAccess.Checked && !_ckbByteArray.Checked;
			_lblLength.Enabled = !_ckbCompleteAccess.Checked && !_ckbByteArray.Checked;
			_comboDataType.Enabled = !_ckbCompleteAccess.Checked && !_ckbByteArray.Checked;
			_ckbByteArray.Enabled = !_ckbCompleteAccess.Checked;

			if (_ckbCompleteAccess.Checked)
				_ckbByteArray.Checked = true;

			if (!_ckbCompleteAccess.Checked && !isReal && !_ckbByteArray.Checked)
			{
				// An array type name left over from text mode is cleared, so a scalar type has to
				// be chosen.
				if (_comboDataType.Text.ToLowerInvariant().Contains("array"))
				{
					_comboDataType.Text = string.Empty;
				}
				_stDatatype = _comboDataType.Text;
				// add enum-values for boolean
				if (_stDatatype.ToLowerInvariant() == "bool" || _stDatatype.ToLowerInvariant() == "bit")
				{
					// BOOL and BIT get False/True texts when no enumeration exists; CheckDataType
					// removes them again when the type changes.
					if (_htEnum.Count == 0)
					{
						_htEnum.Add(0, "False");
						_htEnum.Add(1, "True");
					}
				}
				ShowEnum();
			}
			else
			{
				// Revalidates the text box, which in array mode also rewrites the type name from
				// the value count.
				_tbCompleteAccess_TextChanged(sender, e);
				_numValue.Visible = false;
				_cbEnum.Visible = false;
				_htEnum.Clear();
			}

			_numSubIndex.Enabled = !_ckbCompleteAccess.Checked;
			if (_ckbCompleteAccess.Checked)
			{
				// Complete access always addresses subindex 0.
				_numSubIndex.Value = 0;
			}
			_lblSubIndex.Enabled = !_ckbCompleteAccess.Checked;
		}

		/// <summary>
		/// Validates the text value and the data type, showing errors beside the controls, and
		/// closes with OK only when both pass. The tree selection is captured in either case for
		/// the array GetFormData overloads.
		/// </summary>
		private void _btOK_Click(object sender, EventArgs e)
		{
			bool isError = false;

		    string stDatatype = string.Empty;
			// In complete-access or byte-array mode the type stays empty, so CheckValues tests
			// each comma-separated piece as a byte.
			if (!_ckbCompleteAccess.Checked && !_ckbByteArray.Checked)
				stDatatype = _comboDataType.Text;

		    if (_tbCompleteAccess.Visible && !CheckValues(_tbCompleteAccess.Text, stDatatype))
		    {
		        errorProvider1.SetError(_tbCompleteAccess, Strings.Error_Value_not_allowed);
		        isError = true;
		    }
			else
			{
				errorProvider1.SetError(_tbCompleteAccess, null);
			}

            if (!string.IsNullOrEmpty(stDatatype) && !ETCHelper.CheckDataType(stDatatype))
            {
                errorProvider1.SetError(_comboDataType, Strings.Error_Value_not_allowed);
                isError = true;
            }
            else
            {
                errorProvider1.SetError(_comboDataType, null);
            }

            if (!ETCHelper.CheckDataType(_comboDataType.Text))         // for _comboDataType Text and Index Changed are the same, so this isn't a duplike of "CheckDataType(object sender, EventArgs e)".
            {
                errorProvider1.SetError(_comboDataType, Strings.Error_Value_not_allowed);
                isError = true;
            }
            else
            {
                errorProvider1.SetError(_comboDataType, null);
            }

			if (!isError)
			{
				Close();
				DialogResult = DialogResult.OK;
			}


			_selectedNodes.Clear();
			if (_parametersTree.SelectedNodes != null && _parametersTree.SelectedNodes.Count > 0)
			{
				for (int i = 0; i < _parametersTree.SelectedNodes.Count; i++)
				{
					TreeTableViewNode node = _parametersTree.SelectedNodes[i];
					_selectedNodes.Add(_parametersTree.GetModelNode(node) as SDOSelectNode);
				}
			}
		}

		private void _comboDataType_TextChanged(object sender, EventArgs e)
		{
			// Runs CheckDataType first, which updates _stDatatype, and then fits the length.
			// BOOL/BIT get 8 bits in SDO mode and 1 in PDO mode. Other types take their length
			// from ScanforDatalength, with a minimum of 8 in PDO mode.
			CheckDataType(sender, e);

			string stDatatype = _stDatatype.ToUpperInvariant();
			if (stDatatype == "BOOL" || stDatatype == "BIT")
			{
				if (_bPDOMappable == false)
				{
					_numLength.Value = 8;
				}
				else
				{
					// The minimum is lowered before the value is set, so 1 is accepted.
					_numLength.Minimum = 1;
					try
					{
						_numLength.Value = 1;
					}
					catch
					{
					}
				}
			}
			else
			{
				if (_bPDOMappable == true)
				{
					_numLength.Minimum = 8;
				}
				if (!string.IsNullOrEmpty(_stDatatype))
				{
					ScanforDatalength();
				}
			}
		}

		/// <summary>
		/// Sets the length from the parsed type's byte size. The maximum is 64 bits unless the type
		/// is larger; then it is the type's size, capped at 255 in PDO mode, so a 16-byte type
		/// gives 128 in both modes. A type that fails to parse leaves the length as it is.
		/// </summary>
		private void ScanforDatalength()
		{
			try
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_stDatatype, false, false, false, false);
				ICompiledType type = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
				int length = type.Size(null) * 8;
				if (length > 64)
				{
					if (_bPDOMappable == true)
					{
						_numLength.Maximum = Math.Min(length, 255);
					}
					else
					{
						_numLength.Maximum = length;
					}
				}
				else
				{
					_numLength.Maximum = 64;
				}
				_numLength.Value = length;

			}
			catch
			{
				//wait user will correct wrong input
			}
		}

		private void CheckDataType(object sender, EventArgs e)
		{

			// An invalid type only shows an error and leaves _stDatatype as it was.
			if (!ETCHelper.CheckDataType(_comboDataType.Text))
			{
				errorProvider1.SetError(_comboDataType, Strings.Error_Value_not_allowed);
				return;
			}
			errorProvider1.SetError(_comboDataType, null);


			// The list is cleared when the previous type was BOOL or BIT, before _stDatatype takes
			// the new text, so texts belonging to that type go away.
			if (_stDatatype.ToLowerInvariant() == "bool" || _stDatatype.ToLowerInvariant() == "bit")
			{
				if (_htEnum.Count != 0)
				{
					_htEnum.Clear();
				}
			}

			_stDatatype = _comboDataType.Text;
			CalcValueMinMax();

			// In SDO mode the checkbox logic reruns to pick the spinner, enumeration or text box
			// for the new type.
			if (_bPDOMappable == false)
			{
				checkbox_CheckedChanged(sender, e);
			}
		}

		private void _numValue_KeyPress(object sender, KeyPressEventArgs e)
		{
			// The value spinner takes whole numbers only, so decimal separators are discarded.
			if (e.KeyChar == '.' || e.KeyChar == ',')
				e.Handled = true;
		}

		/// <summary>
		/// Skipped while the box is hidden. In complete-access or byte-array mode the combo text
		/// becomes the array type for the current value count, and the values are checked as bytes;
		/// otherwise they are checked against the combo's type.
		/// </summary>
		private void _tbCompleteAccess_TextChanged(object sender, EventArgs e)
		{
			if (!_tbCompleteAccess.Visible)
			{
				return;
			}

			string stDatatype = string.Empty;
			if (!_ckbCompleteAccess.Checked && !_ckbByteArray.Checked)
				stDatatype = _comboDataType.Text;
			else
			{
				uint uiLength;
				_comboDataType.Text = CalcArrayDataType(_tbCompleteAccess.Text, out uiLength);
			}

			if (!CheckValues(_tbCompleteAccess.Text, stDatatype))
			{
				errorProvider1.SetError(_tbCompleteAccess, Strings.Error_Value_not_allowed);
				return;
			}
			errorProvider1.SetError(_tbCompleteAccess, null);
		}

		/// <summary>
		/// Real types accept one value that converts to double. Any other type name, including an
		/// empty one, is treated as a list of comma-separated bytes, and every piece must pass
		/// ConvertHelper.ConvertToByte. An empty string is a single empty piece.
		/// </summary>
		internal static bool CheckValues(string stValues, string stDatatype)
		{
			if (stDatatype.ToLowerInvariant().Contains("real"))
			{
				double dummy;
				if (!ConvertHelper.ConvertToDouble(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), stValues, out dummy))
				{
					return false;
				}
			}
			else
			{
				IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				var values = stValues.Split(',');
			    if (values.Length == 0)
			    {
			        return false;
			    }
			    for (int i = 0; i < values.Length; i++)
				{
					string temp = values[i];
				    byte dummy;
				    if (!ConvertHelper.ConvertToByte(converter, temp, out dummy))
				    {
				        return false;
				    }
				}
			}
			return true;
		}
	}
}
