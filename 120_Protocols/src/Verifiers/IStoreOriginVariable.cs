namespace Protocols.Verifiers
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Collects the verifiers; their variables are gathered and checked later.
	/// </summary>
	public interface IStoreOriginVariable
	{
		/// <summary>
		/// Adds a new origin variable to the list, which will be verified later.
		/// </summary>
		/// <param name="originVariables">The origin variables to add.</param>
		void AddVerifyOriginVariables(IVerifyOriginVariable originVariables);

		/// <summary>
		/// Returns the variables collected from every registered verifier.
		/// </summary>
		[Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
		IEnumerable<OriginVariable> GetVariables();
	}
}
