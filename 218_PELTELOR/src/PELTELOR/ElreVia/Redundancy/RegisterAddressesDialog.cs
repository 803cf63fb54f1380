/*
 * Collects a start address and an area size in a modal dialog and enables OK only while both
 * entries are valid. Every text change in either box runs OnTextBoxTextChanged. That handler
 * parses the address with the language model's scanner and parser, checks the size as a 64-bit
 * integer, and sets or clears an ErrorProvider message per box before setting the OK button. The
 * size box also drops keystrokes other than digits and control characters. Callers read
 * StartAddress and AreaSize after the dialog closes with OK.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Redundancy
{
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_obj_redundancy.htm")]
    /// <summary>
    /// The RegisterAddressesDialog lets the user enter an address range
    /// for the Redundancy Object. The start address must be a direct address.
    /// </summary>
    public class RegisterAddressesDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private Button _okButton;
        private Button _cancelButton;
        private Label _sizeLabel;
        private TextBox _addressStartTextBox;
        private Label _addressStartLabel;
        private TextBox _sizeTextBox;
        private ErrorProvider errorProvider;

        public RegisterAddressesDialog()
        {
            InitializeComponent();
            // OK stays disabled until OnTextBoxTextChanged finds both entries valid.
            _okButton.Enabled = false;
        }
        
        /// <summary>
        /// Setting the size text raises TextChanged, because nSize.ToString() is never empty, so
        /// validation runs once here and can enable OK for valid values.
        /// </summary>
        public RegisterAddressesDialog(string stStartAddress, long nSize):this()
        {            
            _addressStartTextBox.Text = stStartAddress;
            _sizeTextBox.Text = nSize.ToString();
        }

        internal string StartAddress
        {
            get { return _addressStartTextBox.Text; }
            set { _addressStartTextBox.Text = value; }
        }

        /// <summary>
        /// Returns 0 when the text is empty or does not parse as a 64-bit integer, for example a
        /// value too large for long.
        /// </summary>
        internal long AreaSize 
        {
            get 
            {
                long nValue;
                if (_sizeTextBox.Text != string.Empty && Int64.TryParse(_sizeTextBox.Text, out nValue))
                    return nValue;
                
                return 0;
            }
            set { _sizeTextBox.Text = value.ToString(); }
        }

        #region Event Handlers

        private void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            bool bAnyErrors = false;
            string stAddress = _addressStartTextBox.Text.Trim();
            string stSize = _sizeTextBox.Text;

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stAddress, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            IExpression startAddress = parser.ParseExpression();
            // The start is invalid unless it parses to an address expression whose direct address
            // has a size other than Default and whose text form has the same length as the trimmed
            // input.
            bool bInvalidStart = startAddress is IAddressExpression ? (startAddress as IAddressExpression).DirectAddress.Size == DirectVariableSize.Default || startAddress.ToString().Length != stAddress.Length : true;
            
            if (string.IsNullOrEmpty(stAddress) || bInvalidStart)
            {
                bAnyErrors = true;
                errorProvider.SetError(_addressStartTextBox, string.Format(Properties.Resources.ErrorInvalidAddress, _addressStartTextBox.Text.Trim()));
            }
            else
                errorProvider.SetError(_addressStartTextBox, null);

            long nValue;
            if (string.IsNullOrEmpty(stSize) || !Int64.TryParse(stSize, out nValue))
            {
                errorProvider.SetError(_sizeTextBox, Properties.Resources.ErrorInvalidValue);
                bAnyErrors = true;
            }
            else
                errorProvider.SetError(_sizeTextBox, null);
            
            _okButton.Enabled = !bAnyErrors;
        }

        private void OnOKButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void OnSizeTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Rejects any key that is neither a digit nor a control character; control characters
            // pass, so backspace still edits the box.
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;          
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterAddressesDialog));
            this._okButton = new Button();
            this._cancelButton = new Button();
            this._addressStartLabel = new Label();
            this._addressStartTextBox = new TextBox();
            this._sizeLabel = new Label();
            this._sizeTextBox = new TextBox();
            this.errorProvider = new ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new EventHandler(this.OnOKButtonClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _addressStartLabel
            // 
            resources.ApplyResources(this._addressStartLabel, "_addressStartLabel");
            this._addressStartLabel.Name = "_addressStartLabel";
            // 
            // _addressStartTextBox
            // 
            this._addressStartTextBox.AcceptsReturn = true;
            resources.ApplyResources(this._addressStartTextBox, "_addressStartTextBox");
            this._addressStartTextBox.Name = "_addressStartTextBox";
            this._addressStartTextBox.TextChanged += new EventHandler(this.OnTextBoxTextChanged);
            // 
            // _sizeLabel
            // 
            resources.ApplyResources(this._sizeLabel, "_sizeLabel");
            this._sizeLabel.Name = "_sizeLabel";
            // 
            // _sizeTextBox
            // 
            resources.ApplyResources(this._sizeTextBox, "_sizeTextBox");
            this._sizeTextBox.Name = "_sizeTextBox";
            this._sizeTextBox.TextChanged += new EventHandler(this.OnTextBoxTextChanged);
            this._sizeTextBox.KeyPress += new KeyPressEventHandler(this.OnSizeTextBoxKeyPress);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // RegisterAddressesDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._addressStartLabel);
            this.Controls.Add(this._sizeLabel);
            this.Controls.Add(this._sizeTextBox);
            this.Controls.Add(this._addressStartTextBox);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegisterAddressesDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
