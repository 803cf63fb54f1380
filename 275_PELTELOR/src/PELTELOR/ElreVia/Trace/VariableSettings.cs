/*
 * Provides a Windows Forms panel for editing one trace signal: its variable or IO parameter name,
 * graph colour, line and point style, lower and upper warning limits with their colours, and its
 * Y-axis appearance. Fill loads the controls from a VariableNode's Signal while _bInInit is set,
 * so the change handlers stay quiet during loading. After that, each handler writes the new value
 * straight into that signal. Most handlers also copy the value to every other node in the owning
 * dialog's SelectedVariables, so one edit applies to the whole selection. Names are checked
 * through ConfH and PH, and problems are reported on the shared ErrorProvider.
 */
namespace PELTELOR.ElreVia.Trace
{
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.FPlot;
    using PELTELOR.ElreVia.IECTextEditor;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.TraceObject;
    using PELTELOR.ElreVia.Utilities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Links the control to its online help topic. The same string is exposed as HelpURL.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_dlg_trace_configuration.htm")]
    public class VariableSettings : UserControl
    {
        /// <summary>
        /// Category used for IO parameters: for completion, for the input assistant, and for
        /// resolving a typed display path to a ParamLoc.
        /// </summary>
        private IInputAssistantCategory2 _catParams;
        private TraceConfigDialog _configDialog;
        private IContainer components;
        public const string HelpURL = "elrevia.chm::/_cds_dlg_trace_configuration.htm";
        /// <summary>
        /// When true, _cbSignal is shown and lets the user choose a variable (index 0) or an IO
        /// parameter (index 1). When false, only variables are possible.
        /// </summary>
        private bool _bAllowParams;
        /// <summary>
        /// Set while Fill pushes signal values into the controls, so handlers fired by those
        /// assignments don't write them back or copy them to other selected variables.
        /// </summary>
        private bool _bInInit;
        private ComboBox _cbLineType;
        private PELTELOR.ElreVia.Controls.Controls.ColorPicker _colorPickerMaxWarningColor;
        private PELTELOR.ElreVia.Controls.Controls.ColorPicker _colorPickerMinWarningColor;
        private ComboBox _cbPointType;
        private ComboBox _cbSignal;
        private PELTELOR.ElreVia.Controls.Controls.ColorPicker _GraphColorPicker;
        private CheckBox _checkBoxActivateMaxWarningArea;
        private CheckBox _checkBoxActivateMinWarningArea;
        private Button _InputAssistantVariable;
        private Button _btAppearance;
        private TextBox _textBoxCriticalLowerLimit;
        private TextBox _textBoxCriticalUpperLimit;
        private Label _labelGraphColor;
        private Label _labelGraphType;
        private Label _VariableLabel;
        private Label _labelMinWarningColor;
        private Label _labelMaxWarningColor;
        private Label _labelCriticalLowerLimit;
        private Label _labelCriticalUpperLimit;
        private ErrorProvider _errorProvider;
        private GroupBox _groupBoxVariableSettings;
        private ISingleLineIECTextEditor3 _editorTraceVariable;
        private Panel _panelTraceVariable;
        /// <summary>
        /// Raw parameter location string. When parameters are allowed, FillTraceVarOrParam keeps
        /// exactly one of this and _stTraceVar non-empty.
        /// </summary>
        private string _stTraceParam;
        private string _stTraceVar;
        /// <summary>
        /// Signal currently being edited. Handlers dereference it, so Fill must run before the user
        /// can change any control.
        /// </summary>
        private TraceSignal _tv;
        private VariableNode _varNode;
        private ToolTip m_tt;
        private Label _labelPointType;

        /// <summary>
        /// InitializeComponent must run first because the editor is created inside
        /// _panelTraceVariable and gets its tooltip from m_tt. InitControlState comes last because
        /// it disables the editor's Control for device traces.
        /// </summary>
        public VariableSettings(TraceConfigDialog configDialog, bool bAllowParams, IInputAssistantCategory2 catParams)
        {
            this._configDialog = configDialog;
            this._bAllowParams = bAllowParams;
            this.InitializeComponent();
            this._catParams = catParams;
            this._editorTraceVariable = ConfH.CreateIECEditor(this._configDialog.MetaObject, this._panelTraceVariable, new EventHandler(this.TraceVariable_TextChanged), true, new Fun0<IInputAssistantCategory[]>(this.CreateIntelliSenseCategories));
            this._editorTraceVariable.KeyDown += new KeyEventHandler(this.OnKeyDown);
            this.m_tt.SetToolTip(this._editorTraceVariable.Control, ElreVia.Trace.Strings.TooltipTraceVariable);
            this.InitControlState();
        }

