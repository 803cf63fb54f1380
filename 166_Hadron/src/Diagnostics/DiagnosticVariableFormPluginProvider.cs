using System.Windows.Forms;
using CodeBase.Guids;
using CodeBase.VariableDialog;
using CodeObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Application;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Diagnostics;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using Protocols.Diagnostic;
using Protocols.VariableDialog;

namespace Hadron.Diagnostics
{
    [TypeGuid("{d565efdb-280f-42ae-aeb9-da3245701b2f}")]
    public class DiagnosticVariableFormPluginProvider : IDiagnosticVariableFormPluginProvider
    {
        /// <summary>
        /// This provider always reports symbolic diagnostics.
        /// </summary>
        public DiagnosticKind DiagnosticKind => DiagnosticKind.Symbolic;
    }
}
