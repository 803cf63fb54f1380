// Stand-in of the host (IDE core) type ITreeTableViewEditor2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ITreeTableViewEditor2 : ITreeTableViewEditor
    {
    }
}
