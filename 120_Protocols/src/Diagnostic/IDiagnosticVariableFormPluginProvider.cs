namespace Protocols.Diagnostic
{
	/// <summary>
	/// Represents the diagnostic variable provider, that needs to use the Form for the 'Standardgerät', 'Classic device' dialog.
	/// </summary>
	public interface IDiagnosticVariableFormPluginProvider
	{
		/// <summary>
		/// Gets a value indicating what plugin this provider provides.
		/// </summary>
		/// <value>The diagnostic kind this provider provides.</value>
		DiagnosticKind DiagnosticKind { get; }
	}
}
