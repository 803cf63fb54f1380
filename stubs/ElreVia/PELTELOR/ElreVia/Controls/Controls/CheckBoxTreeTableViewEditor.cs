// Stand-in of the host (IDE core) type CheckBoxTreeTableViewEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a cell's boolean value with a check box.</summary>
    public class CheckBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly CheckBoxTreeTableViewEditor CheckBox = new CheckBoxTreeTableViewEditor();
    }
}
