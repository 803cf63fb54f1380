/*
 * Editor page for configuring a gateway in a test action: a name, a driver chosen from the gateway
 * drivers the online manager reports, a tree table of gateway parameters, and an auto-create flag.
 * The constructor that takes an action fills the driver combo box once. Reload builds a fresh
 * ConfigureGatewayModel from the action's TestCaseData, binds it to the controls and gives its
 * GatewayParams to the tree table. The pick button opens SelectGatewayForm and copies the chosen
 * gateway into the model. SaveAndValidate writes the model back and always succeeds, and it
 * expects Reload to have run first.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestDriverDevices;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    public class ConfigGatewayPage : UserControl, ITestCaseConfiguratorPage
    {
        public ConfigGatewayPage()
        {
            InitializeComponent();
        }

        public ConfigGatewayPage(ITestAction action)
            : this()
        {
            _action = action;

            // Each driver is wrapped in a GatewayDriverItem so the combo box can show its Name
            // member.
            var items = new System.Collections.Generic.List<GatewayDriverItem>();
            foreach (var d in APEnvironment.OnlineMgr.GetGatewayDrivers())
            {
                items.Add(new GatewayDriverItem(d));
            }
            // No ValueMember is set, so the SelectedValue bound to the model's GatewayDriver is
            // the selected GatewayDriverItem itself.
            _comboDriver.DataSource = items;
            _comboDriver.DisplayMember = "Name";
        }

        private ITestAction _action;
        /// <summary>
        /// Null until the first Reload, and replaced on every Reload after that.
        /// </summary>
        private ConfigureGatewayModel _model;

        private IContainer components;
        private Label label1;
        private TextBox _tbName;
        private Label label2;
        private ComboBox _comboDriver;
        private Button _btnPickGateway;
        private TreeTableView _ttvGatewayParams;
        private GroupBox groupBox1;
        private CheckBox _cbAutoCreateGateway;
        private BindingSource configureGatewayModelBindingSource;
        private TableLayoutPanel _tableLayoutPanel;

        private void _btnPickGateway_Click(object sender, System.EventArgs e)
        {
            // A click before Reload has created a model is ignored.
            if (_model != null)
            {
                var selectGatewayForm = new SelectGatewayForm();

                if (selectGatewayForm.ShowDialog() == DialogResult.OK)
                {
                    // Only an OK result changes the model; cancelling leaves it as it was.
                    _model.SetDataFromGateway(selectGatewayForm.SelectedGateway);
                }
            }
        }

        #region «ITestCaseConfiguratorPage»-Schnittstelle
        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            // Each Reload creates a new model, so unsaved edits in the previous one are dropped.
            // Binding happens after Load, so the controls show the loaded values.
            _model = new ConfigureGatewayModel();
            _model.Load(new TestCaseData(_action));
            configureGatewayModelBindingSource.DataSource = _model;
            // The tree table doesn't go through the binding source, so its model is set directly.
            _ttvGatewayParams.Model = _model.GatewayParams;
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            _model.Save(new TestCaseData(_action));
            stMessage = null;
            failedControl = null;

            return true;
        }

        public bool CanExecuteStandardCommand(System.Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(System.Guid commandGuid)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table has three columns with the middle one stretching, and the parameter group's
        /// row takes the leftover height. The checkbox's checked default gives way to the bound
        /// AutoCreate value once a model is bound.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            label1 = new Label();
            _tbName = new TextBox();
            configureGatewayModelBindingSource = new BindingSource(components);
            label2 = new Label();
            _comboDriver = new ComboBox();
            _btnPickGateway = new Button();
            _ttvGatewayParams = new TreeTableView();
            groupBox1 = new GroupBox();
            _cbAutoCreateGateway = new CheckBox();
            _tableLayoutPanel = new TableLayoutPanel();
            ((ISupportInitialize)configureGatewayModelBindingSource).BeginInit();
            groupBox1.SuspendLayout();
            _tableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new Point(3, 8);
            label1.Name = "label1";
            label1.Size = new Size(38, 13);
            label1.TabIndex = 0;
            label1.Text = "Name:";
            // 
            // _tbName
            // 
            _tbName.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _tbName.DataBindings.Add(new Binding("Text", configureGatewayModelBindingSource, "GatewayName", true));
            _tbName.Location = new Point(47, 4);
            _tbName.Name = "_tbName";
            _tbName.Size = new Size(237, 20);
            _tbName.TabIndex = 0;
            // 
            // configureGatewayModelBindingSource
            // 
            configureGatewayModelBindingSource.DataSource = typeof(ConfigureGatewayModel);
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Location = new Point(3, 36);
            label2.Name = "label2";
            label2.Size = new Size(38, 13);
            label2.TabIndex = 2;
            label2.Text = "Driver:";
            // 
            // _comboDriver
            // 
            _comboDriver.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _tableLayoutPanel.SetColumnSpan(_comboDriver, 2);
            _comboDriver.DataBindings.Add(new Binding("SelectedValue", configureGatewayModelBindingSource, "GatewayDriver", true, DataSourceUpdateMode.OnPropertyChanged));
            _comboDriver.FormattingEnabled = true;
            _comboDriver.Location = new Point(47, 32);
            _comboDriver.Name = "_comboDriver";
            _comboDriver.Size = new Size(269, 21);
            _comboDriver.TabIndex = 2;
            // 
            // _btnPickGateway
            // 
            _btnPickGateway.Anchor = AnchorStyles.Left;
            _btnPickGateway.AutoSize = true;
            _btnPickGateway.Location = new Point(290, 3);
            _btnPickGateway.Name = "_btnPickGateway";
            _btnPickGateway.Size = new Size(26, 23);
            _btnPickGateway.TabIndex = 1;
            _btnPickGateway.Text = "...";
            _btnPickGateway.UseVisualStyleBackColor = true;
            _btnPickGateway.Click += new System.EventHandler(_btnPickGateway_Click);
            // 
            // _ttvGatewayParams
            // 
            _ttvGatewayParams.AllowColumnReorder = false;
            _ttvGatewayParams.AutoRestoreSelection = false;
            _ttvGatewayParams.AutoSize = true;
            _ttvGatewayParams.BackColor = SystemColors.Window;
            _ttvGatewayParams.BorderStyle = BorderStyle.Fixed3D;
            _ttvGatewayParams.Dock = DockStyle.Fill;
            _ttvGatewayParams.DoNotShrinkColumnsAutomatically = false;
            _ttvGatewayParams.ForceFocusOnClick = false;
            _ttvGatewayParams.GridLines = false;
            _ttvGatewayParams.HeaderStyle = ColumnHeaderStyle.Clickable;
            _ttvGatewayParams.ImmediateEdit = false;
            _ttvGatewayParams.Indent = 20;
            _ttvGatewayParams.KeepColumnWidthsAdjusted = false;
            _ttvGatewayParams.Location = new Point(3, 16);
            _ttvGatewayParams.Margin = new Padding(6);
            _ttvGatewayParams.MinimumSize = new Size(200, 80);
            _ttvGatewayParams.Model = null;
            _ttvGatewayParams.MultiSelect = true;
            _ttvGatewayParams.Name = "_ttvGatewayParams";
            _ttvGatewayParams.NoSearchStrings = false;
            _ttvGatewayParams.OpenEditOnDblClk = false;
            _ttvGatewayParams.Padding = new Padding(6);
            _ttvGatewayParams.ReadOnly = false;
            _ttvGatewayParams.Scrollable = true;
            _ttvGatewayParams.ShowLines = true;
            _ttvGatewayParams.ShowPlusMinus = true;
            _ttvGatewayParams.ShowRootLines = true;
            _ttvGatewayParams.Size = new Size(307, 162);
            _ttvGatewayParams.TabIndex = 0;
            _ttvGatewayParams.ToggleOnDblClk = false;
            // 
            // groupBox1
            // 
            groupBox1.AutoSize = true;
            _tableLayoutPanel.SetColumnSpan(groupBox1, 3);
            groupBox1.Controls.Add(_ttvGatewayParams);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Location = new Point(3, 59);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(313, 181);
            groupBox1.TabIndex = 3;
            groupBox1.TabStop = false;
            groupBox1.Text = "Settings";
            // 
            // _cbAutoCreateGateway
            // 
            _cbAutoCreateGateway.AutoSize = true;
            _cbAutoCreateGateway.Checked = true;
            _cbAutoCreateGateway.CheckState = CheckState.Checked;
            _tableLayoutPanel.SetColumnSpan(_cbAutoCreateGateway, 3);
            _cbAutoCreateGateway.DataBindings.Add(new Binding("CheckState", configureGatewayModelBindingSource, "AutoCreate", true));
            _cbAutoCreateGateway.Location = new Point(3, 246);
            _cbAutoCreateGateway.Name = "_cbAutoCreateGateway";
            _cbAutoCreateGateway.Size = new Size(180, 17);
            _cbAutoCreateGateway.TabIndex = 4;
            _cbAutoCreateGateway.Text = "Create gateway, if it doesn't exist";
            _cbAutoCreateGateway.UseVisualStyleBackColor = true;
            // 
            // _tableLayoutPanel
            // 
            _tableLayoutPanel.AutoSize = true;
            _tableLayoutPanel.ColumnCount = 3;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel.Controls.Add(label1, 0, 0);
            _tableLayoutPanel.Controls.Add(_cbAutoCreateGateway, 0, 3);
            _tableLayoutPanel.Controls.Add(label2, 0, 1);
            _tableLayoutPanel.Controls.Add(groupBox1, 0, 2);
            _tableLayoutPanel.Controls.Add(_comboDriver, 1, 1);
            _tableLayoutPanel.Controls.Add(_btnPickGateway, 2, 0);
            _tableLayoutPanel.Controls.Add(_tbName, 1, 0);
            _tableLayoutPanel.Dock = DockStyle.Fill;
            _tableLayoutPanel.Location = new Point(0, 0);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.RowCount = 4;
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.Size = new Size(319, 266);
            _tableLayoutPanel.TabIndex = 5;
            // 
            // ConfigGatewayPage
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            AutoScroll = true;
            AutoScrollMinSize = new Size(216, 232);
            Controls.Add(_tableLayoutPanel);
            Name = "ConfigGatewayPage";
            Size = new Size(319, 266);
            ((ISupportInitialize)configureGatewayModelBindingSource).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
