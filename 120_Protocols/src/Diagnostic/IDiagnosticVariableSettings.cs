namespace Protocols.Diagnostic
{
	using System;

	/// <summary>
	/// Indicates if the Diagnostic Variable provider is supported by the current version.
	/// </summary>
	public interface IDiagnosticVariableSettings
	{
		/// <summary>
		/// Gets a value indicating whether the Diagnostic Variable provider is supported by the current version.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is supported; otherwise, <c>false</c>.
		/// </value>
		bool IsSupported { get; }

		/// <summary>
		/// Determines whether this instance is match/compatible for the specified project handle.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <returns>If this provider can be used for the plcConfig or not.</returns>
		[Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
		bool IsMatch(int projectHandle);
	}
}
