// Stand-in of the host (IDE core) type ITopologyLayer: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>A layer of the topology editor that updates the states of a model's nodes and connections.</summary>
    public interface ITopologyLayer
    {
        string Name { get; }
        string Description { get; }
        Icon Icon { get; }
        IDictionary<ITopologyEditor, ITopologyEditorInfo> EditorRootDictionary { get; }
        void UpdateModel(ITopologyModel model);
        void ResumeUpdates(ITopologyEditor editor, ITopologyEditorInfo editorInfo);
        void SuspendUpdates(ITopologyEditor editor);
    }
}
