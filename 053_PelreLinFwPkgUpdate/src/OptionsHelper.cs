using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
namespace PelreLin.FwPkg.Update
{
	internal static class OptionsHelper
	{
		public const int MAX_FIRMWARE_PACKAGE_LOCATION_COUNT = 10;

		private const string FIRMWARE_PACKAGE_LOCATIONS = "FirmwarePackageLocations";

		public const string SUB_KEY = "{62C2B379-E929-4996-9C4B-7D101CEAD32B}";

		/// <summary>
		/// Get firmware package location from option key.
		/// </summary>
		public static IList<string> FirmwarePackageLocations
		{
			get
			{
				// The result is a copy, so changing the returned list does not change the stored
				// locations.
				var packageLocations = new string[_firmwarePackageLocations.Count];
				_firmwarePackageLocations.CopyTo(packageLocations);
				return new List<string>(packageLocations);
			}
		}

		/// <summary>
		/// Firmware package location list.
		/// This list insert the latest package location to the first and remove 
		/// the duplicated package location and the package location exceed the limitation.
		/// </summary>
		/// <param name="packageLocation"></param>
		public static void AddFirmwarePackageLocation(string packageLocation)
		{
			// The most recent location goes first, any earlier copy is removed (ignoring case),
			// and the list is cut to 10 entries. For example, adding a location that is already
			// third moves it to the front.
			var packageList = _firmwarePackageLocations;
			RemoveFirmwarePackageLocation(packageList, packageLocation);
			packageList.Insert(0, packageLocation);
			while (packageList.Count > MAX_FIRMWARE_PACKAGE_LOCATION_COUNT)
			{
				packageList.RemoveAt(packageList.Count - 1);
			}
		}

		public static void RemoveFirmwarePackageLocation(string packageLocation)
		{
			RemoveFirmwarePackageLocation(_firmwarePackageLocations, packageLocation);
		}

		private static void RemoveFirmwarePackageLocation(ArrayList packageList, string packageLocation)
		{
			for (int i = packageList.Count - 1; i >= 0; i--)
			{
				// Only the last match is removed, and comparison ignores case.
				if (string.Compare(packageLocation, (string)packageList[i], StringComparison.OrdinalIgnoreCase) == 0)
				{
					packageList.RemoveAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// The stored list is created on first access, so callers always get a non-null ArrayList.
		/// </summary>
		private static ArrayList _firmwarePackageLocations
		{
			get
			{
				// The list is changed in place, so edits act on the stored option value.
				if (!OptionKey.HasValue(FIRMWARE_PACKAGE_LOCATIONS, typeof(ArrayList)))
				{
					OptionKey[FIRMWARE_PACKAGE_LOCATIONS] = new ArrayList();
				}
				return (ArrayList)OptionKey[FIRMWARE_PACKAGE_LOCATIONS];
			}
		}

		// return FwUpdater option key
		public static IOptionKey OptionKey
		{
			get
			{
				// A new key object is created on every access. The key lives in user scope under
				// SUB_KEY.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
			}
		}
	}
}
