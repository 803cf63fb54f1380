/*
 * Editor page for a delete-gateway test action: it sets either one gateway name or a flag to
 * remove all gateways. Reload builds a DeleteGatewayConfigModel from the action's TestCaseData and
 * binds it. The name text box and pick button are enabled through the model's
 * IsGatewayNameConfigurable, and an ErrorProvider watches the same binding source for errors the
 * model exposes. SaveAndValidate writes the model back and always succeeds, with no check of its
 * own.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    public class DeleteGatewayPage : UserControl, ITestCaseConfiguratorPage
    {
        public DeleteGatewayPage()
        {
            InitializeComponent();
        }

        public DeleteGatewayPage(ITestAction action) : this()
        {
            _action = action;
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
            _model = new DeleteGatewayConfigModel();
            _model.Load(new TestCaseData(_action));
            // Binding after Load lets the checkbox, name and enabled states start from the stored
            // values.
            deleteGatewayConfigModelBindingSource.DataSource = _model;
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // Any error shown by the ErrorProvider does not stop this save.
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

        ITestAction _action;
        /// <summary>
        /// Null before the first Reload; each Reload replaces it and drops unsaved edits.
        /// </summary>
        DeleteGatewayConfigModel _model;

        private IContainer components;
        private Button _btnPickGateway;
        private TextBox _tbName;
        private Label label1;
        private CheckBox _cbRemoveAllGateways;
        private BindingSource deleteGatewayConfigModelBindingSource;
        private ErrorProvider errorProvider1;

        private void _btnPickGateway_Click(object sender, System.EventArgs e)
        {
            if (_model == null)
                return;

            var selectGatewayForm = new SelectGatewayForm();
            // Both an OK result and a non-null selection are needed, so confirming without a
            // selection leaves the name unchanged.
            if (selectGatewayForm.ShowDialog() == DialogResult.OK
                && selectGatewayForm.SelectedGateway != null)
            {
                // Only the gateway's name is copied, since this page stores nothing else about the
                // gateway.
                _model.GatewayName = selectGatewayForm.SelectedGateway.Name;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both the text box and the button bind Enabled to IsGatewayNameConfigurable, so they
        /// switch together as the model changes.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _btnPickGateway = new Button();
            deleteGatewayConfigModelBindingSource = new BindingSource(components);
            _tbName = new TextBox();
            label1 = new Label();
            _cbRemoveAllGateways = new CheckBox();
            errorProvider1 = new ErrorProvider(components);
            ((ISupportInitialize)deleteGatewayConfigModelBindingSource).BeginInit();
            ((ISupportInitialize)errorProvider1).BeginInit();
            SuspendLayout();
            // 
            // _btnPickGateway
            // 
            _btnPickGateway.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnPickGateway.AutoSize = true;
            _btnPickGateway.DataBindings.Add(new Binding("Enabled", deleteGatewayConfigModelBindingSource, "IsGatewayNameConfigurable", true));
            _btnPickGateway.Location = new Point(182, 28);
            _btnPickGateway.Name = "_btnPickGateway";
            _btnPickGateway.Size = new Size(28, 23);
            _btnPickGateway.TabIndex = 2;
            _btnPickGateway.Text = "...";
            _btnPickGateway.UseVisualStyleBackColor = true;
            _btnPickGateway.Click += new System.EventHandler(_btnPickGateway_Click);
            // 
            // deleteGatewayConfigModelBindingSource
            // 
            deleteGatewayConfigModelBindingSource.DataSource = typeof(DeleteGatewayConfigModel);
            // 
            // _tbName
            // 
            _tbName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _tbName.DataBindings.Add(new Binding("Text", deleteGatewayConfigModelBindingSource, "GatewayName", true));
            _tbName.DataBindings.Add(new Binding("Enabled", deleteGatewayConfigModelBindingSource, "IsGatewayNameConfigurable", true, DataSourceUpdateMode.OnPropertyChanged));
            _tbName.Location = new Point(49, 30);
            _tbName.Name = "_tbName";
            _tbName.Size = new Size(127, 20);
            _tbName.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(5, 33);
            label1.Name = "label1";
            label1.Size = new Size(38, 13);
            label1.TabIndex = 5;
            label1.Text = "Name:";
            // 
            // _cbRemoveAllGateways
            // 
            _cbRemoveAllGateways.AutoSize = true;
            _cbRemoveAllGateways.DataBindings.Add(new Binding("CheckState", deleteGatewayConfigModelBindingSource, "RemoveAllGateways", true, DataSourceUpdateMode.OnPropertyChanged));
            _cbRemoveAllGateways.Location = new Point(8, 7);
            _cbRemoveAllGateways.Name = "_cbRemoveAllGateways";
            _cbRemoveAllGateways.Size = new Size(127, 17);
            _cbRemoveAllGateways.TabIndex = 0;
            _cbRemoveAllGateways.Text = "Remove all gateways";
            _cbRemoveAllGateways.UseVisualStyleBackColor = true;
            // 
            // errorProvider1
            // 
            errorProvider1.ContainerControl = this;
            errorProvider1.DataSource = deleteGatewayConfigModelBindingSource;
            // 
            // DeleteGatewayPage
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(_cbRemoveAllGateways);
            Controls.Add(_btnPickGateway);
            Controls.Add(_tbName);
            Controls.Add(label1);
            Name = "DeleteGatewayPage";
            Size = new Size(213, 101);
            ((ISupportInitialize)deleteGatewayConfigModelBindingSource).EndInit();
            ((ISupportInitialize)errorProvider1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
