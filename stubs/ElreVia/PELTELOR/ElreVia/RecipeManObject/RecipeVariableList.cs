// Stand-in of the host (IDE core) type RecipeVariableList: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>The variable list of a recipe definition, with its name cache (the members that 217's patches name).</summary>
    public class RecipeVariableList
    {
        object _parentObject = null;

        /// <summary>The recipe definition the list belongs to (none in the stand-in).</summary>
        public object ParentObject => _parentObject;

        public void AddRecipeVariableToCache(IRecipeVariable variable, int index, bool bFlag) { }

        public void InvalidateCaches(bool bAll) { }

        public void CreateCache() { }
    }
}
