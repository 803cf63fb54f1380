// Stand-in of the host (IDE core) type IAutoDeclareService2: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>Second version: a preselected variable; declaring the unknown identifiers of a text of an object.</summary>
    public interface IAutoDeclareService2 : IAutoDeclareService
    {
        void Invoke(IEditorView editorView, long nPosition, int nLength, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable);

        void Invoke(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType);

        void Invoke(int nProjectHandle, Guid objectGuid, string stContent, bool bInvokedByCommand, string stPreselectedType, string stPreselectedVariable);
    }
}