        /// <summary>
        /// Called by the editor whenever it needs completion categories. It reads IoParamSelected
        /// at call time, so switching _cbSignal changes what is offered. It always returns a single
        /// category: either a fresh variable category limited to primitive type classes, or the
        /// parameter category.
        /// </summary>
        private IInputAssistantCategory[] CreateIntelliSenseCategories()
        {
            IInputAssistantCategory2 selectedCategory;
            if (!this.IoParamSelected)
            {
                IInputAssistantCategory2 varCategory = ConfH.CreateVarInputCategory(ElreVia.Trace.Strings.TraceVariablesCategory, ConfH.PrimitiveTypeClasses);
                selectedCategory = varCategory;
            }
            else
            {
                selectedCategory = this._catParams;
            }
            IInputAssistantCategory2 cat = selectedCategory;
            return new IInputAssistantCategory[] { cat };
        }

        /// <summary>
        /// Parses both limit boxes whether or not their checkboxes are active, and puts any error
        /// only on the box the caller says changed. Example: lower "10", upper "5", bLowerChanged
        /// true; the error goes on the lower box, the upper box is cleared, and the result is
        /// false. Equal limits pass. On success dVal is the value of the changed side, and both
        /// errors are cleared.
        /// </summary>
        private bool CheckLimits(bool bLowerChanged, out double dVal)
        {
            dVal = 0.0;
            bool bPureGeneric = false;
            double dLower = ConfH.ConvertFromIEC(this._textBoxCriticalLowerLimit.Text.Trim(), out bPureGeneric);
            bool bPureGeneric2 = false;
            double dUpper = ConfH.ConvertFromIEC(this._textBoxCriticalUpperLimit.Text.Trim(), out bPureGeneric2);
            // The out flags from ConvertFromIEC decide that a text is not numeric. Each box is
            // marked on its own, so both can show an error at once.
            if (bPureGeneric || bPureGeneric2)
            {
                this._errorProvider.SetError(this._textBoxCriticalLowerLimit, bPureGeneric ? ElreVia.Trace.Strings.NumericValueExpected : "");
                this._errorProvider.SetError(this._textBoxCriticalUpperLimit, bPureGeneric2 ? ElreVia.Trace.Strings.NumericValueExpected : "");
                return false;
            }
            if (dLower > dUpper)
            {
                this._errorProvider.SetError(this._textBoxCriticalLowerLimit, bLowerChanged ? ElreVia.Trace.Strings.LowerLimitGTUpperLimit : "");
                this._errorProvider.SetError(this._textBoxCriticalUpperLimit, !bLowerChanged ? ElreVia.Trace.Strings.LowerLimitGTUpperLimit : "");
                return false;
            }
            dVal = bLowerChanged ? dLower : dUpper;
            this._errorProvider.SetError(this._textBoxCriticalLowerLimit, "");
            this._errorProvider.SetError(this._textBoxCriticalUpperLimit, "");
            return true;
        }

        /// <summary>
        /// Does nothing for device traces, whose editor InitControlState has disabled. The ASCII
        /// test runs before the name lookup, so a non-ASCII name reports that error rather than an
        /// unknown name. For variables, the message text returned by IsTraceVariable becomes the
        /// error.
        /// </summary>
        private void CheckTraceVar()
        {
            if (!this._configDialog.IsDeviceTrace())
            {
                IType typeRes;
                string res = "";
                if (this.IoParamSelected)
                {
                    if (!IsASCII(this._stTraceParam))
                    {
                        this._errorProvider.SetError(this._panelTraceVariable, ElreVia.Trace.Strings.Err_NonASCIICharacters);
                    }
                    else if (!PH.ParameterExists(this._stTraceParam))
                    {
                        this._errorProvider.SetError(this._panelTraceVariable, ElreVia.Trace.Strings.UnknownTraceParameter);
                    }
                    else
                    {
                        this._errorProvider.SetError(this._panelTraceVariable, "");
                    }
                }
                else if (!IsASCII(this._stTraceVar))
                {
                    this._errorProvider.SetError(this._panelTraceVariable, ElreVia.Trace.Strings.Err_NonASCIICharacters);
                }
                else if (ConfH.IsTraceVariable(this._configDialog.MetaObject, this._stTraceVar, this._bAllowParams, out typeRes, out res))
                {
                    this._errorProvider.SetError(this._panelTraceVariable, "");
                }
                else
                {
                    this._errorProvider.SetError(this._panelTraceVariable, res);
                }
                // Keeps the icon on the left of the panel, whichever branch set the error.
                this._errorProvider.SetIconAlignment(this._panelTraceVariable, ErrorIconAlignment.MiddleLeft);
            }
        }

