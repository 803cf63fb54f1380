// Written for this build: the network object plug-in's own INWLTypeProvider (not shipped), with only the members its callers use.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INWLTypeProvider
    {
        IIdentifierInfo[] GetOperandDeclarationInfo(IOperand iop);
        bool Wired(IBoxTreeBox ibtb, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] legacyBranches);
    }
}
