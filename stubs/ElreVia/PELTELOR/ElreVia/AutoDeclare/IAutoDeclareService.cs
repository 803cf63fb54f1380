// Stand-in of the host (IDE core) type IAutoDeclareService: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>Declares the undeclared identifiers of a range of an editor (asking the user).</summary>
    public interface IAutoDeclareService
    {
        void Invoke(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType);
    }
}