        /// <summary>
        /// Either choice empties the editor, so a name entered for one kind is not kept for the
        /// other. FillTraceVarOrParam detaches this handler while it sets the index, so loading a
        /// name does not erase it.
        /// </summary>
        private void _cbSignal_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this._bInInit)
            {
                if (this._cbSignal.SelectedIndex == 0)
                {
                    this._editorTraceVariable.Text = "";
                }
                else if (this._cbSignal.SelectedIndex == 1)
                {
                    this._editorTraceVariable.Text = "";
                }
                else
                {
                    // The combo holds two items, so any other index hits this debug check.
                    Debug.Fail("Internal error");
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Clears old error marks before loading the node's signal into every control. The finally
        /// block resets _bInInit even if a conversion throws, so the handlers are not left
        /// disabled.
        /// </summary>
        public void Fill(VariableNode varNode, RecordNode recordNode)
        {
            this._bInInit = true;
            try
            {
                this._errorProvider.SetError(this._panelTraceVariable, "");
                this._errorProvider.SetError(this._textBoxCriticalLowerLimit, "");
                this._errorProvider.SetError(this._textBoxCriticalUpperLimit, "");
                this._varNode = varNode;
                this._tv = varNode.Signal;
                // Chooses variable or parameter mode from the stored name and runs CheckTraceVar.
                // bSave is false, so nothing is written back.
                this.FillTraceVarOrParam(this._tv.VariableName, false);
                this._GraphColorPicker.Color = Color.FromArgb(this._tv.nGraphColor);
                // nGraphType packs both line style and point style; TH splits it into the two
                // enums, which are then mapped to combo indices.
                this._cbLineType.SelectedIndex = IndexFromLineType(TH.CvtToLineType(this._tv.nGraphType));
                this._cbPointType.SelectedIndex = IndexFromPointType(TH.CvtToPointType(this._tv.nGraphType));
                this._checkBoxActivateMinWarningArea.Checked = this._tv.bActivateMinWarning;
                // Limits are shown as IEC LReal literals so CheckLimits can parse them back with
                // ConvertFromIEC.
                this._textBoxCriticalLowerLimit.Text = ConfH.ConvertToIEC(this._tv.fMinWarningArea, TypeClass.LReal);
                this._textBoxCriticalLowerLimit.Enabled = this._tv.bActivateMinWarning;
                this._colorPickerMinWarningColor.Color = Color.FromArgb(this._tv.nMinColor);
                this._colorPickerMinWarningColor.Enabled = this._tv.bActivateMinWarning;
                this._checkBoxActivateMaxWarningArea.Checked = this._tv.bActivateMaxWarning;
                this._textBoxCriticalUpperLimit.Text = ConfH.ConvertToIEC(this._tv.fMaxWarningArea, TypeClass.LReal);
                this._textBoxCriticalUpperLimit.Enabled = this._tv.bActivateMaxWarning;
                this._colorPickerMaxWarningColor.Color = Color.FromArgb(this._tv.nMaxColor);
                this._colorPickerMaxWarningColor.Enabled = this._tv.bActivateMaxWarning;
                this._editorTraceVariable.Control.Select();
                double dVal;
                // Re-checks the loaded limits, marking the lower box if lower exceeds upper. The
                // result is not used.
                this.CheckLimits(true, out dVal);
            }
            finally
            {
                this._bInInit = false;
            }
        }

        /// <summary>
        /// Sorts a name into parameter or variable mode and updates the editor, the combo, and both
        /// backing strings. It is called from Fill with bSave false and from the input assistant
        /// with bSave true.
        /// </summary>
        private void FillTraceVarOrParam(string stTrace, bool bSave)
        {
            if (this._bAllowParams)
            {
                if (PH.IsParamLoc(stTrace))
                {
                    // The handler is detached around the index change. Otherwise
                    // _cbSignal_SelectedIndexChanged would clear the editor, because _bInInit is
                    // not set when this is called from the input assistant.
                    this._cbSignal.SelectedIndexChanged -= new EventHandler(this._cbSignal_SelectedIndexChanged);
                    this._cbSignal.SelectedIndex = 1;
                    this._cbSignal.SelectedIndexChanged += new EventHandler(this._cbSignal_SelectedIndexChanged);
                    this._stTraceParam = stTrace;
                    this._stTraceVar = "";
                    // The editor shows the parameter's visible name, while _stTraceParam keeps the
                    // raw location string used for storage and validation.
                    this._editorTraceVariable.Text = PH.VisibleName(stTrace, false, false);
                    if (bSave)
                    {
                        this._tv.VariableName = this._stTraceParam;
                        this._varNode.Invalidate();
                    }
                }
                else
                {
                    this._cbSignal.SelectedIndexChanged -= new EventHandler(this._cbSignal_SelectedIndexChanged);
                    this._cbSignal.SelectedIndex = 0;
                    this._cbSignal.SelectedIndexChanged += new EventHandler(this._cbSignal_SelectedIndexChanged);
                    this._stTraceParam = "";
                    this._stTraceVar = stTrace;
                    // In variable mode bSave is not consulted, so this branch writes nothing to
                    // _tv.
                    this._editorTraceVariable.Text = stTrace;
                }
            }
            else
            {
                this._stTraceVar = stTrace;
                this._editorTraceVariable.Text = stTrace;
            }
            this.CheckTraceVar();
        }

        /// <summary>
        /// Unlike the warning-colour handlers, this one invalidates each changed node as well as
        /// this one, so the new graph colour shows in the node display.
        /// </summary>
        private void GraphColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!this._bInInit)
            {
                this._tv.nGraphColor = this._GraphColorPicker.Color.ToArgb();
                this._varNode.Invalidate();
                foreach (VariableNode var in this._configDialog.SelectedVariables)
                {
                    if (var != this._varNode)
                    {
                        var.Signal.nGraphColor = this._tv.nGraphColor;
                        var.Invalidate();
                    }
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VariableSettings));
            this._panelTraceVariable = new Panel();
            this._cbLineType = new ComboBox();
            this._labelGraphType = new Label();
            this._GraphColorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
            this._labelGraphColor = new Label();
            this._VariableLabel = new Label();
            this._InputAssistantVariable = new Button();
            this._groupBoxVariableSettings = new GroupBox();
            this._cbPointType = new ComboBox();
            this._labelPointType = new Label();
            this._cbSignal = new ComboBox();
            this._btAppearance = new Button();
            this._colorPickerMaxWarningColor = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
            this._labelMaxWarningColor = new Label();
            this._textBoxCriticalUpperLimit = new TextBox();
            this._checkBoxActivateMaxWarningArea = new CheckBox();
            this._labelCriticalUpperLimit = new Label();
            this._labelMinWarningColor = new Label();
            this._textBoxCriticalLowerLimit = new TextBox();
            this._checkBoxActivateMinWarningArea = new CheckBox();
            this._labelCriticalLowerLimit = new Label();
            this._colorPickerMinWarningColor = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
            this._errorProvider = new ErrorProvider(this.components);
            this.m_tt = new ToolTip(this.components);
            this._groupBoxVariableSettings.SuspendLayout();
            ((ISupportInitialize) this._errorProvider).BeginInit();
            base.SuspendLayout();
            resources.ApplyResources(this._panelTraceVariable, "_panelTraceVariable");
            this._panelTraceVariable.BorderStyle = BorderStyle.Fixed3D;
            this._panelTraceVariable.Name = "_panelTraceVariable";
            this._cbLineType.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbLineType.Items.AddRange(new object[] { resources.GetString("_cbLineType.Items"), resources.GetString("_cbLineType.Items1"), resources.GetString("_cbLineType.Items2") });
            resources.ApplyResources(this._cbLineType, "_cbLineType");
            this._cbLineType.Name = "_cbLineType";
            this.m_tt.SetToolTip(this._cbLineType, resources.GetString("_cbLineType.ToolTip"));
            this._cbLineType.SelectedIndexChanged += new EventHandler(this.OnLineOrPointTypeChanged);
            resources.ApplyResources(this._labelGraphType, "_labelGraphType");
            this._labelGraphType.Name = "_labelGraphType";
            this._GraphColorPicker.Color = Color.Black;
            resources.ApplyResources(this._GraphColorPicker, "_GraphColorPicker");
            this._GraphColorPicker.Name = "_GraphColorPicker";
            this._GraphColorPicker.SelectedNamedColor = null;
            this.m_tt.SetToolTip(this._GraphColorPicker, resources.GetString("_GraphColorPicker.ToolTip"));
            this._GraphColorPicker.SelectedColorChanged += new EventHandler(this.GraphColorPicker_SelectedColorChanged);
            resources.ApplyResources(this._labelGraphColor, "_labelGraphColor");
            this._labelGraphColor.Name = "_labelGraphColor";
            resources.ApplyResources(this._VariableLabel, "_VariableLabel");
            this._VariableLabel.Name = "_VariableLabel";
            resources.ApplyResources(this._InputAssistantVariable, "_InputAssistantVariable");
            this._InputAssistantVariable.Name = "_InputAssistantVariable";
            this._InputAssistantVariable.Click += new EventHandler(this.InputAssistantVariable_Click);
            this._groupBoxVariableSettings.Controls.Add(this._cbPointType);
            this._groupBoxVariableSettings.Controls.Add(this._labelPointType);
            this._groupBoxVariableSettings.Controls.Add(this._panelTraceVariable);
            this._groupBoxVariableSettings.Controls.Add(this._cbSignal);
            this._groupBoxVariableSettings.Controls.Add(this._cbLineType);
            this._groupBoxVariableSettings.Controls.Add(this._btAppearance);
            this._groupBoxVariableSettings.Controls.Add(this._labelGraphType);
            this._groupBoxVariableSettings.Controls.Add(this._colorPickerMaxWarningColor);
            this._groupBoxVariableSettings.Controls.Add(this._GraphColorPicker);
            this._groupBoxVariableSettings.Controls.Add(this._labelMaxWarningColor);
            this._groupBoxVariableSettings.Controls.Add(this._labelGraphColor);
            this._groupBoxVariableSettings.Controls.Add(this._textBoxCriticalUpperLimit);
            this._groupBoxVariableSettings.Controls.Add(this._InputAssistantVariable);
            this._groupBoxVariableSettings.Controls.Add(this._checkBoxActivateMaxWarningArea);
            this._groupBoxVariableSettings.Controls.Add(this._VariableLabel);
            this._groupBoxVariableSettings.Controls.Add(this._labelCriticalUpperLimit);
            this._groupBoxVariableSettings.Controls.Add(this._labelMinWarningColor);
            this._groupBoxVariableSettings.Controls.Add(this._textBoxCriticalLowerLimit);
            this._groupBoxVariableSettings.Controls.Add(this._checkBoxActivateMinWarningArea);
            this._groupBoxVariableSettings.Controls.Add(this._labelCriticalLowerLimit);
            this._groupBoxVariableSettings.Controls.Add(this._colorPickerMinWarningColor);
            resources.ApplyResources(this._groupBoxVariableSettings, "_groupBoxVariableSettings");
            this._groupBoxVariableSettings.Name = "_groupBoxVariableSettings";
            this._groupBoxVariableSettings.TabStop = false;
            this._cbPointType.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbPointType.Items.AddRange(new object[] { resources.GetString("_cbPointType.Items"), resources.GetString("_cbPointType.Items1"), resources.GetString("_cbPointType.Items2") });
            resources.ApplyResources(this._cbPointType, "_cbPointType");
            this._cbPointType.Name = "_cbPointType";
            this.m_tt.SetToolTip(this._cbPointType, resources.GetString("_cbPointType.ToolTip"));
            this._cbPointType.SelectedIndexChanged += new EventHandler(this.OnLineOrPointTypeChanged);
            resources.ApplyResources(this._labelPointType, "_labelPointType");
            this._labelPointType.Name = "_labelPointType";
            this._cbSignal.BackColor = SystemColors.Control;
            this._cbSignal.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbSignal, "_cbSignal");
            this._cbSignal.FormattingEnabled = true;
            this._cbSignal.Items.AddRange(new object[] { resources.GetString("_cbSignal.Items"), resources.GetString("_cbSignal.Items1") });
            this._cbSignal.Name = "_cbSignal";
            this._cbSignal.SelectedIndexChanged += new EventHandler(this._cbSignal_SelectedIndexChanged);
            resources.ApplyResources(this._btAppearance, "_btAppearance");
            this._btAppearance.Name = "_btAppearance";
            this._btAppearance.Click += new EventHandler(this.OnButtonAppearanceClick);
            this._colorPickerMaxWarningColor.Color = Color.Black;
            resources.ApplyResources(this._colorPickerMaxWarningColor, "_colorPickerMaxWarningColor");
            this._colorPickerMaxWarningColor.Name = "_colorPickerMaxWarningColor";
            this._colorPickerMaxWarningColor.SelectedNamedColor = null;
            this._colorPickerMaxWarningColor.SelectedColorChanged += new EventHandler(this.OnColorPickerMaxWarningColor_SelectedColorChanged);
            resources.ApplyResources(this._labelMaxWarningColor, "_labelMaxWarningColor");
            this._labelMaxWarningColor.Name = "_labelMaxWarningColor";
            this._errorProvider.SetIconAlignment(this._textBoxCriticalUpperLimit, (ErrorIconAlignment) resources.GetObject("_textBoxCriticalUpperLimit.IconAlignment"));
            resources.ApplyResources(this._textBoxCriticalUpperLimit, "_textBoxCriticalUpperLimit");
            this._textBoxCriticalUpperLimit.Name = "_textBoxCriticalUpperLimit";
            this._textBoxCriticalUpperLimit.TextChanged += new EventHandler(this.OnTextBoxCriticalUpperLimit_TextChanged);
            resources.ApplyResources(this._checkBoxActivateMaxWarningArea, "_checkBoxActivateMaxWarningArea");
            this._checkBoxActivateMaxWarningArea.Name = "_checkBoxActivateMaxWarningArea";
            this._checkBoxActivateMaxWarningArea.CheckedChanged += new EventHandler(this.OncheckBoxActivateMaxWarningArea_CheckedChanged);
            resources.ApplyResources(this._labelCriticalUpperLimit, "_labelCriticalUpperLimit");
            this._labelCriticalUpperLimit.Name = "_labelCriticalUpperLimit";
            resources.ApplyResources(this._labelMinWarningColor, "_labelMinWarningColor");
            this._labelMinWarningColor.Name = "_labelMinWarningColor";
            this._errorProvider.SetIconAlignment(this._textBoxCriticalLowerLimit, (ErrorIconAlignment) resources.GetObject("_textBoxCriticalLowerLimit.IconAlignment"));
            resources.ApplyResources(this._textBoxCriticalLowerLimit, "_textBoxCriticalLowerLimit");
            this._textBoxCriticalLowerLimit.Name = "_textBoxCriticalLowerLimit";
            this._textBoxCriticalLowerLimit.TextChanged += new EventHandler(this.OnTextBoxCriticalLowerLimit_TextChanged);
            resources.ApplyResources(this._checkBoxActivateMinWarningArea, "_checkBoxActivateMinWarningArea");
            this._checkBoxActivateMinWarningArea.Name = "_checkBoxActivateMinWarningArea";
            this._checkBoxActivateMinWarningArea.CheckedChanged += new EventHandler(this.OncheckBoxActivateMinWarningArea_CheckedChanged);
            resources.ApplyResources(this._labelCriticalLowerLimit, "_labelCriticalLowerLimit");
            this._labelCriticalLowerLimit.Name = "_labelCriticalLowerLimit";
            this._colorPickerMinWarningColor.Color = Color.Black;
            resources.ApplyResources(this._colorPickerMinWarningColor, "_colorPickerMinWarningColor");
            this._colorPickerMinWarningColor.Name = "_colorPickerMinWarningColor";
            this._colorPickerMinWarningColor.SelectedNamedColor = null;
            this._colorPickerMinWarningColor.SelectedColorChanged += new EventHandler(this.OnColorPickerMinWarningColor_SelectedColorChanged);
            this._errorProvider.ContainerControl = this;
            base.Controls.Add(this._groupBoxVariableSettings);
            resources.ApplyResources(this, "$this");
            base.MinimumSize = new System.Drawing.Size(400, 370);
            base.Name = "VariableSettings";
            this._groupBoxVariableSettings.ResumeLayout(false);
            this._groupBoxVariableSettings.PerformLayout();
            ((ISupportInitialize) this._errorProvider).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The returned index must match the item order in _cbLineType. An unexpected enum value
        /// triggers Debug.Fail and falls back to index 0.
        /// </summary>
        private static int IndexFromLineType(PlotConfig.ELineType eLineType)
        {
            switch (eLineType)
            {
                case PlotConfig.ELineType.Fine:
                    return 0;

                case PlotConfig.ELineType.Coarse:
                    return 1;

                case PlotConfig.ELineType.None:
                    return 2;
            }
            Debug.Fail("Internal error");
            return 0;
        }

