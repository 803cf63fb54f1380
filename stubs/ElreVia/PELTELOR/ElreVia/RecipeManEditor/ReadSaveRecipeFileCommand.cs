// Stand-in of the host (IDE core) type ReadSaveRecipeFileCommand of the recipe manager editor: a plain replacement so the parts run; not the real host.
namespace PELTELOR.ElreVia.RecipeManEditor
{
    /// <summary>
    /// "Read and save recipe file": reads the recipe from the controller, then writes it to a file. It runs as the two
    /// steps "read recipe" and "save recipe file", each in its own lengthy operation and on its own (optionally
    /// temporary) recipe: without modifications the values read go with the first temporary recipe, so the file gets
    /// the recipe's stored values.
    /// </summary>
    public class ReadSaveRecipeFileCommand : ReadWriteRecipeCommandBase
    {
        public ReadSaveRecipeFileCommand(RecipeDefinitionEditor editor)
            : base("Read and save recipe file", editor)
        {
        }

        public void Execute(string stRecipeDefPath, string stRecipe, string stFilePath, bool withoutModifications)
        {
            CheckForInvalidTypes(stRecipeDefPath);
            using (new LengthyOperation(Name))
            using (new BeginUpdateEndUpdateAssignerIfEditor(Editor))
            using (new CompoundActionIfNecessary(this, stRecipeDefPath))
            using (var recipe = new OptionalTemporaryRecipe(withoutModifications, stRecipe, stRecipeDefPath, this))
                ReadRecipe(stRecipeDefPath, recipe.RecipeName);
            using (new LengthyOperation(Name))
            using (new BeginUpdateEndUpdateAssignerIfEditor(Editor))
            using (var recipe = new OptionalTemporaryRecipe(withoutModifications, stRecipe, stRecipeDefPath, this))
                SaveRecipeFile(stRecipeDefPath, recipe.RecipeName, stFilePath);
        }
    }
}
