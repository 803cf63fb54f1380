/*
 * Reads a version string from a fixed sub-key under the project option root and parses it, either
 * returning null on failure or falling back to 0.0.0.0.
 */
using System;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.AxisGroupObject
{
	internal static class OptionHelper
	{
		public static Version GetSoftMotionVersion()
		{
			var key = GetProjectOptionKey();
			// Yields null when the sub-key is absent or the value is missing or not a string.
			if (key != null && key.HasValue(VERSION_KEY, typeof(string)))
			{
				var input = (string) key[VERSION_KEY];
				Version result;
				// A malformed string such as "abc" also yields null.
				if (Version.TryParse(input, out result))
				{
					return result;
				}
				return null;
			}
			return null;
		}

		public static Version GetSoftMotionVersion_NonNull()
		{
			var v = GetSoftMotionVersion();
			return v ?? new Version(0, 0, 0, 0);
		}

		private static IOptionKey GetProjectOptionKey()
		{
			var optionStorage = APEnvironment.OptionStorage;
			var root = optionStorage.GetRootKey(OptionRoot.Project);
			return root.OpenSubKey(SUB_KEY);
		}

		private static readonly string SUB_KEY = "{ADFBE88D-1C5C-459C-A64E-48BAB890FAA0}";
		private static readonly string VERSION_KEY = "SoftMotionVersion";
	}
}
