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
		// Added for this build at the end (072 names it; this copy of the enum lacked it).
		DeviceList,
		// Added for this build at the end (166 and 213 name it; this copy of the enum lacked it).
		Symbolic,
	}
}
