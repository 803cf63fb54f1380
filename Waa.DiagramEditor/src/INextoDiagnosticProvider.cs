// Missing vendor code (namespace Waa.DiagramEditor), written for this build with only the member that its implementer
// (166's HadronNextoDiagnosticProvider) has; not the vendor's own file. Compiled into 166_Hadron.
using PELTELOR.ElreVia.Core.Device;

namespace Waa.DiagramEditor
{
    /// <summary>Tells whether a controller uses symbolic diagnostics.</summary>
    public interface INextoDiagnosticProvider
    {
        bool UseSymbolicDiagnostic(IDeviceIdentification plcIdentification);
    }
}
