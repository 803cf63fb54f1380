// Stand-in of the host (IDE core) type IPropertyViewEx2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>The property view, second version: its selection can be set.</summary>
    public interface IPropertyViewEx2 : IPropertyView
    {
        void ChangeSelection(IPropertyViewNode[] nodes);
    }
}
