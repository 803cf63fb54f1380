/*
 * Collects the name and the testee for a new test table and lets the user pick which of the
 * testee's variables become inputs and outputs. Typing or assigning a testee path enables the Scan
 * button. A scan resolves the path with TesteeResolver and wraps the result in a VariablesModel,
 * which the tree table then shows. Any later edit of the testee text discards that model, so the
 * selection lists are only reachable between a successful scan and the next edit. Validation
 * checks the name alone.
 */
namespace PELTELOR.ElreVia.TestTableObject
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Compiler;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Engine;
    using PELTELOR.ElreVia.InputAssistant;

    /// <summary>
    /// Wizard page for a new test table.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_cmd_add_object_test_table.htm")]
    public class TestTableWizardPage : UserControl, IValidateableControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestTableWizardPage"/> class.
        /// </summary>
        public TestTableWizardPage()
        {
            InitializeComponent();

            // A padding of -20 draws the error icon 20 pixels back over the right edge of the
            // testee box instead of beside it.
            _errorProvider.SetIconPadding(_tbTestee, -20);
        }

        /// <summary>
        /// Validates the controls on this UserControl.
        /// If data is missing for example.
        /// </summary>
        /// <param name="stMessage">The error message.</param>
        /// <param name="failedControl">The failed control.</param>
        /// <returns>True - All successfull, false - validation failed.</returns>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            // Only null or empty names are rejected, so a name of spaces passes, and a missing or
            // unscanned testee never fails validation.
            if (string.IsNullOrEmpty(_tbName.Text))
            {
                stMessage = Strings.ObjectNameIsMissing;
                failedControl = _tbName;
                return false;
            }

            return true;
        }

        internal TextBox NameTextBox
        {
            get { return _tbName; }
        }

        internal string Testee
        {
            get { return _tbTestee.Text; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Assigning the text raises TextChanged first, which clears any earlier model
                    // before the scan below builds a new one.
                    _tbTestee.Text = value;
                    // Scanning at once means a caller that sets Testee before SelectedInputs or
                    // SelectedOutputs finds a model to write into; in the other order those
                    // assignments are dropped.
                    _bScanTestee_Click(this, EventArgs.Empty);
                }
                else
                {
                    _tbTestee.Text = "";
                }
            }
        }

        /// <summary>
        /// Reads give null and writes are ignored while no scan has succeeded.
        /// </summary>
        internal IList<IVariableType> SelectedInputs
        {
            get => _model?.SelectedInputs;
            set
            {
                if (_model != null) _model.SelectedInputs = value;
            }
        }

        internal IList<IVariableType> SelectedOutputs
        {
            get => _model?.SelectedOutputs;
            set
            {
                if (_model != null) _model.SelectedOutputs = value;
            }
        }

        private void _bScanTestee_Click(object sender, EventArgs e)
        {
            // The button is turned off during the scan and turned back on after it, whether the
            // testee was found, not found, or the scan threw.
            _bScanTestee.Enabled = false;
            try
            {
                TesteeResolver testeeResolver = new TesteeResolver();
                if (testeeResolver.FindTestee(_tbTestee.Text))
                {
                    // Each successful scan builds a fresh model, so selections made on an earlier
                    // model are not kept.
                    _model = new VariablesModel(testeeResolver);

                    _ttvInputsChecks.Model = (ITreeTableModel)_model;
                    _ttvInputsChecks.ExpandAll();
                    _errorProvider.SetError(_tbTestee, null);
                }
                else
                {
                    ClearModel(Strings.TesteeWasNotFound);
                }
            }
            catch (Exception ex)
            {
                // The exception text is appended to the localized prefix and shown as the error
                // icon's tooltip on the testee box.
                ClearModel(Strings.ScanFailed + ex.Message);
            }

            _bScanTestee.Enabled = true;
        }

        /// <summary>
        /// With the default null message the error icon on the testee box is removed rather than
        /// set.
        /// </summary>
        private void ClearModel(string stError = null)
        {
            _model = null;
            _ttvInputsChecks.Model = null;
            _errorProvider.SetError(_tbTestee, stError);
        }

        private void _tbTestee_TextChanged(object sender, EventArgs e)
        {
            if (_tbTestee.Text != "")
            {
                _bScanTestee.Enabled = true;
            }
            else
            {
                _bScanTestee.Enabled = false;
            }
            // The model describes the testee text that was scanned, so any edit makes it stale;
            // clearing it also removes any error icon.
            if (_model != null)
            {
                ClearModel();
            }
        }

        private void _bInputAssistent_Click(object sender, EventArgs e)
        {
            // The assistant is limited to the program categories below, works on the primary
            // project and is anchored to the testee box.
            string inputAssist = APEnvironment.InputAssistantService.Invoke(InputAssistCategories,
                null, null, null, null, null,
                APEnvironment.Engine.Projects.PrimaryProject.Handle,
                Guid.Empty, _tbTestee);
            // A null or blank result leaves the text unchanged; a new value only clears the old
            // model and waits for the user to click Scan.
            if (!string.IsNullOrWhiteSpace(inputAssist))
            {
                _tbTestee.Text = inputAssist;
            }
        }

        /// <summary>
        /// Gets the input assist categories.
        /// </summary>
        public static IInputAssistantCategory[] InputAssistCategories
        {
            get
            {
                // Built on first use and then shared by every page through the static field.
                if (s_inputAssistCategories == null)
                {
                    IPOUsInputAssistantCategory inputAssistCat = APEnvironment.CreatePOUsInputAssistantCategory();
                    // Only POUs of the program kind are offered as testees.
                    inputAssistCat.POUTypes = new Operator[] { Operator.Prog };
                    ((IInputAssistantCategory2)inputAssistCat).SetFlag(CategoryFlags.ShowOnlyIfPOUsHavePragma, false);
                    s_inputAssistCategories = new IInputAssistantCategory[] { inputAssistCat };
                }
                return s_inputAssistCategories;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestTableWizardPage));
            this._tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this._lName = new System.Windows.Forms.Label();
            this._lTestee = new System.Windows.Forms.Label();
            this._tbName = new System.Windows.Forms.TextBox();
            this._gbInputsChecks = new System.Windows.Forms.GroupBox();
            this._ttvInputsChecks = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._bScanTestee = new System.Windows.Forms.Button();
            this._tbTestee = new System.Windows.Forms.TextBox();
            this._bInputAssistent = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._tlpMain.SuspendLayout();
            this._gbInputsChecks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _tlpMain
            // 
            resources.ApplyResources(this._tlpMain, "_tlpMain");
            this._tlpMain.Controls.Add(this._lName, 0, 0);
            this._tlpMain.Controls.Add(this._lTestee, 0, 1);
            this._tlpMain.Controls.Add(this._tbName, 1, 0);
            this._tlpMain.Controls.Add(this._gbInputsChecks, 0, 3);
            this._tlpMain.Controls.Add(this._bScanTestee, 1, 2);
            this._tlpMain.Controls.Add(this._tbTestee, 1, 1);
            this._tlpMain.Controls.Add(this._bInputAssistent, 2, 1);
            this._tlpMain.Name = "_tlpMain";
            // 
            // _lName
            // 
            resources.ApplyResources(this._lName, "_lName");
            this._lName.Name = "_lName";
            // 
            // _lTestee
            // 
            resources.ApplyResources(this._lTestee, "_lTestee");
            this._lTestee.Name = "_lTestee";
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            // 
            // _gbInputsChecks
            // 
            resources.ApplyResources(this._gbInputsChecks, "_gbInputsChecks");
            this._tlpMain.SetColumnSpan(this._gbInputsChecks, 3);
            this._gbInputsChecks.Controls.Add(this._ttvInputsChecks);
            this._gbInputsChecks.Name = "_gbInputsChecks";
            this._gbInputsChecks.TabStop = false;
            // 
            // _ttvInputsChecks
            // 
            this._ttvInputsChecks.AllowColumnReorder = false;
            this._ttvInputsChecks.AutoRestoreSelection = false;
            resources.ApplyResources(this._ttvInputsChecks, "_ttvInputsChecks");
            this._ttvInputsChecks.BackColor = System.Drawing.SystemColors.Window;
            this._ttvInputsChecks.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvInputsChecks.DoNotShrinkColumnsAutomatically = false;
            this._ttvInputsChecks.ForceFocusOnClick = false;
            this._ttvInputsChecks.GridLines = false;
            this._ttvInputsChecks.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvInputsChecks.ImmediateEdit = false;
            this._ttvInputsChecks.Indent = 20;
            this._ttvInputsChecks.KeepColumnWidthsAdjusted = true;
            this._ttvInputsChecks.Model = null;
            this._ttvInputsChecks.MultiSelect = true;
            this._ttvInputsChecks.Name = "_ttvInputsChecks";
            this._ttvInputsChecks.NoSearchStrings = false;
            this._ttvInputsChecks.OnlyWhenFocused = false;
            this._ttvInputsChecks.OpenEditOnDblClk = false;
            this._ttvInputsChecks.ReadOnly = false;
            this._ttvInputsChecks.Scrollable = true;
            this._ttvInputsChecks.ShowLines = true;
            this._ttvInputsChecks.ShowPlusMinus = true;
            this._ttvInputsChecks.ShowRootLines = true;
            this._ttvInputsChecks.SmallImageList = null;
            this._ttvInputsChecks.ToggleOnDblClk = false;
            // 
            // _bScanTestee
            // 
            resources.ApplyResources(this._bScanTestee, "_bScanTestee");
            this._tlpMain.SetColumnSpan(this._bScanTestee, 2);
            this._bScanTestee.Name = "_bScanTestee";
            this._bScanTestee.UseVisualStyleBackColor = true;
            this._bScanTestee.Click += new System.EventHandler(this._bScanTestee_Click);
            // 
            // _tbTestee
            // 
            resources.ApplyResources(this._tbTestee, "_tbTestee");
            this._tbTestee.Name = "_tbTestee";
            this._tbTestee.TextChanged += new System.EventHandler(this._tbTestee_TextChanged);
            // 
            // _bInputAssistent
            // 
            resources.ApplyResources(this._bInputAssistent, "_bInputAssistent");
            this._bInputAssistent.Name = "_bInputAssistent";
            this._bInputAssistent.UseVisualStyleBackColor = true;
            this._bInputAssistent.Click += new System.EventHandler(this._bInputAssistent_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // TestTableWizardPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tlpMain);
            this.Name = "TestTableWizardPage";
            this._tlpMain.ResumeLayout(false);
            this._tlpMain.PerformLayout();
            this._gbInputsChecks.ResumeLayout(false);
            this._gbInputsChecks.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

#endregion

        /// <summary>
        /// Null until a scan succeeds and set back to null by ClearModel; SelectedInputs and
        /// SelectedOutputs read and write through it.
        /// </summary>
        private VariablesModel _model;
        /// <summary>
        /// Cache for InputAssistCategories, filled on first access.
        /// </summary>
        private static IInputAssistantCategory[] s_inputAssistCategories = null;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel _tlpMain;
        private System.Windows.Forms.Label _lName;
        private System.Windows.Forms.Label _lTestee;
        private System.Windows.Forms.TextBox _tbName;
        private System.Windows.Forms.GroupBox _gbInputsChecks;
        private TreeTableView _ttvInputsChecks;
        private System.Windows.Forms.Button _bScanTestee;
        private System.Windows.Forms.TextBox _tbTestee;
        private System.Windows.Forms.Button _bInputAssistent;
        private System.Windows.Forms.ErrorProvider _errorProvider;
    }
}
