// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleInstanceEditorFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>Makes the composer's editor of module instance objects (<see cref="ModuleInstanceEditor"/>).</summary>
    [TypeGuid("{9BE8AF98-9240-4be7-B11C-416E6165AD23}")]
    public class ModuleInstanceEditorFactory : IEditorViewFactory
    {
        public IEditorView Create()
        {
            return new ModuleInstanceEditor();
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return objectType != null && typeof(IModuleInstanceObject).IsAssignableFrom(objectType);
        }
    }
}
