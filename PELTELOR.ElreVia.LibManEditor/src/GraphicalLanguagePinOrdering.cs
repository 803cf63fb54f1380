// Missing code of part 141 (library manager editor), written for this build: the order of a POU's pins in the graphical view.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>The order the graphical editors draw a POU's pins in.</summary>
    internal static class GraphicalLanguagePinOrdering
    {
        /// <summary>The variables in their declaration order (the stand-in's signatures carry no other pin order).</summary>
        public static IEnumerable<VariableInfo> OrderVariables(ISignature signature, IEnumerable<VariableInfo> variables)
        {
            return variables == null ? Enumerable.Empty<VariableInfo>() : variables.ToList();
        }
    }
}
