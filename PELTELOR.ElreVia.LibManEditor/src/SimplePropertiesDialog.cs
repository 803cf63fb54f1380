// Missing code of part 141 (library manager editor), written for this build: the properties of one library (simplified library handling).
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Shows a library's title, version and company; its namespace can be changed.</summary>
    public class SimplePropertiesDialog : Form
    {
        readonly Label _infoLabel = new Label();
        readonly Label _namespaceLabel = new Label();
        readonly TextBox _namespaceBox = new TextBox();
        readonly Button _okButton = new Button();
        readonly Button _cancelButton = new Button();

        public SimplePropertiesDialog()
        {
            Text = Strings.PropertiesTitle;
            ClientSize = new Size(380, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            _infoLabel.SetBounds(8, 8, 364, 40);
            _namespaceLabel.Text = Strings.ColumnNamespace + ":";
            _namespaceLabel.SetBounds(8, 58, 100, 20);
            _namespaceBox.SetBounds(112, 56, 260, 20);
            _okButton.Text = Strings.OK;
            _okButton.SetBounds(196, 98, 84, 24);
            _okButton.DialogResult = DialogResult.OK;
            _cancelButton.Text = Strings.Cancel;
            _cancelButton.SetBounds(288, 98, 84, 24);
            _cancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            Controls.AddRange(new Control[] { _infoLabel, _namespaceLabel, _namespaceBox, _okButton, _cancelButton });
        }

        public void Initialize(string stTitle, object version, string stCompany, string stNamespace)
        {
            _infoLabel.Text = string.Format("{0}, {1} ({2})", stTitle, version, stCompany);
            _namespaceBox.Text = stNamespace ?? string.Empty;
        }

        /// <summary>The namespace the library is referenced under.</summary>
        public string Namespace
        {
            get { return _namespaceBox.Text; }
            set { _namespaceBox.Text = value; }
        }
    }
}
