/*
 * Records one visited object in the navigation history by object Guid, display name and name; the
 * values cannot change after construction.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.LibManEditor
{
	[DebuggerDisplay("({DisplayName}, {Name}")]
	sealed class NavigationHistoryItem
	{
		internal Guid ObjectGuid { get; private set; }
		internal String DisplayName { get; private set; }
		internal String Name { get; private set; }

		internal NavigationHistoryItem(Guid gdObject, string stDisplayName, string stName)
		{
			ObjectGuid = gdObject;
			DisplayName = stDisplayName;
			Name = stName;
		}

		#region Equals method

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		/// <summary>
		/// Two items are equal when their Guids match and both names match ignoring case under the
		/// invariant culture. A null or non-NavigationHistoryItem object is never equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var rhs = obj as NavigationHistoryItem;
			if (rhs == null) return false;

			return ObjectGuid.Equals(rhs.ObjectGuid)
				   && String.Equals(DisplayName, rhs.DisplayName, StringComparison.InvariantCultureIgnoreCase)
				   && String.Equals(Name, rhs.Name, StringComparison.InvariantCultureIgnoreCase);
		}

		#endregion
	}
}
