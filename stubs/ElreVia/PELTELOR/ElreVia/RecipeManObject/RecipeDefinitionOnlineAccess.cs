// Stand-in of the host (IDE core) type RecipeDefinitionOnlineAccess: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>Reads the values of a recipe definition's variables from the controller.</summary>
    public class RecipeDefinitionOnlineAccess
    {
        /// <summary>The host's recipe helpers (the stand-in has none; 217's patch hooks in where they are fetched).</summary>
        static object RecipeUtilities => new object();

        /// <summary>The online value of the variable, or null when the type class of its expression is invalid.</summary>
        public object RetrieveSingleOnlineValue(object recipe, IRecipeOnlineVariable recipeOnline)
        {
            var utilities = RecipeUtilities;
            if (recipeOnline.OnlineVarRef.Expression.Type.Class == TypeClass.V_INVALID)
                return null;
            return recipeOnline.OnlineVarRef.Value;
        }
    }
}
