// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type VarType: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The type of a variable as the composer sees it.</summary>
    public class VarType : IVarType
    {
        public VarType(IType type)
            : this(type, type == null ? null : type.ToString())
        {
        }

        public VarType(IType type, string stName)
        {
            LMMType = type;
            Name = stName;
        }

        public IType LMMType { get; }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
