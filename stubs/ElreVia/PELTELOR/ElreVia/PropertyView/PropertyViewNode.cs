// Stand-in of the host (IDE core) type PropertyViewNode: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>The stand-in's node of the property view (made by its factory).</summary>
    public class PropertyViewNode : IPropertyViewNode
    {
        readonly List<IPropertyViewNode> _children = new List<IPropertyViewNode>();

        public IPropertyViewItem Item { get; set; }

        public IPropertyViewNode ParentNode { get; private set; }

        public IPropertyViewNode[] ChildNodes
        {
            get { return _children.ToArray(); }
        }

        public void AppendChild(IPropertyViewNode child)
        {
            _children.Add(child);
            var node = child as PropertyViewNode;
            if (node != null)
                node.ParentNode = this;
        }
    }
}
