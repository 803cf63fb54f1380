/*
 * Matches a target identification through the shared target IsDevice check. It answers true to the
 * old-projects separated diagnostic variable query whatever the target is.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using Protocols.Diagnostic;

namespace Hadron.Diagnostics
{
    [TypeGuid("D68735B0-7D78-4A94-A3D8-2832EA2B0CC5")]
    public class SeparatedDiagnosticVariable : ISeparatedDiagnosticVariable
    {      
        public bool IsMatch(IDeviceIdentification targetIdentification)
        {
            return AP.NextoHX.Looks.Target.IsDevice(targetIdentification);
        }

        public bool IsOldProjectsSeparatedDiagnosticVariable()
        {
            return true;
        }
    }
}
