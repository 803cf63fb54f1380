// Written for this build: part of 004's own code that was not shipped (the composer's module helpers as 004 calls them by a using of this namespace).
using System;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;

namespace ModuleStepExtension.ComposerH
{
    /// <summary>The module helpers the composer handed the sequence editor's extension (<c>ModuleStepExtension.ComposerH.ModuleHelpers</c>).</summary>
    internal static class ModuleHelpers
    {
        static IModuleHelpers Helpers
        {
            get { return global::PELTELOR.ElreVia.ComposerSequenceEditor.ModuleStepExtension.ComposerH.ModuleHelpers; }
        }

        public static IModuleRepository GetModuleRepository()
        {
            return Helpers.GetModuleRepository();
        }

        public static Guid AddSubModuleAtIndex(string stInstanceName, IModule md, int nIndex, IModuleSlotObject mso, IMetaObjectStub mosParent)
        {
            return Helpers.AddSubModuleAtIndex(stInstanceName, md, nIndex, mso, mosParent);
        }

        public static Guid AddReferenceToModule(IModuleInstanceObject mioTarget, int nIndex, IModuleSlotObject mso, IMetaObjectStub mosParent)
        {
            return Helpers.AddReferenceToModule(mioTarget, nIndex, mso, mosParent);
        }

        public static bool IsCompatibleModuleInstance(bool bCheckConnections, IModuleSlotObject mso, IModuleInstanceObject mio)
        {
            return Helpers.IsCompatibleModuleInstance(bCheckConnections, mso, mio);
        }
    }
}
