// Stand-in of the host (IDE core) type IWBIMenuModel: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    public interface IWBIMenuModel
    {
        /// <summary>Removes all entries; true when done.</summary>
        bool Clear();
    }
}
