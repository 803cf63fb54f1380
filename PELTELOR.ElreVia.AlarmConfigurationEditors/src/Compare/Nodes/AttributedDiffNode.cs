// Written for this build: part of 116's own code that was not shipped: the base of the compare's nodes: attributes a content provider asks for.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    /// <summary>
    /// A node with attributes (names). The node's text, icon, children and comparison are those of the node classes,
    /// which implement IDiffGenericNode themselves; the members below only stand for them at this level.
    /// </summary>
    internal abstract class AttributedDiffNode : IDiffGenericNodeWithAttribute
    {
        readonly HashSet<string> _attributes = new HashSet<string>();

        internal void AddAttribute(string stAttribute)
        {
            _attributes.Add(stAttribute);
        }

        public bool HasAttribute(string stAttribute)
        {
            return _attributes.Contains(stAttribute);
        }

        bool IDiffGenericNode.EqualsFlat(IDiffGenericNode other) { throw new NotSupportedException(); }

        string IDiffGenericNode.GetString() { throw new NotSupportedException(); }

        IList<IDiffGenericNode> IDiffGenericNode.ChildNodes { get { throw new NotSupportedException(); } }

        System.Drawing.Icon IDiffGenericNode.Icon { get { throw new NotSupportedException(); } }
    }
}
