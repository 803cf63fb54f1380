// Stand-in of the host (IDE core) type IRecipeManObject2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeManObject2 : IRecipeManObject
    {
    }
}
