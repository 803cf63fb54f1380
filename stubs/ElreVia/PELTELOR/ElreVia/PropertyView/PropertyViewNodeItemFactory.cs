// Stand-in of the host (IDE core) type PropertyViewNodeItemFactory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>The stand-in's factory of property view items and nodes (plain data holders).</summary>
    [TypeGuid("{2464f36c-faa7-4680-ab6d-44da67ca9035}")]
    public class PropertyViewNodeItemFactory : IPropertyViewNodeItemFactory
    {
        public IPropertyViewItem CreatePropertyViewItem()
        {
            return new PropertyViewItem();
        }

        public IPropertyViewNode CreatePropertyViewNode()
        {
            return new PropertyViewNode();
        }
    }
}
