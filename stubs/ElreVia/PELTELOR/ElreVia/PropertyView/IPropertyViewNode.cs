// Stand-in of the host (IDE core) type IPropertyViewNode: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>A node of the property view: its item (a property) and the nodes below it.</summary>
    public interface IPropertyViewNode
    {
        IPropertyViewItem Item { get; set; }

        IPropertyViewNode ParentNode { get; }

        IPropertyViewNode[] ChildNodes { get; }

        void AppendChild(IPropertyViewNode child);
    }
}
