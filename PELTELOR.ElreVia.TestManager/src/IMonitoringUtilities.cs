// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>Checks of the monitoring test drivers before they write or force a variable.</summary>
    [ReleasedInterface]
    public interface IMonitoringUtilities
    {
        /// <summary>Throws when the expression does not name a writable variable.</summary>
        void CheckValidAddress(string stExpression);
        /// <summary>Throws when the value does not fit the variable's type.</summary>
        void CheckValidValue(IVarRef varRef, string stValue, Guid applicationGuid);
    }
}
