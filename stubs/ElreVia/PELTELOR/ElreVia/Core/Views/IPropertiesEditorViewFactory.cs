// Stand-in of the host (IDE core) type IPropertiesEditorViewFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Makes a page of the properties dialog for the objects whose types it accepts.</summary>
    public interface IPropertiesEditorViewFactory
    {
        /// <summary>The page for the object (null when it has none).</summary>
        IPropertiesEditorView Create(IMetaObjectStub metaObjectStub);

        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

        System.Drawing.Icon SmallIcon { get; }

        System.Drawing.Icon LargeIcon { get; }

        string Name { get; }

        string Description { get; }
    }
}
