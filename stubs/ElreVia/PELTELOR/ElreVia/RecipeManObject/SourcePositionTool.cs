// Stand-in of the host (IDE core) type SourcePositionTool: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>Maps source positions of a recipe definition to its variables.</summary>
    public static class SourcePositionTool
    {
        /// <summary>The variable of the list with the id (searched in the list's order), or null.</summary>
        public static IRecipeVariable FindVariableById(IRecipeVariableList variables, int iId)
        {
            foreach (IRecipeVariable variable in variables)
            {
                if (variable.Id == iId)
                    return variable;
            }
            return null;
        }
    }
}
