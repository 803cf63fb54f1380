namespace Protocols.Diagnostic
{
	/// <summary>
	/// Names and ids shared by every diagnostic provider.
	/// </summary>
	public static class DiagnosticCommon
	{
		/// <summary>
		/// Represents the parameter id for the diagnostic bindings.
		/// </summary>
		public const long DiagnosticVariableParameterId = 2147483670L;

		/// <summary>
		/// Represents the tag for the DiagnosticVarType.
		/// </summary>
		public const string DiagnosticVarTypeTagName = "DiagnosticVarType";

		/// <summary>
		/// Represents the name of the diagnostics object.
		/// </summary>
		public const string DiagnosticObjectName = "Diagnostics";

		/// <summary>
		/// Represents the name for the system diagnostic object.
		/// </summary>
		public const string SystemDiagnosticObjectName = "System_Diagnostics";

		/// <summary>
		/// Represents the name for the module diagnostic object.
		/// </summary>
		public const string ModuleDiagnosticObjectName = "Module_Diagnostics";

		/// <summary>
		/// Represents the name for the diagnostic variable. {0} will be changed to the name of the module handle or '_' or the connector.
		/// </summary>
		public const string DiagnosticVariableName = "DG_{0}";

		/// <summary>
		/// Represents the tag to install when installing the GVL for both kind of diagnostics.
		/// </summary>
		public const string InstallGvlModuleDiagnostics = "mastertool_configuration\\diagnostics\\install_gvl_module_diagnostics";
	}
}
