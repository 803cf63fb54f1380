// Stand-in of the host (IDE core) type IPropertyView: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>The property view: shows the properties of the provider in front.</summary>
    public interface IPropertyView : PELTELOR.ElreVia.Core.Views.IView
    {
        /// <summary>Shows the model of the provider in front again.</summary>
        void UpdateModel();
    }
}
