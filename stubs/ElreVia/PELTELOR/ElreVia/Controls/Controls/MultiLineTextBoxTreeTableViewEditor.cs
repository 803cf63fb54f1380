// Stand-in of the host (IDE core) type MultiLineTextBoxTreeTableViewEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a cell's value in a text box of several lines.</summary>
    public class MultiLineTextBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly MultiLineTextBoxTreeTableViewEditor TextBox = new MultiLineTextBoxTreeTableViewEditor();
    }
}
