/*
 * Keeps navigator search and tracking preferences in a fixed subkey of the common option root:
 * match rule, match case, active-editor tracking and a most-recent-first list of up to 32 search
 * strings. Every access reopens the subkey through OptionKey, and each getter falls back to a
 * default when the value is absent or stored with another type.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.NavigatorControl
{
	internal abstract class OptionsHelper
	{
		private static readonly string MATCH_RULE = "MatchRule";

		private static readonly string MATCH_CASE = "MatchCase";

		private static readonly string PICK_LIST_ITEMS = "PickListItems";

		private static readonly string TRACK_ACTIVE_EDITOR = "TrackActiveEditor";

		private static readonly string SUB_KEY = "{6C5D9272-9FEB-4d87-A9B2-7D83C03CA818}";

		public static int MatchRule
		{
			get
			{
				// An unset value, or one not stored as int, reads as 0.
				if (OptionKey.HasValue(MATCH_RULE, typeof(int))) 
					return (int)OptionKey[MATCH_RULE];
				else
					return 0;
			}
			set
			{
				OptionKey[MATCH_RULE] = value;
			}
		}
		public static bool MatchCase
		{
			get
			{
				// An unset value, or one not stored as bool, reads as false.
				return OptionKey.HasValue(MATCH_CASE, typeof(bool)) && ((bool)OptionKey[MATCH_CASE]);
			}
			set
			{
				OptionKey[MATCH_CASE] = value;
			}
		}
		private static ArrayList _PickListItems
		{
			get
			{
				// Stores an empty list the first time, so later reads find a list.
				if (!OptionKey.HasValue(PICK_LIST_ITEMS, typeof(ArrayList))) {
					OptionKey[PICK_LIST_ITEMS] = new ArrayList();
				}
				return (ArrayList)OptionKey[PICK_LIST_ITEMS];
			}
		}

		public static bool TrackActiveEditor
		{
			// Unlike MatchCase, an unset value reads as true, so tracking is on until set
			// otherwise.
			get { return !OptionKey.HasValue(TRACK_ACTIVE_EDITOR, typeof(bool)) || (bool)OptionKey[TRACK_ACTIVE_EDITOR]; }
			set { OptionKey[TRACK_ACTIVE_EDITOR] = value; }
		}
		
		public static string[] PickListItems
		{
			get
			{
				ArrayList pickListItems = _PickListItems;
				// Returns a copy, so changing the array does not touch the stored list.
				string[] returnArray = new string[pickListItems.Count];
				pickListItems.CopyTo(returnArray, 0);
				return returnArray;
			}
		}

		public static void AddPickListItem(string stFindWhat)
		{
			ArrayList pickListItems = _PickListItems;
			// Removes at most one case-insensitive match, puts the new text first, then trims from
			// the end to 32 entries; for example ["abc","X"] plus "x" becomes ["x","abc"].
			for (int i = pickListItems.Count - 1; i >= 0; i--) {
				if (string.Compare(stFindWhat, (string)pickListItems[i], StringComparison.OrdinalIgnoreCase) == 0) {
					pickListItems.RemoveAt(i);
					break;
				}
			}
			pickListItems.Insert(0, stFindWhat);

			while (pickListItems.Count > 32) {
				pickListItems.RemoveAt(pickListItems.Count-1);
			}
		}
		
		private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Common).CreateSubKey(SUB_KEY);
			}
		}
	}
}
