// Written for this build: 082's user name and password query dialog (not shipped).
namespace PELTELOR.ElreVia.ScriptDriverSystem.UI
{
    using System.Windows.Forms;

    /// <summary>Asks for a user name and a password; the password is hidden.</summary>
    class UsernamePasswordDialog : QueryDialog
    {
        readonly TextBox _username;
        readonly TextBox _password;

        internal UsernamePasswordDialog()
        {
            _username = AddRow(Resource1.UserNameEntry, false, false);
            _password = AddRow(Resource1.PasswordEntry, false, true);
        }

        public string Username
        {
            get { return _username.Text; }
            set { _username.Text = value ?? string.Empty; }
        }

        public string Password
        {
            get { return _password.Text; }
            set { _password.Text = value ?? string.Empty; }
        }
    }
}
