// Stand-in of the host (IDE core) type IPropertyViewItem: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>A property shown in the property view.</summary>
    public interface IPropertyViewItem
    {
        string Name { get; set; }

        string Description { get; set; }

        string Category { get; set; }

        PropertyViewAccess Access { get; set; }

        PropertyViewType Type { get; set; }

        /// <summary>The value shown.</summary>
        object DataObject { get; set; }

        /// <summary>Any value of the provider.</summary>
        object Tag { get; set; }
    }
}