        private static int IndexFromPointType(PlotConfig.EPointType ePointType)
        {
            switch (ePointType)
            {
                case PlotConfig.EPointType.Small:
                    return 0;

                case PlotConfig.EPointType.Large:
                    return 1;

                case PlotConfig.EPointType.None:
                    return 2;
            }
            Debug.Fail("Internal error");
            return 0;
        }

        /// <summary>
        /// Inverse of IndexFromLineType. An unmatched index, including -1 when nothing is selected,
        /// maps to None rather than Fine.
        /// </summary>
        private static PlotConfig.ELineType IndexToLineType(int idx)
        {
            switch (idx)
            {
                case 0:
                    return PlotConfig.ELineType.Fine;

                case 1:
                    return PlotConfig.ELineType.Coarse;

                case 2:
                    return PlotConfig.ELineType.None;
            }
            Debug.Fail("Internal error");
            return PlotConfig.ELineType.None;
        }

        /// <summary>
        /// Inverse of IndexFromPointType. An unmatched index maps to None.
        /// </summary>
        private static PlotConfig.EPointType IndexToPointType(int idx)
        {
            switch (idx)
            {
                case 0:
                    return PlotConfig.EPointType.Small;

                case 1:
                    return PlotConfig.EPointType.Large;

                case 2:
                    return PlotConfig.EPointType.None;
            }
            Debug.Fail("Internal error");
            return PlotConfig.EPointType.None;
        }

