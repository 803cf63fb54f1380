// Stand-in of the host (IDE core) type _IArrayDimension: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>A dimension of an array type whose borders can be evaluated in a scope.</summary>
    public interface _IArrayDimension : IArrayDimension
    {
        int LowerBorderInt(out bool bEvaluated, IPrecompileScope scope);

        int UpperBorderInt(out bool bEvaluated, IPrecompileScope scope);
    }
}
