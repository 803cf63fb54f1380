// Stand-in of the host (IDE core) type IRecipeDefinitionChecker: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeDefinitionChecker
    {
        /// <summary>Adds a message for each variable of the definition whose type a recipe can't hold.</summary>
        void CheckForInvalidTypesToMessageStorage(IRecipeDefinitionObject rdo);
    }
}
