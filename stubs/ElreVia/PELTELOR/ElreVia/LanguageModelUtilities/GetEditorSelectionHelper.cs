// Stand-in of the host (IDE core) type GetEditorSelectionHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>
    /// Finds the expression selected in the active editor (the browse commands' helper, a system
    /// instance). The stand-in host has no text editors and no compiler, so no selection is found:
    /// the expression, its text and its precompiled context are null, the object guid is empty.
    /// </summary>
    [TypeGuid("{2E7A5C90-4B1D-4F36-9A82-D6C3E1F07B54}")]
    [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.IBrowserCommandHelper")]
    public class GetEditorSelectionHelper : IBrowserCommandHelper3
    {
        public void GetCurrentSelection(WhatToFind whatToFind, out IExpression6 expFound, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc)
        {
            string stInstancePath;
            GetCurrentSelectionWithInstancePath(whatToFind, out expFound, out stExpression, out objectGuid, out pcc, out stInstancePath);
        }

        public void GetCurrentSelection(WhatToFind whatToFind, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc)
        {
            IExpression6 expFound;
            GetCurrentSelection(whatToFind, out expFound, out stExpression, out objectGuid, out pcc);
        }

        /// <summary>As GetCurrentSelection, and the instance path of the last dynamic instance found (null when none).</summary>
        public void GetCurrentSelectionWithInstancePath(WhatToFind whatToFind, out IExpression6 expFound, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc, out string stLastFoundCompleteInstancePath)
        {
            expFound = null;
            stExpression = null;
            objectGuid = Guid.Empty;
            pcc = null;
            stLastFoundCompleteInstancePath = null;
        }
    }
}
