/*
 * Reports a target as system diagnostic exactly when its meta object stub passes the target
 * IsDevice check that the other providers here also use.
 */
using Protocols.Diagnostic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;


namespace Hadron.Diagnostics
{
    [TypeGuid("{315B1B55-4933-47B4-BB00-44D517B0A885}")]
    public class ServerDiagnosticProvider : IServerDiagnosticProvider
    {
        public bool IsSystemDiagnostic(IMetaObjectStub targetStub)
        {
            return AP.NextoHX.Looks.Target.IsDevice(targetStub);
        }
    }
}
