// Stand-in of the host (IDE core) type ITopologyNode: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>A station or module the generic topology editor draws, with its connectors and properties.</summary>
    public interface ITopologyNode
    {
        TopologyOrigin TopologyOrigin { get; set; }
        string Name { get; set; }
        TopologyNodeState State { get; set; }
        int ProjectHandle { get; set; }
        Guid ObjectGuid { get; set; }
        string Uri { get; set; }
        IList<ITopologyPropertyNode> Properties { get; }
        RectangleF Rect { get; set; }
        string VectorImage { get; set; }
        IList<ITopologyConnector> TopologyConnectors { get; set; }
        IDeviceIdentification DeviceId { get; set; }
        IList<ITopologyModel> SubModels { get; }
        ITopologyNode RootNode { get; set; }
        void AddSubModel(ITopologyModel submodel);
        void RemoveSubModel(ITopologyModel submodel);
        /// <summary>The provider the editor hands the node's connection edits to.</summary>
        ITopologyModelProvider ModelProvider { get; set; }
        IList<ICommand> Commands { get; set; }
    }
}
