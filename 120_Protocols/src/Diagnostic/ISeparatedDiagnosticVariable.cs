/*
 * Contract for matching a target device identification and detecting old projects' separated
 * diagnostic variables.
 */
namespace Protocols.Diagnostic
{
	using PELTELOR.ElreVia.Core.Device;

	public interface ISeparatedDiagnosticVariable
	{
		bool IsMatch(IDeviceIdentification targetIdentification);

		bool IsOldProjectsSeparatedDiagnosticVariable();
	}
}
