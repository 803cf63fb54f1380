// Written for this build: 082's single-line text query dialog (not shipped).
namespace PELTELOR.ElreVia.ScriptDriverSystem.UI
{
    using System.Windows.Forms;

    /// <summary>Asks for one line of text.</summary>
    class TextDialog : QueryDialog
    {
        readonly TextBox _text;

        internal TextDialog()
        {
            _text = AddRow(null, false, false);
        }

        public string UserString
        {
            get { return _text.Text; }
            set { _text.Text = value ?? string.Empty; }
        }
    }
}
