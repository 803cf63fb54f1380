// Stand-in of the host (IDE core) type IAutoDeclareService5: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>Fifth version: a dry run that only describes the declaration the user entered (nothing is declared).</summary>
    public interface IAutoDeclareService5 : IAutoDeclareService4
    {
        IVarDeclaration InvokeDryRun(int nProjectHandle, Guid objectGuid, IWin32Window parent, string stAlternativeTitle);
    }
}
