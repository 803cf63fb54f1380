// Stand-in of the host (IDE core) type ITopologyModelProvider: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>A plug-in that gives the generic topology editor the model of an object (e.g. a fieldbus controller).</summary>
    public interface ITopologyModelProvider
    {
        TopologyMatch CheckTopologySupport(IMetaObject root);
        string DisplayName { get; }
        ITopologyModel GetModel(IMetaObject root, TopologyOrigin origin);
        ITopologyLayer DefaultLayer { get; }
        IList<ITopologyLayer> OptionalLayers { get; }
        IDictionary<ITopologyEditor, ITopologyEditorInfo> EditorRootDictionary { get; }
        void ResumeUpdates(ITopologyEditor editor, ITopologyEditorInfo editorInfo);
        void SuspendUpdates(ITopologyEditor editor);
    }
}
