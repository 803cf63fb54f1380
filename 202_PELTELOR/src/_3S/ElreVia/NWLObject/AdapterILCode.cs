using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Utilities.Base;

namespace _3S.ElreVia.NWLObject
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
			INWLImplementationObject impl = (inwil as INetwork2).ImplObj;
			return new NWLImplicitVariablesGenerator(inwil, impl)
						.Vars.List;
		}
	}
	// namespace _3S.ElreVia.NWLObject
}
