/*
 * Produces implementation text and implicit variables for a network with IL. Each text method
 * casts the network to the concrete Network class, lets it write into a fresh LStringBuilder, and
 * returns the built string. The overload with iLineNum also forwards that line number, so a
 * non-Network argument fails at the call.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.Base;

namespace PELTELOR.ElreVia.NWLObject
{
	internal class AdapterILCode : IAdapterILCode
	{
		/// <inheritdoc />
		public string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bPositionPragmas, bool bImplicitVars)
		{
			LStringBuilder sb = new LStringBuilder();
			(inwil as Network).GetImplementationSnippetFromIL(sb, bPositionPragmas, bImplicitVars);
			return sb.ToString();
		}

		/// <inheritdoc />
		public string GetImplementationSnippetFromIL(INetworkWithIL inwil, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
		{
			LStringBuilder sb = new LStringBuilder();
			(inwil as Network).GetImplementationSnippetFromIL(sb, bPositionPragmas, bImplicitVars);
			return sb.ToString();
		}

		/// <inheritdoc />
		public string GetImplementationSnippetFromIL(INetworkWithIL inwil, int iLineNum, bool bErrors, bool bPositionPragmas, bool bImplicitVars)
		{
			LStringBuilder sb = new LStringBuilder();
			(inwil as Network).GetImplementationSnippetFromIL(sb, iLineNum, bPositionPragmas, bImplicitVars);
			return sb.ToString();
		}

		/// <inheritdoc />
		public IList<ImplicitVariable> GetImplicitVariables(INetworkWithIL inwil)
		{
			// The variables come from a new NWLImplicitVariablesGenerator built from the network
			// and its owning implementation object, which is reached through INetwork2.
			INWLImplementationObject impl = (inwil as INetwork2).ImplObj;
			return new NWLImplicitVariablesGenerator(inwil, impl)
						.Vars.List;
		}
	}
	// namespace PELTELOR.ElreVia.NWLObject
}
