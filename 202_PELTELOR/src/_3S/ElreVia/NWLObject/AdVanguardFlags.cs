/*
 * Reads and writes the Extensible flag through IFlags3; flags that do not implement IFlags3 make
 * the access throw.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.NWLObject
{
	internal static class AdVanguardFlags
	{
		public static void SetFlagsExtensible(IFlags flags, bool bExtensible)
		{
			(flags as IFlags3).Extensible = bExtensible;
		}

		public static bool GetFlagsExtensible(IFlags flags)
		{
			return (flags as IFlags3).Extensible;
		}
	}
}
