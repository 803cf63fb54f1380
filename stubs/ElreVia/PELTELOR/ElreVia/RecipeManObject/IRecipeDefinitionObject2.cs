// Stand-in of the host (IDE core) type IRecipeDefinitionObject2: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>A recipe definition that knows the object it is stored in.</summary>
    public interface IRecipeDefinitionObject2 : IRecipeDefinitionObject
    {
        IMetaObject MetaObject { get; }

        IRecipe CreateRecipe(string stName);

        IRecipeVariable CreateVariable();

        /// <summary>Online access to the definition's variables (null when not logged in).</summary>
        IRecipeDefinitionOnlineAccess CreateOnlineAccess();
    }
}
