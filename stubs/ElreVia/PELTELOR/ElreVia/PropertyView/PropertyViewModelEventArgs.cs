// Stand-in of the host (IDE core) type PropertyViewModelEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    public class PropertyViewModelEventArgs : EventArgs
    {
    }
}
