// Stand-in of the host (IDE core) type IRecipeDefinitionObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>A recipe definition: the variables whose values its recipes hold.</summary>
    public interface IRecipeDefinitionObject
    {
        IRecipeVariableList Variables { get; }

        /// <summary>The recipes of the definition.</summary>
        System.Collections.Generic.IList<IRecipe> Recipes { get; }
    }
}
