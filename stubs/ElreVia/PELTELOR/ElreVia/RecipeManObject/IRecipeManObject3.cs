// Stand-in of the host (IDE core) type IRecipeManObject3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeManObject3 : IRecipeManObject2
    {
        /// <summary>Whether the recipes are kept in the controller.</summary>
        bool RecipesInPlc { get; set; }
    }
}
