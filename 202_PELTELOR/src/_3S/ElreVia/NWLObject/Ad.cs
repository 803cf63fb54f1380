/*
 * Exposes one flag that tells whether the object is a safety object; here the getter always
 * returns false.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Utilities.Base;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.AppServices;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Texts;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	internal static class Ad
	{
		static public bool IsSafetyObject
		{
			get { return false; }
		}
	}
	// namespace PELTELOR.ElreVia.NWLObject
}
