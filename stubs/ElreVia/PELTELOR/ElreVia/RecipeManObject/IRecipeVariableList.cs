// Stand-in of the host (IDE core) type IRecipeVariableList: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>The variables of a recipe definition.</summary>
    public interface IRecipeVariableList : IEnumerable<IRecipeVariable>
    {
        int Count { get; }

        IRecipeVariable this[int nIndex] { get; }

        void Add(IRecipeVariable variable);

        bool Remove(IRecipeVariable variable);
    }
}
