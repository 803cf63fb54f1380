namespace Protocols.Verifiers
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Sets the origin information for and array element.
	/// </summary>
	public interface IVerifyOriginVariable
	{
		/// <summary>
		/// Returns the origin variables this verifier provides.
		/// </summary>
		[Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
		IEnumerable<OriginVariable> GetOriginVariables();
	}
}
