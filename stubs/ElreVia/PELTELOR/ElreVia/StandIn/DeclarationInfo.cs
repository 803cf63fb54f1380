// Stand-in of the host (IDE core) type DeclarationInfo: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An unknown identifier found by the stand-in precompiler.</summary>
    internal class DeclarationInfo : IDeclarationInfo
    {
        public DeclarationInfo(string stName, VarFlag varFlag, ICompiledType derivedType, Guid objectGuid)
        {
            Name = stName;
            VarFlag = varFlag;
            DerivedType = derivedType;
            ObjectGuid = objectGuid;
        }

        public string Name { get; }

        public VarFlag VarFlag { get; }

        public ICompiledType DerivedType { get; }

        public Guid ObjectGuid { get; }
    }
}
