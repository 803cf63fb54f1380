// Stand-in of the host (IDE core) type IRecipe: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipe
    {
        /// <summary>A recipe: a named set of values of the definition's variables.</summary>
        string Name { get; }
    }
}
