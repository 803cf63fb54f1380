// Stand-in of the host's application composer (an IDE core plug-in) type IVarType: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The type of a variable as the composer sees it.</summary>
    public interface IVarType
    {
        /// <summary>The type in the language model.</summary>
        IType LMMType { get; }

        /// <summary>The type's name as declared.</summary>
        string Name { get; }
    }
}
