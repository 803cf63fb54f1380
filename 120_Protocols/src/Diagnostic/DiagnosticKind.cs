namespace Protocols.Diagnostic
{
	/// <summary>
	/// The different diagnostic kinds.
	/// </summary>
	public enum DiagnosticKind
	{
		/// <summary>
		/// Client and Server come after System and Module; adding members in the middle would shift
		/// their underlying values.
		/// </summary>
		System,
		Module,
		Client,
		Server,
	}
}
