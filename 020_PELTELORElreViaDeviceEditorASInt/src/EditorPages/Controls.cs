/*
 * Builds the ASi address-picking grid and the master configuration page. AddressTable fills a
 * two-column tree table with one row for each index 1 to 31. The left cell is the A address and
 * the right cell the B address, which maps to the index plus 32. Each row is an ASiAdressNode that
 * asks the shared ASiAddressManager whether its cell may be chosen. OnlineAddressTable swaps in
 * OnlineAsiAddressNode rows, which also disable addresses already held by a slave the scan
 * controller knows, and SelectableAddressCellRenderer greys out disabled cells. MasterConfigPage
 * keeps a checkbox and a numeric field in step with a MasterConfigModel that an UpdateHandler
 * loads and saves.
 */
using PELTELOR.ElreVia.DeviceEditorASInterface.Util;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.DeviceEditorASInterface.EditorPages
{
    internal class OnlineAddressTable : AddressTable
    {
        private Scan.ScanDialogController controller;

        /// <summary>
        /// Assigns its fields before calling Init, because Init calls the overridden
        /// CreateAddressNodes, which needs controller and slaveConfig; that is why it uses the
        /// empty protected base constructor.
        /// </summary>
        internal OnlineAddressTable(SlaveConfig slaveConfig, Scan.ScanDialogController controller)
        {
            this.controller = controller;
            this.slaveConfig = slaveConfig;
            // Takes the manager from the controller, so this table and the scan controller share
            // one manager and see the slave list that Scan stores in it.
            this.addressManager = controller.AddressManager;
            Init();
        }
        protected override void CreateAddressNodes(DefaultTreeTableModel model)
        {
            // Same 31 rows as the base table, but each node can also reach the controller's
            // existing slaves.
            for (byte address = 1; address <= 31; address++)
            {
                OnlineAsiAddressNode node = new OnlineAsiAddressNode(address, slaveConfig, controller, model, model.Sentinel);
                model.AddRootNode(node);
            }
        }
    }

    /// <summary>
    /// Two-column grid of ASi addresses for one slave configuration; it builds its model and sizes
    /// itself once, in Init.
    /// </summary>
    internal class AddressTable : TreeTableView
    {
        protected SlaveConfig slaveConfig;
        protected ASiAddressManager addressManager;

        protected AddressTable()
        {
        }

        internal AddressTable(SlaveConfig slaveConfig, ASiAddressManager addressManager)
        {
            this.slaveConfig = slaveConfig;
            this.addressManager = addressManager;
            Init();
        }

        /// <summary>
        /// Must run after slaveConfig and addressManager are set, since CreateAddressNodes reads
        /// them; both constructors that take arguments call it last.
        /// </summary>
        internal void Init()
        {
            // Ask slaveConfig what is possible and create tree accordingly.
            DefaultTreeTableModel model = new DefaultTreeTableModel();
            model.AddColumn("A-Slaves", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            model.AddColumn("B-Slaves", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            CreateAddressNodes(model);
            BorderStyle = BorderStyle.FixedSingle;
            // Assign this model to the tree.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Model = model;
            HeaderStyle = ColumnHeaderStyle.None;
            GridLines = true;
            ShowRootLines = false;
            ShowLines = false;
            // Each column gets its own renderer bound to this view, so the renderer can map a
            // painted view node back to its model node.
            SetColumnRenderer(0, new SelectableAddressCellRenderer(this));
            SetColumnRenderer(1, new SelectableAddressCellRenderer(this));
            // Scaling and column widths are settled before the rows are measured below, because
            // the row bounds depend on them.
            PerformAutoScale();
            AdjustColumnWidth();
            // The union starts from an empty rectangle at the origin, so the result spans from
            // (0,0) to the far corner of the last row, and the control is sized to show every row
            // without scrolling.
            Rectangle size = new Rectangle();
            foreach (TreeTableViewNode node in this.Nodes)
            {
                size = Rectangle.Union(size, node.Bounds);
            }
            Size = new Size(size.Width, size.Height);
        }

        /// <summary>
        /// Fits both columns to their content and then gives both the wider width, e.g. 40 and 55
        /// pixels become 55 and 55.
        /// </summary>
        private void AdjustColumnWidth()
        {
            AdjustColumnWidth(0, true);
            AdjustColumnWidth(1, true);
            int width = Columns[0].Width;
            if (Columns[1].Width > width)
            {
                width = Columns[1].Width;
            }
            Columns[0].Width = width;
            Columns[1].Width = width;
        }

        /// <summary>
        /// Virtual so a subclass can choose the node type; it is called from Init during
        /// construction, before the subclass constructor body has finished.
        /// </summary>
        protected virtual void CreateAddressNodes(DefaultTreeTableModel model)
        {
            for (byte address = 1; address <= 31; address++)
            {
                ASiAdressNode node = new ASiAdressNode(address, slaveConfig, addressManager, model, model.Sentinel);
                model.AddRootNode(node);
            }
        }
    }

    internal class OnlineAsiAddressNode : ASiAdressNode
    {
        private Scan.ScanDialogController controller;

        public OnlineAsiAddressNode(byte index, SlaveConfig slaveConfig, Scan.ScanDialogController controller, 
            ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(index, slaveConfig, controller.AddressManager, treeTableModel, parent)
        {
            this.controller = controller;
        }

        /// <summary>
        /// A cell is enabled only when the manager allows the address and no existing slave is
        /// stored under it. TryGetValue leaves existingConfig null when the key is absent; row 3,
        /// column 1 looks up key 35.
        /// </summary>
        internal override bool IsAddressFieldEnabled(int columnIndex)
        {
            SlaveConfig existingConfig = null;
            controller.ExistingSlaves.TryGetValue(GetAddress(columnIndex), out existingConfig);
            return IsAddressFieldSelectable(columnIndex) && existingConfig == null;
        }
    }

    internal class ASiAdressNode : Scan.AbstractTreeNode
    {
        private byte index;
        private ASiAddressManager addressManager;
        private SlaveConfig slaveConfig;

        public ASiAdressNode(byte index, SlaveConfig slaveConfig, ASiAddressManager addressManager, ITreeTableModel treeTableModel, ITreeTableNode parent) 
            : base(treeTableModel, parent)
        {
            this.index = index;
            this.slaveConfig = slaveConfig;
            this.addressManager = addressManager;
        }
        /// <summary>
        /// Column 0 shows "&lt;index&gt;A" while selectable, otherwise the used label. Column 1
        /// shows "&lt;index&gt;B" while selectable; otherwise it shows the used label only when
        /// slaveConfig.IdCode0 equals 0xA, and the not-available label in every other case. Any
        /// other column is empty.
        /// </summary>
        public override object GetValue(int columnIndex)
        {
            switch (columnIndex)
            {
                case 0:
                    if (IsAddressFieldSelectable(columnIndex))
                    {
                        // The int index is concatenated with the suffix, so index 7 gives "7A".
                        return index + "A";
                    }
                    else
                    {
                        return Strings.AddressUsedLabel;
                    }
                case 1:
                    if (IsAddressFieldSelectable(columnIndex))
                    {
                        return index + "B";
                    }
                    else
                    {
                        if (slaveConfig.IdCode0 == 0xA)
                        {
                            return Strings.AddressUsedLabel;
                        }
                        else
                        {
                            return Strings.AddressNALabel;
                        }
                    }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Hook for the renderer; in this base class a cell is enabled exactly when its address is
        /// selectable.
        /// </summary>
        internal virtual bool IsAddressFieldEnabled(int columnIndex)
        {
            return IsAddressFieldSelectable(columnIndex);
        }

        internal bool IsAddressFieldSelectable(int columnIndex)
        {
            // The manager decides for the configuration being placed and the address the column
            // maps to.
            return addressManager.CheckAddressAvailable(slaveConfig, GetAddress(columnIndex));
        }

        internal byte GetAddress(int columnIndex)
        {
            // Column 1 adds 32 and any other column keeps the index: index 5 gives 37 for column 1
            // and 5 for column 0. Because indexes stop at 31, the largest result, 63, fits in a
            // byte.
            return (byte)(columnIndex == 1 ? index + 32 : index);
        }

        /// <summary>
        /// Left empty, so edits to a cell are discarded and the grid stays read-only.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
        }
    }

    /// <summary>
    /// Modify the renderer so the selectable fields are displayed with grey marker.
    /// see TreeTableView, NodeRenderer.Paint()
    /// bitmap.RenderBackColorBrush = this.GetBackColorBrush(node, columnIndex);
    /// bitmap.RenderForeColorBrush = this.GetForeColorBrush(node, columnIndex);
    /// </summary>
    /// Implementation corresponds to LabelTreeTableViewRenderer.
    public class SelectableAddressCellRenderer : LabelTreeTableViewRenderer
    {
        private TreeTableView tableView;
        private TextBox textBox = new TextBox();

        public SelectableAddressCellRenderer(TreeTableView tableView)
            : base(true)
        {
            this.tableView = tableView;
            textBox = new TextBox();
            // A read-only WinForms text box takes the system read-only background colour, which
            // GetBackColorBrush borrows for disabled cells.
            textBox.ReadOnly = true;
        }
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return base.GetForeColorBrush(node, nColumnIndex);
        }
        /// <summary>
        /// Rows whose model node is not an ASiAdressNode, and enabled address cells, keep the base
        /// background; only disabled address cells get the text box colour.
        /// </summary>
        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            ASiAdressNode adressNode = tableView.GetModelNode(node) as ASiAdressNode;
            if (adressNode != null && !adressNode.IsAddressFieldEnabled(nColumnIndex))
            {
                return new System.Drawing.SolidBrush(textBox.BackColor);
            }
            return base.GetBackColorBrush(node, nColumnIndex);
        }
    }

    /// <summary>
    /// MasterConfigPage for setting auto-addressing on/off.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_ASInterface_Editor.chm::/_asi_edt_master_configuration.htm")]
    [AssociatedOnlineHelpTopic("core_ASInterface_Editor.chm::/ASi_Master_Configuration.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/ASi_Master_Configuration.htm")]
    [AssociatedOnlineHelpTopic("core.DeviceEditorASInterface.Editor.chm::/ASi_Master_Configuration.htm")]
    public partial class MasterConfigPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        private MasterConfigModel configModel;
        private Util.UpdateHandler updateHandler;

        public MasterConfigPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order of setup: create the model and its update handler, subscribe to PropertyChanged so
        /// model changes reach the controls, load values through Reload, register the nested status
        /// page, then take the numeric range from the model.
        /// </summary>
        public void register(IConnectorEditor editor)
        {
            editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            configModel = new MasterConfigModel();
            updateHandler = new Util.UpdateHandler(editor, configModel);
            // Ignores which property changed and reapplies the whole model to the controls.
            configModel.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
            {
                ApplyModel(configModel);
            };
            updateHandler.Reload();
            statusPage.register(editor);
            moduleNumberNumericUpDown.Minimum = configModel.MasterNrMin;
            moduleNumberNumericUpDown.Maximum = configModel.MasterNrMax;
        }

        /// <summary>
        /// Each control is written only when it differs from the model, so the change handlers that
        /// copy values back into the model fire only on a real change.
        /// </summary>
        private void ApplyModel(MasterConfigModel configModel)
        {
            if (EnableAutoAddressingCheckBox.Checked != configModel.EnableAutoAddressing)
            {
                EnableAutoAddressingCheckBox.Checked = configModel.EnableAutoAddressing;
            }
            if (moduleNumberPanel.Visible != configModel.ModuleNumberExists)
            {
                moduleNumberPanel.Visible = configModel.ModuleNumberExists;
            }
            TryApplyValue(moduleNumberNumericUpDown, configModel.ModuleNumber);
        }

        /// <summary>
        /// Assigns the value only when it lies within the control's Minimum and Maximum, which also
        /// clears any error mark. Otherwise the control keeps its old value and the error provider
        /// shows the model's range; with a range of 1 to 4, a value of 7 is flagged. Nothing is
        /// done when the control already holds the model's module number.
        /// </summary>
        private void TryApplyValue(NumericUpDown numericUpDown, byte value)
        {
            if (numericUpDown.Value != configModel.ModuleNumber)
            {
                if (value >= numericUpDown.Minimum && value <= numericUpDown.Maximum)
                {
                    numericUpDown.Value = value;
                    errorProvider.SetError(numericUpDown, string.Empty);
                }
                else
                {
                    string errorText = String.Format(Res.ErrorValueNotInRange, configModel.MasterNrMin, configModel.MasterNrMax);
                    errorProvider.SetError(numericUpDown, errorText);
                }
            }
        }

        /// <summary>
        /// Counterpart of register: disposes the update handler and unregisters the nested status
        /// page.
        /// </summary>
        public void unregister()
        {
            updateHandler.Dispose();
            statusPage.unregister();
        }

        public void Reload()
        {
            updateHandler.Reload();
        }

        /// <summary>
        /// Passes the commit flag straight to the update handler.
        /// </summary>
        public void Save(bool bCommit)
        {
            updateHandler.Save(bCommit);
        }

        public string PageName
        {
            get { return Strings.ASiMasterConfigPageName; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Fixed identifier of this page, independent of the localized PageName.
        /// </summary>
        public string PageIdentifier
        {
            get { return "ASiMasterConfigPage"; }
        }

        /// <summary>
        /// If the model then raises PropertyChanged, ApplyModel finds the checkbox already matching
        /// and leaves it alone.
        /// </summary>
        private void EnableAutoAddressingCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            configModel.EnableAutoAddressing = EnableAutoAddressingCheckBox.Checked;
        }

        private void moduleNumberNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // The decimal value is cast to byte, so any fractional part is dropped.
            configModel.ModuleNumber = (byte)moduleNumberNumericUpDown.Value;
        }

    }
    
    partial class MasterConfigPage
    {
        private IContainer components;

        /// <summary>
        /// Disposes the designer container, which owns the error provider, before the base control.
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
        /// Designer setup: most sizes, texts and positions come from the resource file. The flow
        /// panel stacks the module number panel, the auto-addressing panel and the status page in
        /// that order, and layout is suspended until every control is configured.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterConfigPage));
            this.EnableAutoAddressingCheckBox = new System.Windows.Forms.CheckBox();
            this.moduleNumberPanel = new System.Windows.Forms.Panel();
            this.moduleNumberNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.statusPage = new PELTELOR.ElreVia.DeviceEditorASInterface.EditorPages.MasterStatusPage();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.moduleNumberPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.moduleNumberNumericUpDown)).BeginInit();
            this.panel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // EnableAutoAddressingCheckBox
            // 
            resources.ApplyResources(this.EnableAutoAddressingCheckBox, "EnableAutoAddressingCheckBox");
            this.EnableAutoAddressingCheckBox.Name = "EnableAutoAddressingCheckBox";
            this.EnableAutoAddressingCheckBox.UseVisualStyleBackColor = true;
            this.EnableAutoAddressingCheckBox.CheckedChanged += new System.EventHandler(this.EnableAutoAddressingCheckBox_CheckedChanged);
            // 
            // moduleNumberPanel
            // 
            this.moduleNumberPanel.Controls.Add(this.moduleNumberNumericUpDown);
            this.moduleNumberPanel.Controls.Add(this.label1);
            resources.ApplyResources(this.moduleNumberPanel, "moduleNumberPanel");
            this.moduleNumberPanel.Name = "moduleNumberPanel";
            // 
            // moduleNumberNumericUpDown
            // 
            resources.ApplyResources(this.moduleNumberNumericUpDown, "moduleNumberNumericUpDown");
            this.moduleNumberNumericUpDown.Name = "moduleNumberNumericUpDown";
            this.moduleNumberNumericUpDown.ValueChanged += new System.EventHandler(this.moduleNumberNumericUpDown_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.EnableAutoAddressingCheckBox);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.moduleNumberPanel);
            this.flowLayoutPanel1.Controls.Add(this.panel2);
            this.flowLayoutPanel1.Controls.Add(this.statusPage);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // statusPage
            // 
            resources.ApplyResources(this.statusPage, "statusPage");
            this.statusPage.Name = "statusPage";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // MasterConfigPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "MasterConfigPage";
            this.moduleNumberPanel.ResumeLayout(false);
            this.moduleNumberPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.moduleNumberNumericUpDown)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// moduleNumberPanel holds the numeric field and its label; ApplyModel hides the panel when
        /// the model has no module number.
        /// </summary>
        private System.Windows.Forms.CheckBox EnableAutoAddressingCheckBox;
        private MasterStatusPage statusPage;
        private Panel moduleNumberPanel;
        private Label label1;
        private NumericUpDown moduleNumberNumericUpDown;
        private Panel panel2;
        private FlowLayoutPanel flowLayoutPanel1;
        private ErrorProvider errorProvider;
    }
}
