// Written for this build: part of 004's own code that was not shipped (the composer's compile helpers as 004 calls them by a using of this namespace).
using PELTELOR.ElreVia.Composer;

namespace ModuleStepExtension.ComposerH
{
    /// <summary>The compile helpers the composer handed the sequence editor's extension.</summary>
    internal static class CompileHelpers
    {
        public static ICompileInfo2 GetCompileInfo()
        {
            return global::PELTELOR.ElreVia.ComposerSequenceEditor.ModuleStepExtension.ComposerH.CompileHelpers.GetCompileInfo();
        }
    }
}
