// Stand-in of the host (IDE core) type IRecipeVariable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>A variable of a recipe definition.</summary>
    public interface IRecipeVariable
    {
        /// <summary>The id of the variable in its list.</summary>
        int Id { get; }

        /// <summary>The name of the variable (may be qualified with its instance path).</summary>
        string VariableName { get; set; }
    }
}
