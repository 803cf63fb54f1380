// Stand-in of the host (IDE core) type VarRef: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A resolved reference to a variable of a compiled application of the stand-in host.</summary>
    internal class VarRef : IVarRef
    {
        public VarRef(ApplicationVariable variable)
        {
            Variable = variable;
        }

        public ApplicationVariable Variable { get; }

        public IAddressInfo AddressInfo
        {
            get { return Variable; }
        }

        /// <summary>The application the variable is read from (set by the language model manager).</summary>
        public System.Guid ApplicationGuid { get; internal set; }

        public IExpression WatchExpression
        {
            get { return new VariableExpression(Variable.Name) { Type = Variable.Type }; }
        }

        /// <summary>The stand-in's variables are plain variables: no flag is set.</summary>
        public bool GetFlag(VarRefFlag flag)
        {
            return false;
        }
    }
}
