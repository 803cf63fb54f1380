// Missing code of part 141 (library manager editor), written for this build: the factory the host asks for the editor of a library
// manager object (the editor's own factory is not in the part).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Makes the editor (<see cref="LibManControl"/>) of library manager objects.</summary>
    [TypeGuid("{78fa3d43-ff87-4a55-afd9-01af9c71005d}")]
    public class LibManEditorViewFactory : IEditorViewFactory
    {
        public IEditorView Create()
        {
            return new LibManControl();
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return objectType != null && typeof(ILibManObject).IsAssignableFrom(objectType);
        }
    }
}
