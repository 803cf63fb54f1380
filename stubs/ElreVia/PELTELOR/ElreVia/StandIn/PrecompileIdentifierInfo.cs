// Stand-in of the host (IDE core): what a name stands for in the stand-in's precompiled model; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A name found in a scope: a variable of a signature, or a signature (POU) itself.</summary>
    internal class PrecompileIdentifierInfo : IIdentifierInfo
    {
        public PrecompileIdentifierInfo(ISignature signature, IVariable variable)
        {
            Signature = signature;
            Variable = variable;
        }

        public string Name
        {
            get { return Variable != null ? Variable.OrgName : Signature.OrgName; }
        }

        public IdentifierFlags Flags
        {
            get { return Variable != null ? IdentifierFlags.Variable : IdentifierFlags.Signature; }
        }

        public IVariable Variable { get; }

        public ISignature Signature { get; }

        public IType Type
        {
            get { return Variable != null ? Variable.Type : null; }
        }

        public string Comment
        {
            get { return Variable != null ? Variable.Comment : null; }
        }
    }
}
