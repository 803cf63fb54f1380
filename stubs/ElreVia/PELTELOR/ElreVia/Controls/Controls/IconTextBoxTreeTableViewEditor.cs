// Stand-in of the host (IDE core) type IconTextBoxTreeTableViewEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits the text of a cell that shows an icon beside its text (the stand-in edits the text alone).</summary>
    public class IconTextBoxTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        public static new readonly IconTextBoxTreeTableViewEditor TextBox = new IconTextBoxTreeTableViewEditor();
    }
}
