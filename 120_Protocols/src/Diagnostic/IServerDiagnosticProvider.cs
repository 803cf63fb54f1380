namespace Protocols.Diagnostic
{
	using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// Lets server providers tell whether a target stub holds system diagnostics.
	/// </summary>
	public interface IServerDiagnosticProvider
	{
		/// <summary>
		/// Gets a value indicating whether the metaObjectStub is a system diagnostic.
		/// </summary>
		/// <param name="targetStub">The target meta object stub.</param>
		/// <returns>True if the metaObjectStub is system diagnostic.</returns>
		bool IsSystemDiagnostic(IMetaObjectStub targetStub);
	}
}