        /// <summary>
        /// For device traces, disabling the button also blocks F2, because OnKeyDown checks the
        /// button's Enabled state. The plain label and the variable/parameter combo occupy the same
        /// role, so exactly one of them is visible.
        /// </summary>
        private void InitControlState()
        {
            if (this._configDialog.IsDeviceTrace())
            {
                this._InputAssistantVariable.Enabled = false;
                this._editorTraceVariable.Control.Enabled = false;
            }
            this._VariableLabel.Visible = !this._bAllowParams;
            this._cbSignal.Visible = this._bAllowParams;
        }

        /// <summary>
        /// UTF-8 uses one byte for each ASCII character and two or more for any other, so the byte
        /// count equals the length only for pure ASCII. Example: "Temp" is 4 bytes and 4 chars, so
        /// true; "Tür" is 4 bytes and 3 chars, so false.
        /// </summary>
        private static bool IsASCII(string st)
        {
            return ((Encoding.UTF8.GetByteCount(st) == st.Length) ? true : false);
        }

        /// <summary>
        /// Enables the upper-limit box and colour picker to match the checkbox, stores the flag on
        /// every selected signal, then re-checks limits against the upper side.
        /// </summary>
        private void OncheckBoxActivateMaxWarningArea_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bInInit)
            {
                this._textBoxCriticalUpperLimit.Enabled = this._checkBoxActivateMaxWarningArea.Checked;
                this._colorPickerMaxWarningColor.Enabled = this._checkBoxActivateMaxWarningArea.Checked;
                this._tv.bActivateMaxWarning = this._checkBoxActivateMaxWarningArea.Checked;
                foreach (VariableNode var in this._configDialog.SelectedVariables)
                {
                    if (var != this._varNode)
                    {
                        var.Signal.bActivateMaxWarning = this._tv.bActivateMaxWarning;
                    }
                }
                double dVal;
                this.CheckLimits(false, out dVal);
            }
        }

        /// <summary>
        /// Mirror of the max handler for the lower side. The limit check treats the lower box as
        /// the changed one.
        /// </summary>
        private void OncheckBoxActivateMinWarningArea_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bInInit)
            {
                this._textBoxCriticalLowerLimit.Enabled = this._checkBoxActivateMinWarningArea.Checked;
                this._colorPickerMinWarningColor.Enabled = this._checkBoxActivateMinWarningArea.Checked;
                this._tv.bActivateMinWarning = this._checkBoxActivateMinWarningArea.Checked;
                foreach (VariableNode var in this._configDialog.SelectedVariables)
                {
                    if (var != this._varNode)
                    {
                        var.Signal.bActivateMinWarning = this._tv.bActivateMinWarning;
                    }
                }
                double dVal;
                this.CheckLimits(true, out dVal);
            }
        }

        /// <summary>
        /// The dialog edits clones, so Cancel leaves every signal's axis settings untouched. The
        /// list order is this signal first, then the other selected nodes in SelectedVariables
        /// order. Write-back walks vars in that same order with nCur. Example: a selection of [A,
        /// this, B] builds [this, A, B], so A gets entry 1 and B gets entry 2.
        /// </summary>
        private void OnButtonAppearanceClick(object sender, EventArgs e)
        {
            List<IAxisSettings2> axisSettingsList = new List<IAxisSettings2>();
            axisSettingsList.Add((IAxisSettings2) ((ICloneable) this._tv.Variable.YAxisSettings).Clone());
            List<VariableNode> vars = this._configDialog.SelectedVariables;
            foreach (VariableNode var in vars)
            {
                if (var != this._varNode)
                {
                    axisSettingsList.Add((IAxisSettings2) ((ICloneable) var.Signal.Variable.YAxisSettings).Clone());
                }
            }
            using (VariableAppearanceDialog dialog = new VariableAppearanceDialog(axisSettingsList))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this._tv.Variable.YAxisSettings = (IAxisSettings) axisSettingsList[0];
                    int nCur = 1;
                    foreach (VariableNode var2 in vars)
                    {
                        if (var2 != this._varNode)
                        {
                            var2.Signal.Variable.YAxisSettings = (IAxisSettings) axisSettingsList[nCur];
                            nCur++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the upper warning colour to all selected signals. No node is invalidated here.
        /// </summary>
        private void OnColorPickerMaxWarningColor_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!this._bInInit)
            {
                this._tv.nMaxColor = this._colorPickerMaxWarningColor.Color.ToArgb();
                foreach (VariableNode var in this._configDialog.SelectedVariables)
                {
                    if (var != this._varNode)
                    {
                        var.Signal.nMaxColor = this._tv.nMaxColor;
                    }
                }
            }
        }

        private void OnColorPickerMinWarningColor_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!this._bInInit)
            {
                this._tv.nMinColor = this._colorPickerMinWarningColor.Color.ToArgb();
                foreach (VariableNode var in this._configDialog.SelectedVariables)
                {
                    if (var != this._varNode)
                    {
                        var.Signal.nMinColor = this._tv.nMinColor;
                    }
                }
            }
        }

        /// <summary>
        /// F2 opens the input assistant only when the editor raised the key and the assistant
        /// button is enabled. Marking the event handled keeps the key from reaching the editor.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.F2) && ((sender == this._editorTraceVariable) && this._InputAssistantVariable.Enabled))
            {
                this.InputAssistantVariable_Click(this, new EventArgs());
                e.Handled = true;
            }
        }

        /// <summary>
        /// Both combos share this handler. It reads both selections, so the packed value always
        /// reflects the current line and point style together. Example: line index 1 and point
        /// index 2 give Coarse with no points.
        /// </summary>
        private void OnLineOrPointTypeChanged(object sender, EventArgs e)
        {
            if (!this._bInInit)
            {
                PlotConfig.ELineType eType = IndexToLineType(this._cbLineType.SelectedIndex);
                PlotConfig.EPointType ePtType = IndexToPointType(this._cbPointType.SelectedIndex);
                this._tv.nGraphType = TH.CvtToGraphType(eType, ePtType);
                foreach (VariableNode var in this._configDialog.SelectedVariables)
                {
                    if (var != this._varNode)
                    {
                        var.Signal.nGraphType = this._tv.nGraphType;
                    }
                }
            }
        }

        /// <summary>
        /// Only a value that passes CheckLimits is stored, narrowed to float. Invalid or crossing
        /// input leaves the previous limit on all signals.
        /// </summary>
        private void OnTextBoxCriticalLowerLimit_TextChanged(object sender, EventArgs e)
        {
            if (!this._bInInit)
            {
                double dVal;
                if (this.CheckLimits(true, out dVal))
                {
                    this._tv.fMinWarningArea = (float) dVal;
                    foreach (VariableNode var in this._configDialog.SelectedVariables)
                    {
                        if (var != this._varNode)
                        {
                            var.Signal.fMinWarningArea = this._tv.fMinWarningArea;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the lower limit, with the upper box treated as the changed side.
        /// </summary>
        private void OnTextBoxCriticalUpperLimit_TextChanged(object sender, EventArgs e)
        {
            if (!this._bInInit)
            {
                double dVal;
                if (this.CheckLimits(false, out dVal))
                {
                    this._errorProvider.SetError(this._textBoxCriticalUpperLimit, "");
                    this._tv.fMaxWarningArea = (float) dVal;
                    foreach (VariableNode var in this._configDialog.SelectedVariables)
                    {
                        if (var != this._varNode)
                        {
                            var.Signal.fMaxWarningArea = this._tv.fMaxWarningArea;
                        }
                    }
                }
            }
        }

        private void InputAssistantVariable_Click(object sender, EventArgs e)
        {
            try
            {
                // The parameter category is offered to the assistant only when the dialog has a
                // Manager.
                IInputAssistantCategory2 target = this._configDialog.Manager != null ? this._catParams : null;
                string str = ConfH.InvokeInputAssistant(this._configDialog.MetaObject.ProjectHandle, this._configDialog.MetaObject.ParentObjectGuid, ElreVia.Trace.Strings.TraceVariablesCategory, ConfH.PrimitiveTypeClasses, target, this);
                // A null or empty result means nothing was chosen, so the current name is kept.
                if ((str != null) && (str != ""))
                {
                    // bSave true stores a parameter choice on the signal. Any exception from the
                    // assistant is caught below, so a failure leaves the control as it was.
                    this.FillTraceVarOrParam(str, true);
                }
            }
            catch (Exception)
            {
            }
        }

        public void SaveData()
        {
        }

        /// <summary>
        /// Highlights an error span in the name editor only for errors positioned in variables,
        /// with a positive length and a non-negative offset.
        /// </summary>
        internal void SelectError(InputPosition inputPosition, short sOffset, int nLength)
        {
            if (((inputPosition == InputPosition.InVariables) && (nLength > 0)) && (sOffset >= 0))
            {
                this._editorTraceVariable.Select(sOffset, nLength);
            }
        }

        /// <summary>
        /// Runs on every edit outside Fill and stores the trimmed text as the signal's name.
        /// CheckTraceVar then re-marks the panel.
        /// </summary>
        private void TraceVariable_TextChanged(object sender, EventArgs e)
        {
            if (!this._bInInit)
            {
                string stVariable = this._editorTraceVariable.Text.Trim();
                if (this.IoParamSelected)
                {
                    int nProject = this._configDialog.MetaObject.ProjectHandle;
                    Guid guidApp = this._configDialog.MetaObject.ParentObjectGuid;
                    // Tries to resolve the shown display path to a parameter location. If that
                    // fails, the raw text is stored, and CheckTraceVar then reports it as an
                    // unknown parameter unless PH recognises it.
                    ParamLoc paramLoc = PH.FindParamLocByDisplayPath(this._catParams, nProject, guidApp, stVariable);
                    if (paramLoc != null)
                    {
                        this._stTraceParam = paramLoc.ToString();
                    }
                    else
                    {
                        this._stTraceParam = stVariable;
                    }
                    this._tv.VariableName = this._stTraceParam;
                    this._varNode.Invalidate();
                }
                else
                {
                    this._stTraceVar = stVariable;
                    this._tv.VariableName = this._stTraceVar;
                    this._varNode.Invalidate();
                }
                this.CheckTraceVar();
            }
        }

        /// <summary>
        /// True only when parameters are allowed and the combo is on its second item, so it is
        /// always false for variable-only panels.
        /// </summary>
        private bool IoParamSelected
        {
            get
            {
                if (this._bAllowParams)
                {
                    return (this._cbSignal.SelectedIndex == 1);
                }
                return false;
            }
        }
    }
}
