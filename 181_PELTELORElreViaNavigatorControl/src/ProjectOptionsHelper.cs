/*
 * Saves and restores, per persistence GUID, which object GUIDs are expanded, under the current
 * user's current-project option root. Reads accept a Hashtable, whose keys are taken, or an
 * ArrayList; writes always store an ArrayList.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.NavigatorControl
{
	internal abstract class ProjectOptionsHelper
	{
		private static readonly string EXPANDED_OBJECTS = "ExpandedObjects";

		private static readonly string SUB_KEY = "{95105156-E05D-46a3-B18F-ADEA2D442C33}";

		public static Guid[] GetExpandedObjects(Guid persistenceGuid)
		{
			if (GetOptionKey(persistenceGuid).HasValue(EXPANDED_OBJECTS, typeof(Hashtable)))
			{
				Hashtable ht = (Hashtable)GetOptionKey(persistenceGuid)[EXPANDED_OBJECTS];
				Guid[] ret = new Guid[ht.Count];
				ht.Keys.CopyTo(ret, 0);
				return ret;
			}
			if (GetOptionKey(persistenceGuid).HasValue(EXPANDED_OBJECTS, typeof(ArrayList)))
			{
				ArrayList ar = (ArrayList)GetOptionKey(persistenceGuid)[EXPANDED_OBJECTS];

				Guid[] ret = new Guid[ar.Count];
				ar.CopyTo(ret);
				return ret;
			}
			// With neither form stored the result is an empty array, never null.
			return new Guid[0];
		}

		public static void SetExpandedObjects(Guid persistenceGuid, Guid[] objectGuids)
		{
			if (objectGuids == null)
			{
				throw new System.ArgumentNullException("objectGuids");
			}
			// Null is rejected above; an empty array stores an empty list.
			ArrayList ar = new ArrayList(objectGuids);
			GetOptionKey(persistenceGuid)[EXPANDED_OBJECTS] = ar;
		}

		private static IOptionKey GetOptionKey(Guid persistenceGuid)
		{
			// The "B" format writes the GUID in braces, giving each persistence GUID its own
			// nested subkey.
			return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUserCurrentProject).CreateSubKey(SUB_KEY).CreateSubKey(persistenceGuid.ToString("B"));
		}
	}
}
