// Stand-in of the host (IDE core) type PropertyViewItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>The stand-in's property of the property view (made by its factory).</summary>
    public class PropertyViewItem : IPropertyViewItem
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Category { get; set; }

        public PropertyViewAccess Access { get; set; }

        public PropertyViewType Type { get; set; }

        public object DataObject { get; set; }

        public object Tag { get; set; }
    }
}
