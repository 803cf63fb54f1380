/*
 * Plain data holders for the topology editor: a node keeps its connectors and property entries,
 * each property entry wraps one item, and items can nest through their Children list. Nodes take
 * their lists from the caller. A property entry built from a name and a string yields a read-only
 * string item shown in the panel.
 */
using PELTELOR.ELREVIA.TopologyEditor;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Device;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.ProfinetIO.TopologyEditor
{
    /// <summary>
    /// Implements Interface ITopologyNode
    /// </summary>
    internal class TopologyNode : ITopologyNode
    {
        /// <summary>
        /// The lists are stored by reference, not copied, so later changes the caller makes to them
        /// show up on the node.
        /// </summary>
        public TopologyNode(IList<ITopologyConnector> connectors, IList<ITopologyPropertyNode> properties)
        {
            TopologyConnectors = connectors;
            Properties = properties;
        }

        /// <summary>
        /// Passes null, so Properties is null for nodes made this way.
        /// </summary>
        public TopologyNode(IList<ITopologyConnector> connectors) : this(connectors, null) { }

        /// <summary>
        /// Only connectors get an empty list here; Properties has no setter, so it stays null for
        /// nodes built this way.
        /// </summary>
        public TopologyNode()
        {
            TopologyConnectors = new List<ITopologyConnector>();
        }
        public TopologyOrigin TopologyOrigin { get; set; }
        public string Name { get; set; }
        public TopologyNodeState State { get; }
        public int ProjectHandle { get; set; }
        public Guid ObjectGuid { get; set; }
        public string Uri { get; set; }
        public IList<ITopologyPropertyNode> Properties { get; }
        public RectangleF Rect { get; set; }
        public string VectorImage { get; set; }
        public IList<ITopologyConnector> TopologyConnectors { get; set; }
        public IDeviceIdentification DeviceId { get; set; }
        /// <summary>
        /// The node holds no sub-models: this always returns null, and AddSubModel and
        /// RemoveSubModel leave the node unchanged.
        /// </summary>
        public IList<ITopologyModel> SubModels => null;
        public ITopologyNode RootNode { get; set; }

        /// <summary>
        /// Calls made through ITopologyNode read and write this State, which is kept apart from the
        /// public read-only State above.
        /// </summary>
        TopologyNodeState ITopologyNode.State
        {
            get;
            set;
        }

        public void AddSubModel(ITopologyModel submodel)
        {
        }

        public void RemoveSubModel(ITopologyModel submodel)
        {
        }

        public ITopologyModelProvider ModelProvider { get; set; }
        public IList<ICommand> Commands { get; set; }
    }

    internal class TopologyPropertyNode : ITopologyPropertyNode
    {
        /// <summary>
        /// The value becomes the item's DataObject with type String, and Access keeps its ReadOnly
        /// default.
        /// </summary>
        internal TopologyPropertyNode(string name, string value)
        {
            TopologyPropertyItem item = new TopologyPropertyItem();
            item.Name = name;
            item.DataObject = value;
            item.Type = TopologyPropertyType.String;
            Item = item;
            DisplayLocation = TopologyPropertyDisplayLocation.Panel;
        }
        public TopologyPropertyDisplayLocation DisplayLocation { get; set; }

        public ITopologyPropertyItem Item { get; set; }
    }

    internal class TopologyPropertyItem : ITopologyPropertyItem
    {
        public TopologyPropertyViewAccess Access { get; set; } = TopologyPropertyViewAccess.ReadOnly;

        /// <summary>
        /// Starts as an empty list, and only this class can replace it; callers add nested items to
        /// it.
        /// </summary>
        public IList<ITopologyPropertyItem> Children { get; private set; } = new List<ITopologyPropertyItem>();

        internal TopologyPropertyItem()
        {
        }
        internal TopologyPropertyItem(string name, TopologyPropertyType type, object dataObject)
        {
            Name = name;
            Type = type;
            DataObject = dataObject;
        }
        public string Name { get; set; }
        public string Description { get; set; }
        public object DataObject { get; set; }
        public string Category { get; set; }
        public TopologyPropertyType Type { get; set; }
        public System.Text.RegularExpressions.Regex Regex { get; set; }
    }
}
