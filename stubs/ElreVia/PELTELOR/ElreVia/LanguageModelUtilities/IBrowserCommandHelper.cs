// Stand-in of the host (IDE core) type IBrowserCommandHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Finds the expression selected in the active editor, for the browse commands (a system instance).</summary>
    public interface IBrowserCommandHelper
    {
        void GetCurrentSelection(WhatToFind whatToFind, out IExpression6 expFound, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc);

        /// <summary>As the other overload, without the expression found.</summary>
        void GetCurrentSelection(WhatToFind whatToFind, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc);
    }
}
