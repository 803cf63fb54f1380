using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.NWLObject;
using _3S.ElreVia.Utilities.Base;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.AppServices;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.Texts;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.NWLObject
{
	internal static class Ad
	{
		/// <summary>
		/// Always false.
		/// </summary>
		static public bool IsSafetyObject
		{
			get { return false; }
		}
	}
	// namespace _3S.ElreVia.NWLObject
}
