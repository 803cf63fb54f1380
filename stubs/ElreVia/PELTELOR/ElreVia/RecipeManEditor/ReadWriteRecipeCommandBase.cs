// Stand-in of the host (IDE core) type ReadWriteRecipeCommandBase of the recipe manager editor: a plain replacement so the parts run; not the real host.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.RecipeManEditor
{
    /// <summary>
    /// The base of the recipe commands that read a recipe from the controller or write it to a file. A recipe read
    /// takes the values of the definition's variables from the logged-in application; a recipe file has one line per
    /// variable, "variable:=value".
    /// </summary>
    public abstract class ReadWriteRecipeCommandBase
    {
        protected ReadWriteRecipeCommandBase(string stName, RecipeDefinitionEditor editor)
        {
            Name = stName;
            Editor = editor;
        }

        public string Name { get; }

        /// <summary>The editor the command was started from (null when it runs without one, e.g. from a script).</summary>
        protected RecipeDefinitionEditor Editor { get; }

        protected static RecipeDefinitionEditor Definition(string stRecipeDefPath)
        {
            RecipeDefinitionEditor definition = RecipeDefinitionEditor.Find(stRecipeDefPath);
            if (definition == null)
                throw new ArgumentException("There is no recipe definition " + stRecipeDefPath + ".", "stRecipeDefPath");
            return definition;
        }

        /// <summary>Pointers and references can't be stored in a recipe.</summary>
        protected void CheckForInvalidTypes(string stRecipeDefPath)
        {
            foreach (var variable in Definition(stRecipeDefPath).VariableTypes)
            {
                string stType = variable.Value.TrimStart();
                if (stType.StartsWith("POINTER", StringComparison.OrdinalIgnoreCase) || stType.StartsWith("REFERENCE", StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException("The variable " + variable.Key + " of type " + variable.Value + " can't be stored in a recipe.");
            }
        }

        /// <summary>Reads the values of the definition's variables from the logged-in application into the recipe.</summary>
        protected void ReadRecipe(string stRecipeDefPath, string stRecipe)
        {
            RecipeDefinitionEditor definition = Definition(stRecipeDefPath);
            if (ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetApplication(definition.ApplicationGuid) == null)
                throw new InvalidOperationException("The application of the recipe definition " + stRecipeDefPath + " is not logged in.");
            var languageModel = (ILanguageModelManager22)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            var onlineManager = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
            var values = definition.GetRecipe(stRecipe);
            foreach (string stVariable in definition.Variables)
            {
                IVarRef varRef = languageModel.GetVarReference(definition.ApplicationGuid, stVariable, true);
                if (varRef == null)
                    throw new InvalidOperationException("The variable " + stVariable + " is not in the application.");
                values[stVariable] = Convert.ToString(onlineManager.CreateWatch(varRef).Value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Writes the recipe's values to the file (a variable without a value gets an empty one).</summary>
        protected void SaveRecipeFile(string stRecipeDefPath, string stRecipe, string stFilePath)
        {
            RecipeDefinitionEditor definition = Definition(stRecipeDefPath);
            var values = definition.GetRecipe(stRecipe);
            File.WriteAllLines(stFilePath, definition.Variables.Select(v => v + ":=" + (values.TryGetValue(v, out string stValue) ? stValue : string.Empty)));
        }

        /// <summary>Holds back the editor's refresh (if there is an editor) until disposed.</summary>
        protected class BeginUpdateEndUpdateAssignerIfEditor : IDisposable
        {
            readonly RecipeDefinitionEditor _editor;

            internal BeginUpdateEndUpdateAssignerIfEditor(RecipeDefinitionEditor editor)
            {
                _editor = editor;
                _editor?.BeginUpdate();
            }

            public void Dispose()
            {
                _editor?.EndUpdate();
            }
        }

        /// <summary>One update of the definition (if it is not already being updated) for all changes of the command.</summary>
        protected class CompoundActionIfNecessary : IDisposable
        {
            readonly RecipeDefinitionEditor _definition;

            internal CompoundActionIfNecessary(ReadWriteRecipeCommandBase command, string stRecipeDefPath)
            {
                RecipeDefinitionEditor definition = Definition(stRecipeDefPath);
                if (definition != command.Editor && !definition.IsUpdating)
                {
                    _definition = definition;
                    _definition.BeginUpdate();
                }
            }

            public void Dispose()
            {
                _definition?.EndUpdate();
            }
        }

        /// <summary>
        /// Without modifications, the command works on a temporary copy of the recipe, removed when disposed, so the
        /// definition's recipe keeps its values; else on the recipe itself.
        /// </summary>
        protected class OptionalTemporaryRecipe : IDisposable
        {
            readonly RecipeDefinitionEditor _definition;
            readonly string _stTemporary;

            internal OptionalTemporaryRecipe(bool withoutModifications, string stRecipe, string stRecipeDefPath, ReadWriteRecipeCommandBase command)
            {
                RecipeName = stRecipe;
                if (!withoutModifications)
                    return;
                _definition = Definition(stRecipeDefPath);
                _stTemporary = stRecipe + "~" + Guid.NewGuid().ToString("N");
                var copy = _definition.GetRecipe(_stTemporary);
                foreach (var value in _definition.GetRecipe(stRecipe))
                    copy[value.Key] = value.Value;
                RecipeName = _stTemporary;
            }

            internal string RecipeName { get; }

            public void Dispose()
            {
                if (_stTemporary != null)
                    _definition.RemoveRecipe(_stTemporary);
            }
        }
    }
}
