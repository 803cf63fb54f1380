using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.RecipeManObject;
using PelreLin.FenlaRex.HarmonyExtension.SourcePositionToolPatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.Tests
{
    public class SourcePositionToolPatchTests
    {
        class Variable : IRecipeVariable
        {
            public int Id { get; set; }
            public string VariableName { get; set; }
        }

        /// <summary>A list that finds its variables by id but lists none.</summary>
        class VariablesById : IRecipeVariableList3
        {
            public readonly Dictionary<int, IRecipeVariable> ById = new Dictionary<int, IRecipeVariable>();
            public IRecipeVariable GetVariableById(int nId) => ById.TryGetValue(nId, out IRecipeVariable v) ? v : null;
            public int Count => 0;
            public IRecipeVariable this[int nIndex] => throw new System.ArgumentOutOfRangeException(nameof(nIndex));
            public IEnumerator<IRecipeVariable> GetEnumerator() => new List<IRecipeVariable>().GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
            public void Add(IRecipeVariable variable) => throw new System.NotSupportedException();
            public bool Remove(IRecipeVariable variable) => throw new System.NotSupportedException();
        }

        /// <summary>A list that only lists its variables.</summary>
        class Variables : List<IRecipeVariable>, IRecipeVariableList
        {
        }

        [Fact]
        public void FindVariableById_GoesThroughTheListInterface_OnceADocumentIsOpened()
        {
            PatchHub.Raise(EventId.ViewOpened);
            var variable = new Variable { Id = 7 };
            var variables = new VariablesById();
            variables.ById.Add(7, variable);

            Assert.Same(variable, SourcePositionTool.FindVariableById(variables, 7));
        }

        [Fact]
        public void FindVariableById_SearchesAListWithoutTheInterface_Itself()
        {
            PatchHub.Raise(EventId.ViewOpened);
            var variable = new Variable { Id = 3 };

            Assert.Same(variable, SourcePositionTool.FindVariableById(new Variables { new Variable { Id = 1 }, variable }, 3));
        }
    }
}
