// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type Var: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A variable of a declaration as the composer sees it.</summary>
    public class Var : IVar2
    {
        readonly IVariable _variable;

        public Var(IVariable variable)
            : this(variable, null)
        {
        }

        /// <param name="pos">Where the declaration of the variable is (project and object).</param>
        public Var(IVariable variable, ISourcePos pos)
        {
            _variable = variable;
            Pos = pos;
        }

        public ISourcePos Pos { get; }

        /// <summary>From the section it is declared in: VAR_INPUT, VAR_OUTPUT, VAR_IN_OUT, else local.</summary>
        public EVarKind Kind
        {
            get
            {
                if (_variable.HasFlag(VarFlag.Input))
                    return EVarKind.Input;
                if (_variable.HasFlag(VarFlag.InOut))
                    return EVarKind.InOut;
                if (_variable.HasFlag(VarFlag.Output))
                    return EVarKind.Output;
                return EVarKind.Local;
            }
        }

        public IVarType Type
        {
            get { return new VarType(_variable.Type, (_variable as StandIn.PrecompileVariable)?.TypeName ?? _variable.Type.ToString()); }
        }

        public string Name
        {
            get { return _variable.OrgName; }
        }

        public IVarType TypeCI(ICompileInfo ci)
        {
            return Type;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
