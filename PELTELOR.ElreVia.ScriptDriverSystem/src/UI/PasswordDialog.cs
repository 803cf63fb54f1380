// Written for this build: 082's password query dialog (not shipped).
namespace PELTELOR.ElreVia.ScriptDriverSystem.UI
{
    using System.Windows.Forms;

    /// <summary>Asks for a password; the input is hidden.</summary>
    class PasswordDialog : QueryDialog
    {
        readonly TextBox _password;

        internal PasswordDialog()
        {
            _password = AddRow(Resource1.PasswordEntry, false, true);
        }

        public string Password
        {
            get { return _password.Text; }
            set { _password.Text = value ?? string.Empty; }
        }
    }
}
