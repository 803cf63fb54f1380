// Stand-in of the host (IDE core) type IViewFactoryManager: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>The view and editor view factories of the frame.</summary>
    public interface IViewFactoryManager
    {
        /// <summary>The type guid of the editor view factory that opens objects of the type, Guid.Empty when none does.</summary>
        Guid GetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes);

        /// <summary>The view factory of that type guid (created by the component model); null when there is none.</summary>
        IViewFactory GetViewFactory(Guid factoryGuid);

        /// <summary>The type guids of the editor view factories that accept the object type.</summary>
        Guid[] GetEditorViewFactories(Type objectType, Type[] embeddedObjectTypes);

        /// <summary>The editor view factory of that type guid; null when there is none.</summary>
        IEditorViewFactory GetEditorViewFactory(Guid factoryGuid);
    }
}
