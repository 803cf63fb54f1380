/*
 * Decides whether symbolic diagnostics apply to a PLC by passing its device identification to the
 * same target IsDevice check that the other Hadron components here use.
 */
using Waa.DiagramEditor;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics.CodeAnalysis;

namespace Hadron.Diagnostics
{
	[TypeGuid("D201D2D3-F923-42AE-8543-AA26DBF75071")]
    public class HadronNextoDiagnosticProvider : INextoDiagnosticProvider
	{
        public bool UseSymbolicDiagnostic(IDeviceIdentification plcIdentification)
        {
            return AP.NextoHX.Looks.Target.IsDevice(plcIdentification);
        }
    }
	
}
