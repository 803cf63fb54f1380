using PELTELOR.ElreVia.Core.Components;
using Protocols.Diagnostic;

namespace Dnp3.Client.Diagnostic
{
    /// <summary>
    /// Class representing DNP3 diagnostic provider
    /// </summary>
    [TypeGuid("{188d7729-ce5c-457b-8282-b7c1364aa1ce}")]
    public class DiagnosticVariableFormPluginProvider : IDiagnosticVariableFormPluginProvider
    {
        /// <summary>
        /// Gets the diagnostics kind.
        /// </summary>
        public DiagnosticKind DiagnosticKind
        {
            // Always reports the client diagnostics kind, whatever the device.
            get { return DiagnosticKind.Client; }
        }        
    }
}
