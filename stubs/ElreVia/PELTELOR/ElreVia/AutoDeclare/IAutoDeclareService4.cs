// Stand-in of the host (IDE core) type IAutoDeclareService4: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>Fourth version: the declarations made are returned (null when none).</summary>
    public interface IAutoDeclareService4 : IAutoDeclareService3
    {
        IAutoDeclare[] Invoke2(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable);

        IAutoDeclare[] Invoke2(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable);
    }
}
