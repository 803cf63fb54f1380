// Stand-in of the host (IDE core) type AddVariableHelper of the recipe manager editor: a plain replacement so the parts run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManEditor
{
    /// <summary>
    /// Updates the structured variables of a recipe definition: a structured variable stands in the definition as its
    /// leaf members (e.g. "GVL.stAxis" as "GVL.stAxis.rSpeed", "GVL.stAxis.nState"), taken from the compiled application.
    /// The update gathers the members of each variable (first step), then puts them in place of the variable (second
    /// step).
    /// </summary>
    public class AddVariableHelper
    {
        readonly RecipeDefinitionEditor _definition;
        readonly List<string> _members = new List<string>();
        bool _bGetUpdateStructuredVariablesInformation;
        bool _bUpdateStructuredVariablesSecondStep;

        public AddVariableHelper(RecipeDefinitionEditor definition)
        {
            _definition = definition;
        }

        /// <summary>The number of structured variables walked by the last update (each walk reads the application's variables).</summary>
        public int WalkCount { get; private set; }

        /// <summary>Replaces each structured variable of the definition by its members; the members added.</summary>
        public IList<string> UpdateStructuredVariables()
        {
            IList<string> members = GetUpdateStructuredVariablesInformation();
            _bUpdateStructuredVariablesSecondStep = true;
            try
            {
                foreach (string stVariable in _definition.Variables.ToArray())
                {
                    _members.Clear();
                    WalkType(stVariable);
                    if (_members.Count == 0)
                        continue;
                    int nIndex = _definition.Variables.IndexOf(stVariable);
                    _definition.Variables.RemoveAt(nIndex);
                    foreach (string stMember in _members.Where(m => !_definition.Variables.Contains(m, StringComparer.OrdinalIgnoreCase)))
                        _definition.Variables.Insert(nIndex++, stMember);
                }
            }
            finally
            {
                _bUpdateStructuredVariablesSecondStep = false;
            }
            return members;
        }

        /// <summary>The members of the definition's structured variables, in the order they were walked.</summary>
        IList<string> GetUpdateStructuredVariablesInformation()
        {
            _members.Clear();
            WalkCount = 0;
            _bGetUpdateStructuredVariablesInformation = true;
            try
            {
                foreach (string stVariable in _definition.Variables)
                    WalkType(stVariable);
            }
            finally
            {
                _bGetUpdateStructuredVariablesInformation = false;
            }
            return _members.ToArray();
        }

        /// <summary>Adds the leaf members of the variable (none for a variable of an elementary type).</summary>
        void WalkType(string sVariable)
        {
            var languageModel = (StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            StandIn.CompiledApplication application = languageModel.GetApplication(_definition.ApplicationGuid);
            if (application == null)
                return;
            WalkCount++;
            _members.AddRange(application.VariableNames.Where(v => v.StartsWith(sVariable + ".", StringComparison.OrdinalIgnoreCase)));
        }
    }
}
