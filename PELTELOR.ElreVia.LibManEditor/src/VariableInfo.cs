// Missing code of part 141 (library manager editor), written for this build: a variable of a signature as the editor's views show it.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>A variable of a signature with the type shown for it, its initial value (changeable: a parameter's value) and the signature it comes from.</summary>
    internal class VariableInfo
    {
        public VariableInfo(IVariable variable, string stInheritedFrom)
        {
            Variable = variable;
            DisplayType = variable.Type;
            ExpInitialValue = variable.Initial;
            InheritedFrom = stInheritedFrom ?? string.Empty;
        }

        public IVariable Variable { get; }

        /// <summary>The variable's type.</summary>
        public IType DisplayType { get; }

        /// <summary>The initial value: the declared one, or the value the library manager sets for the parameter.</summary>
        public IExpression ExpInitialValue { get; set; }

        /// <summary>The signature the variable is inherited from; empty for the signature's own variables.</summary>
        public string InheritedFrom { get; }

        /// <summary>"name;type;value" (one line of the parameter list's CSV file).</summary>
        public string ToCSV()
        {
            return string.Format("{0};{1};{2}", Variable.OrgName, DisplayType, ExpInitialValue);
        }
    }
}
