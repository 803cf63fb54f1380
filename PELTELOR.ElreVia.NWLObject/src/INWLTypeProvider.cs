// Written for this build: the network object plug-in's own INWLTypeProvider (not shipped), with only the members its callers use.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INWLTypeProvider
    {
        /// <summary>Sets the object (POU) whose networks the provider types.</summary>
        void Initialize(int nProjectHandle, Guid obj);

        IIdentifierInfo[] GetOperandDeclarationInfo(IOperand iop);

        bool IsBoolean(IOperand iop, TypeHandlingMode mode);

        bool IsPureLadder(IBoxTree ibt, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] stLegacyBranches);

        bool Wired(IBoxTreeBox ibtb, NWLDisplayMode dm, TypeHandlingMode mode, bool bFirst, string[] legacyBranches);
    }
}
