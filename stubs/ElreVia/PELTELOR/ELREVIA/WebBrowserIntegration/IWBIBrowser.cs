// Stand-in of the host (IDE core) type IWBIBrowser: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    public interface IWBIBrowser
    {
        /// <summary>Closes the browser; forced: without asking the page.</summary>
        void CloseBrowser(bool forceClose);
    }
}
