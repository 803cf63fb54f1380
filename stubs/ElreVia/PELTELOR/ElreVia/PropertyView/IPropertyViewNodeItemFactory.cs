// Stand-in of the host (IDE core) type IPropertyViewNodeItemFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>Creates the items and nodes a provider fills the property view with.</summary>
    public interface IPropertyViewNodeItemFactory
    {
        IPropertyViewItem CreatePropertyViewItem();

        IPropertyViewNode CreatePropertyViewNode();
    }
}
