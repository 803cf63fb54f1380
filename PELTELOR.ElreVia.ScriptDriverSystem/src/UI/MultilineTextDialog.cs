// Written for this build: 082's multi-line text query dialog (not shipped).
namespace PELTELOR.ElreVia.ScriptDriverSystem.UI
{
    using System.Windows.Forms;

    /// <summary>Asks for text of several lines.</summary>
    class MultilineTextDialog : QueryDialog
    {
        readonly TextBox _text;

        internal MultilineTextDialog()
        {
            _text = AddRow(null, true, false);
            // Enter starts a new line here, it does not close the dialog.
            AcceptButton = null;
        }

        public string UserString
        {
            get { return _text.Text; }
            set { _text.Text = value ?? string.Empty; }
        }
    }
}
