// Stand-in of the host (IDE core) type RecipeDefinitionEditor of the recipe manager editor: a plain replacement so the parts run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RecipeManEditor
{
    /// <summary>
    /// The editor of a recipe definition (found by its path, e.g. "App.RecipeMan.Motion"): the definition's variables
    /// of the application, its recipes with their values (by variable), and an update state that holds back its
    /// refresh while a command changes many values.
    /// </summary>
    public class RecipeDefinitionEditor
    {
        static readonly Dictionary<string, RecipeDefinitionEditor> s_open = new Dictionary<string, RecipeDefinitionEditor>(StringComparer.OrdinalIgnoreCase);

        readonly List<string> _variables = new List<string>();
        readonly Dictionary<string, Dictionary<string, string>> _recipes = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        int _nUpdateLevel;

        /// <summary>Opens the editor of the definition of the application's variables.</summary>
        public RecipeDefinitionEditor(string stRecipeDefPath, Guid applicationGuid)
        {
            RecipeDefinitionPath = stRecipeDefPath;
            ApplicationGuid = applicationGuid;
            lock (s_open)
                s_open[stRecipeDefPath] = this;
        }

        /// <summary>The open editor of the definition, or null.</summary>
        public static RecipeDefinitionEditor Find(string stRecipeDefPath)
        {
            lock (s_open)
                return s_open.TryGetValue(stRecipeDefPath ?? string.Empty, out RecipeDefinitionEditor editor) ? editor : null;
        }

        public string RecipeDefinitionPath { get; }

        public Guid ApplicationGuid { get; }

        /// <summary>The variables (expressions of the application) in their order.</summary>
        public IList<string> Variables
        {
            get { return _variables; }
        }

        /// <summary>The variables' types, by variable (as declared).</summary>
        public IDictionary<string, string> VariableTypes { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void AddVariable(string stVariable, string stType)
        {
            _variables.Add(stVariable);
            VariableTypes[stVariable] = stType;
        }

        public IEnumerable<string> Recipes
        {
            get { return _recipes.Keys; }
        }

        /// <summary>The values of the recipe, by variable (a recipe is made on first use).</summary>
        public IDictionary<string, string> GetRecipe(string stRecipe)
        {
            if (!_recipes.TryGetValue(stRecipe, out Dictionary<string, string> values))
                _recipes.Add(stRecipe, values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
            return values;
        }

        public bool RemoveRecipe(string stRecipe)
        {
            return _recipes.Remove(stRecipe);
        }

        public bool IsUpdating
        {
            get { return _nUpdateLevel > 0; }
        }

        /// <summary>The number of times the editor refreshed its view (once at the end of each outermost update).</summary>
        public int RefreshCount { get; private set; }

        public void BeginUpdate()
        {
            _nUpdateLevel++;
        }

        public void EndUpdate()
        {
            if (_nUpdateLevel > 0 && --_nUpdateLevel == 0)
                RefreshCount++;
        }

        public void Close()
        {
            lock (s_open)
                s_open.Remove(RecipeDefinitionPath);
        }
    }
}
