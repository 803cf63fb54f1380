// Stand-in of the host (IDE core) type ITreeTableViewEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits the cells of a tree table column. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface ITreeTableViewEditor
    {
    }
}
