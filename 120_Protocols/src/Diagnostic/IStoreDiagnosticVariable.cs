/*
 * Contract for a store that keeps diagnostic-variable providers and answers, per reference stub,
 * whether diagnostic variables are kept separately and which GVL names hold them, either all at
 * once or for a single DiagnosticKind.
 */
namespace Protocols.Diagnostic
{
	using System;
	using PELTELOR.ElreVia.Core.Objects;

	public interface IStoreDiagnosticVariable
	{
		bool IsSeparateDiagnosticVariablesFrom(IMetaObjectStub referenceStub);

		[Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
		void SetIsSeparateDiagnosticVariablesToProject(bool value);

		string[] GetDiagnosticVariablesGvlNamesFrom(IMetaObjectStub referenceStub);

		string GetDiagnosticVariableGvlNameFrom(IMetaObjectStub referenceStub, DiagnosticKind diagnosticKind);

		/// <summary>
		/// Registers a diagnostic-variable provider with the store.
		/// </summary>
		void Add(IDiagnosticVariable diagnosticVariable);

		[Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
		void NeedUpdate();

		[Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
		void Update();

		/// <summary>
		/// Tells whether the given stub is itself one of the diagnostic-variable GVLs.
		/// </summary>
		bool IsGvlDiagnosticVariable(IMetaObjectStub mos);
	}
}
