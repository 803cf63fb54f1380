namespace Protocols.Diagnostic
{
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VarDeclObject;

	/// <summary>
	/// Supplies the diagnostic variables of one kind for a target, grouped under the named GVL.
	/// </summary>
	public interface IDiagnosticVariable
	{
		/// <summary>
		/// Gets the diagnostic variables.
		/// </summary>
		/// <param name="targetStub">The meta object stub, where the variables can be found.</param>
		/// <param name="diagnosticKind">Diagnostic kind the variables must be exported for.</param>
		/// <param name="gvlName">The name of the gvl, where the diagnostic variables must be associated with the diagnosticKind.</param>
		/// <returns>The diagnostic variables.</returns>
		IEnumerable<IVarDeclaration> GetVariables(IMetaObjectStub targetStub, DiagnosticKind diagnosticKind, string gvlName);
	}
}
