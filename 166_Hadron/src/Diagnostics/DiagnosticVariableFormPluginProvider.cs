/*
 * Registers a diagnostic variable form plugin provider under a fixed type GUID. Its only member
 * reports the symbolic diagnostic kind to any code that queries it through
 * IDiagnosticVariableFormPluginProvider.
 */
using System.Windows.Forms;
using CodeBase.Guids;
using CodeBase.VariableDialog;
using CodeObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Protocols.Diagnostic;
using Protocols.VariableDialog;

namespace Hadron.Diagnostics
{
    [TypeGuid("{d565efdb-280f-42ae-aeb9-da3245701b2f}")]
    public class DiagnosticVariableFormPluginProvider : IDiagnosticVariableFormPluginProvider
    {
        public DiagnosticKind DiagnosticKind => DiagnosticKind.Symbolic;
    }
}
