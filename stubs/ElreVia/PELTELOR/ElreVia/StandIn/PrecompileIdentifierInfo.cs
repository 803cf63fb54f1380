// Stand-in of the host (IDE core): what a name stands for in the stand-in's precompiled model; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A name found in a scope: a variable of a signature, or a signature (POU) itself.</summary>
    internal class PrecompileIdentifierInfo : IIdentifierInfo2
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

        /// <summary>The signature the name is found in (of the variable; the POU itself for a POU).</summary>
        public ISignature ContainingSignature
        {
            get { return Signature; }
        }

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
