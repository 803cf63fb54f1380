// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Dtm.StandIn;
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// The topology of a frame project: communication DTMs and channels of the environment at the root, every other DTM
    /// below a channel of its parent (a DTM's channel, or a channel of the environment).
    /// </summary>
    internal class Topology : ITopology
    {
        readonly FrameProject _project;
        readonly List<TopologyNode> _roots = new List<TopologyNode>();
        readonly Dictionary<string, List<IEnvironmentWindow>> _windows = new Dictionary<string, List<IEnvironmentWindow>>();

        public Topology(FrameProject project)
        {
            _project = project;
        }

        public TopologyEvents Events { get; } = new TopologyEvents();

        public TopologyNodeCollection RootNodes
        {
            get { return new TopologyNodeCollection(_roots.Cast<ITopologyNode>().ToList()); }
        }

        public TopologyNodeCollection AllNodes
        {
            get { return new TopologyNodeCollection(All().Cast<ITopologyNode>().ToList()); }
        }

        IEnumerable<TopologyNode> All()
        {
            Stack<TopologyNode> stack = new Stack<TopologyNode>(Enumerable.Reverse(_roots));
            while (stack.Count > 0)
            {
                TopologyNode node = stack.Pop();
                yield return node;
                for (int i = node.Children.Count - 1; i >= 0; i--)
                    stack.Push(node.Children[i]);
            }
        }

        internal TopologyNode Find(string nodeId)
        {
            return All().FirstOrDefault(n => n.NodeID == nodeId);
        }

        /// <summary>The windows the DTM's functions opened.</summary>
        internal List<IEnvironmentWindow> WindowsOf(string dtmId)
        {
            List<IEnvironmentWindow> windows;
            if (!_windows.TryGetValue(dtmId, out windows))
            {
                windows = new List<IEnvironmentWindow>();
                _windows[dtmId] = windows;
            }
            return windows;
        }

        StandInDtm Describe(string dtmId)
        {
            DtmListItem item = _project.DtmList.Find(dtmId);
            if (item == null)
                throw new ArgumentException("The project has no DTM '" + dtmId + "'.", "dtmId");
            return item.Instance ?? _project.Frame.CreateDtm(item.DTMTypeInfo.ProgId, item.DTMTypeInfo.Name);
        }

        /// <summary>Adds the DTM at the root.</summary>
        public ITopologyNode AddDTM(string dtmId, string parentDtmId, string channelId, bool bRoot)
        {
            if (!string.IsNullOrEmpty(parentDtmId))
                return AddDTM(dtmId, parentDtmId, channelId, DTMAddActionEnum.NoValidate);
            if (Find(dtmId) != null)
                throw new InvalidOperationException("The DTM '" + dtmId + "' is in the topology already.");
            Describe(dtmId);
            TopologyNode node = TopologyNode.Create(dtmId, null, false);
            _roots.Add(node);
            Events.RaiseNodeAdded(this, dtmId, null);
            return node;
        }

        /// <summary>
        /// Adds the DTM below the channel of the parent (a DTM, or the channel of the environment when no parent DTM is
        /// named). When asked to validate, a DTM whose protocols do not include the channel's is refused (null).
        /// </summary>
        public ITopologyNode AddDTM(string dtmId, string parentDtmId, string channelId, DTMAddActionEnum action)
        {
            if (Find(dtmId) != null)
                throw new InvalidOperationException("The DTM '" + dtmId + "' is in the topology already.");
            StandInDtm dtm = Describe(dtmId);
            TopologyNode parent = string.IsNullOrEmpty(parentDtmId) ? null : Find(parentDtmId);
            if (parent == null && !string.IsNullOrEmpty(channelId))
                parent = _roots.FirstOrDefault(r => r.IsChannel && r.NodeID == channelId);
            if (parent == null)
                return null;
            if (action != DTMAddActionEnum.NoValidate && !parent.IsChannel)
            {
                DtmChannelSetup channel = Describe(parent.NodeID).DeviceType.Channels.FirstOrDefault(c => c.Id == channelId);
                if (channel == null || !dtm.DeviceType.SupportedProtocols.Any(p => p.Id == channel.Protocol.Id))
                    return null;
            }
            TopologyNode node = TopologyNode.Create(dtmId, parent.IsChannel ? parent.NodeID : channelId, false);
            node.ParentNode = parent;
            parent.Children.Add(node);
            Events.RaiseNodeAdded(this, dtmId, parent.NodeID);
            return node;
        }

        /// <summary>Removes the DTM's node; with its children only when not asked to validate (then a node with children is refused).</summary>
        public void RemoveDTM(string dtmId, string parentDtmId, bool bValidate)
        {
            TopologyNode node = Find(dtmId);
            if (node == null)
                return;
            if (bValidate && node.Children.Count > 0)
                throw new InvalidOperationException("The DTM '" + dtmId + "' has DTMs below it.");
            if (node.ParentNode == null)
                _roots.Remove(node);
            else
                node.ParentNode.Children.Remove(node);
            _windows.Remove(dtmId);
        }

        public ICommChannelNode RegisterCommChannel(string channelId)
        {
            TopologyNode node = _roots.FirstOrDefault(r => r.IsChannel && r.NodeID == channelId);
            if (node == null)
            {
                node = TopologyNode.Create(channelId, channelId, true);
                _roots.Add(node);
                Events.RaiseNodeAdded(this, channelId, null);
            }
            return (ICommChannelNode)node;
        }

        public void UnregisterCommChannel(string channelId)
        {
            TopologyNode node = _roots.FirstOrDefault(r => r.IsChannel && r.NodeID == channelId);
            if (node != null && node.Children.Count == 0)
                _roots.Remove(node);
        }

        /// <summary>
        /// The protocol of the channel the DTM sits below: that of its parent DTM's channel; below a channel of the
        /// environment, the DTM's own first protocol. Null when the DTM is not below a channel.
        /// </summary>
        internal Guid? ParentProtocol(string dtmId)
        {
            TopologyNode node = Find(dtmId);
            if (node == null || node.ParentNode == null)
                return null;
            if (node.ParentNode.IsChannel)
            {
                DtmProtocol own = Describe(dtmId).DeviceType.SupportedProtocols.FirstOrDefault();
                return own == null ? (Guid?)null : own.Id;
            }
            DtmChannelSetup channel = Describe(node.ParentNode.NodeID).DeviceType.Channels.FirstOrDefault(c => c.Id == node.ChannelID);
            return channel == null ? (Guid?)null : channel.Protocol.Id;
        }

        internal void Write(XmlElement root)
        {
            foreach (TopologyNode node in All())
            {
                XmlElement element = root.OwnerDocument.CreateElement("Node");
                element.SetAttribute("id", node.NodeID);
                element.SetAttribute("parent", node.ParentNode == null ? string.Empty : node.ParentNode.NodeID);
                element.SetAttribute("channel", node.ChannelID ?? string.Empty);
                element.SetAttribute("kind", node.IsChannel ? "channel" : "dtm");
                root.AppendChild(element);
            }
        }

        internal void Read(XmlElement root)
        {
            foreach (XmlNode xmlNode in root.ChildNodes)
            {
                XmlElement element = xmlNode as XmlElement;
                if (element == null || element.Name != "Node")
                    continue;
                bool bChannel = element.GetAttribute("kind") == "channel";
                TopologyNode node = TopologyNode.Create(element.GetAttribute("id"), element.GetAttribute("channel"), bChannel);
                TopologyNode parent = element.GetAttribute("parent") == string.Empty ? null : Find(element.GetAttribute("parent"));
                if (parent == null)
                {
                    _roots.Add(node);
                }
                else
                {
                    node.ParentNode = parent;
                    parent.Children.Add(node);
                }
            }
        }
    }
}
