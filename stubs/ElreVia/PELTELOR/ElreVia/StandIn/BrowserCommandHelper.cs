// Stand-in of the host (IDE core) type BrowserCommandHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The browse commands' selection helper as the plug-ins ask for it by its type guid: the host's editor selection helper.</summary>
    [TypeGuid("{301CBE34-6A17-4DE8-B9A3-3E03E8C4CB9C}")]
    public class BrowserCommandHelper : IBrowserCommandHelper
    {
        static IBrowserCommandHelper Helper
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IBrowserCommandHelper>(); }
        }

        public void GetCurrentSelection(WhatToFind whatToFind, out IExpression6 expFound, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc)
        {
            Helper.GetCurrentSelection(whatToFind, out expFound, out stExpression, out objectGuid, out pcc);
        }

        public void GetCurrentSelection(WhatToFind whatToFind, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc)
        {
            Helper.GetCurrentSelection(whatToFind, out stExpression, out objectGuid, out pcc);
        }
    }
}
