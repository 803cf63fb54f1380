// Stand-in of the host (IDE core) type IRecipeDefinitionOnlineAccess: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RecipeManObject
{
    public interface IRecipeDefinitionOnlineAccess : IDisposable
    {
        /// <summary>Reads the controller's values into the recipe (timeout in ms).</summary>
        void ReadToRecipe(string stRecipeName, int nTimeout, object reserved);
        /// <summary>Writes the recipe's values to the controller (timeout in ms).</summary>
        void WriteRecipe(string stRecipeName, int nTimeout, bool bWait);
    }
}
