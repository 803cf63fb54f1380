/*
 * Holds the brace characters that the validators search for before parsing configured values.
 */
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
	internal static class Utilities
	{
		internal static readonly char[] BRACKETS = { '{', '}' };
	}
}
