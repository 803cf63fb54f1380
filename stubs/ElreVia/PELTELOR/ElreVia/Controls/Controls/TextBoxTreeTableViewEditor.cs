// Stand-in of the host (IDE core) type TextBoxTreeTableViewEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a cell's value in a text box.</summary>
    public class TextBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly TextBoxTreeTableViewEditor TextBox = new TextBoxTreeTableViewEditor();
    }
}
