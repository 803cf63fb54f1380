// Stand-in of the host (IDE core) type RecipeManObject: a plain replacement so the parts compile and run; not the real host.
using System.Security;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>The recipe manager object: it gives the compiler the language model of the recipe manager.</summary>
    public class RecipeManObject : IRecipeManObject, ILanguageModelProvider
    {
        /// <summary>The name of the recipe manager instance.</summary>
        public string Name { get; set; } = "RecipeMan";

        /// <summary>The language model (XML) declaring the recipe manager instance.</summary>
        public string GetLanguageModel()
        {
            return "<language-model><variable name=\"" + SecurityElement.Escape(Name) + "\" /></language-model>";
        }
    }
}
