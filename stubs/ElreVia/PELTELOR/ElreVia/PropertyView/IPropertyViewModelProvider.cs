// Stand-in of the host (IDE core) type IPropertyViewModelProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>Gives the property view the properties to show (e.g. an editor, of its selection).</summary>
    public interface IPropertyViewModelProvider
    {
        string ProviderName { get; }

        IPropertyViewComparer PropertyComparer { get; }

        IPropertyViewFilter PropertyFilter { get; }

        event PropertyViewModelEventHandler ChangedProperties;

        IPropertyViewNode[] PropertyRootNodes { get; }
    }
}
