/*
 * Supplies a diagnostic variable form plugin, registered under a fixed type GUID, whose diagnostic
 * kind is always the device list.
 */
using PELTELOR.ElreVia.Core.Components;
using Protocols.Diagnostic;

namespace Dnp3.Server.Diagnostic
{
	[TypeGuid("{d8899a78-a53c-4e7b-811a-5848a1cd3395}")]
	public class DiagnosticVariableFormPluginProvider : IDiagnosticVariableFormPluginProvider
	{
		#region IDiagnosticVariableFormPluginProvider Members

		public DiagnosticKind DiagnosticKind
		{
			get { return DiagnosticKind.DeviceList; }
		}

		#endregion
	}
}
