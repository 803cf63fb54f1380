// Stand-in of the host (IDE core) type IRecipeVariableList3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>A variable list that finds a variable by its id itself.</summary>
    public interface IRecipeVariableList3 : IRecipeVariableList
    {
        /// <summary>The variable with the id, or null when there is none.</summary>
        IRecipeVariable GetVariableById(int nId);
    }
}
