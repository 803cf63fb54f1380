// Written for this build: part of 004's own code that was not shipped (the composer's module helpers as 004 calls them by this namespace).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ModuleStepExtension.ComposerH
{
    /// <summary>The module helpers the composer handed the sequence editor's extension (used as GH by the editor).</summary>
    internal static class ModuleHelpers
    {
        /// <summary>Connects the I/O of the instance (opened to be changed) as the connection says.</summary>
        public static void ChangeIOMapping(IIoConnection connection, IModuleIoDecl ioDecl, IModuleInstanceObject mioW, int nProj)
        {
            global::PELTELOR.ElreVia.ComposerSequenceEditor.ModuleStepExtension.ComposerH.ModuleHelpers.ChangeIOMapping(connection, ioDecl, mioW, nProj);
        }
    }
}
