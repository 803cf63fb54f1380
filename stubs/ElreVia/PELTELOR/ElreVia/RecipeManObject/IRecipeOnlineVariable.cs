// Stand-in of the host (IDE core) type IRecipeOnlineVariable: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>A recipe variable bound to its value on the controller.</summary>
    public interface IRecipeOnlineVariable
    {
        IOnlineVarRef OnlineVarRef { get; }
    }
}
