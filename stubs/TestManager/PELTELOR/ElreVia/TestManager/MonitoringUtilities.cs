// Stand-in of the host's test manager plug-in (type MonitoringUtilities): a plain replacement so the test drivers compile and run; not the real host.
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Checks of a monitoring step before it goes online: the variable's address is a path of identifiers (each with
    /// optional indexes), and a value to write is a literal the host's IEC converter reads.
    /// </summary>
    [TypeGuid("{0303F812-345C-458A-9647-0DDB69D17C05}")]
    public class MonitoringUtilities : IMonitoringUtilities
    {
        private static readonly Regex s_address = new Regex(@"^\s*[A-Za-z_]\w*(\[[^\[\]]+\])*(\s*\.\s*[A-Za-z_]\w*(\[[^\[\]]+\])*)*\s*$");

        public void CheckValidAddress(string stExpression)
        {
            if (stExpression == null || !s_address.IsMatch(stExpression))
                throw new TestFailedException($"The expression '{stExpression}' is no valid variable address.");
        }

        public void CheckValidValue(IVarRef varRef, string stValue, Guid applicationGuid)
        {
            if (varRef == null)
                throw new ArgumentNullException(nameof(varRef));
            IConverterFromIEC converter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
            try
            {
                converter.GetLiteralValue(stValue, out object _, out TypeClass _);
            }
            catch (Exception ex)
            {
                throw new TestFailedException($"The value '{stValue}' is no valid literal: {ex.Message}");
            }
        }
    }
}
