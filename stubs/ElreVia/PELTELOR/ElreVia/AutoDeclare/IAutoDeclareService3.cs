// Stand-in of the host (IDE core) type IAutoDeclareService3: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>Third version: declares a variable for an editor and returns it (null when cancelled).</summary>
    public interface IAutoDeclareService3 : IAutoDeclareService2
    {
        IAutoDeclare Invoke(IEditorView editorView, string stPreselectedType, string stPreselectedVariable);
    }
}
