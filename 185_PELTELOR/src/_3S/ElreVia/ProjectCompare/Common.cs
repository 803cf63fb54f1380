/*
 * Classifies compare results and accept decisions stored as bit flags in DiffState and
 * AcceptState, and supplies the shared bitmaps the compare views draw for them. The checks for
 * equal, added, deleted and replaced compare the whole value, while the difference and accept
 * checks test single bits and ignore the rest. The setters return a new AcceptState with one bit
 * changed and every other bit kept. The bitmaps are built once, when the class is first used, and
 * shared by all callers.
 */
namespace PELTELOR.ElreVia.ProjectCompare
{
	using System.Collections.Generic;
	using System.Drawing;

	/// <summary>
	/// Helpers for the project compare tools.
	/// </summary>
	internal static class Common
	{
		/// <summary>
		/// Compares the whole value instead of testing a bit, so a state that carries any other
		/// flag beside Equal does not match.
		/// </summary>
		internal static bool IsEqual(DiffState diffState)
		{
			return diffState == DiffState.Equal;
		}

		internal static bool IsAdded(DiffState diffState)
		{
			return diffState == DiffState.Added;
		}

		internal static bool IsDeleted(DiffState diffState)
		{
			return diffState == DiffState.Deleted;
		}

		internal static bool IsReplaced(DiffState diffState)
		{
			return diffState == DiffState.Replaced;
		}

		internal static bool IsContentDifferent(DiffState diffState)
		{
			return (diffState & DiffState.ContentDifferent) != 0;
		}

		/// <summary>
		/// Name differences count here but not in IsAnythingDifferent.
		/// </summary>
		internal static bool IsContentOrNameDifferent(DiffState diffState)
		{
			if ((diffState & DiffState.ContentDifferent) != 0)
				return true;
			if ((diffState & DiffState.NameDifferent) != 0)
				return true;
			return false;
		}

		internal static bool IsFolderDifferent(DiffState diffState)
		{
			return (diffState & DiffState.FolderDifferent) != 0;
		}

		internal static bool IsAccessRightsDifferent(DiffState diffState)
		{
			return (diffState & DiffState.AccessRightsDifferent) != 0;
		}

		internal static bool IsPropertiesDifferent(DiffState diffState)
		{
			return (diffState & DiffState.PropertiesDifferent) != 0;
		}

		/// <summary>
		/// Covers only content, folder, access rights and properties. A state with only
		/// NameDifferent gives false here but true in IsAnythingChanged.
		/// </summary>
		internal static bool IsAnythingDifferent(DiffState diffState)
		{
			return (diffState & (DiffState.ContentDifferent | DiffState.FolderDifferent | DiffState.AccessRightsDifferent | DiffState.PropertiesDifferent)) != 0;
		}

		/// <summary>
		/// Widest mask: it adds Added, Deleted and NameDifferent to the four difference bits tested
		/// by IsAnythingDifferent.
		/// </summary>
		internal static bool IsAnythingChanged(DiffState diffState)
		{
			return (diffState & (DiffState.Added | DiffState.Deleted | DiffState.ContentDifferent | DiffState.FolderDifferent | DiffState.AccessRightsDifferent | DiffState.PropertiesDifferent | DiffState.NameDifferent)) != 0;
		}

		/// <summary>
		/// Folder, access rights and properties only. Content and name are left out, so a
		/// content-only difference returns false.
		/// </summary>
		internal static bool IsAnyPropertyDifferent(DiffState diffState)
		{
			return (diffState & (DiffState.FolderDifferent | DiffState.AccessRightsDifferent | DiffState.PropertiesDifferent)) != 0;
		}

		internal static bool IsContentAccepted(AcceptState acceptState)
		{
			return (acceptState & AcceptState.ContentAccepted) != 0;
		}

		internal static bool IsFolderAccepted(AcceptState acceptState)
		{
			return (acceptState & AcceptState.FolderAccepted) != 0;
		}

		internal static bool IsAccessRightsAccepted(AcceptState acceptState)
		{
			return (acceptState & AcceptState.AccessRightsAccepted) != 0;
		}

		internal static bool IsPropertiesAccepted(AcceptState acceptState)
		{
			return (acceptState & AcceptState.PropertiesAccepted) != 0;
		}

		/// <summary>
		/// Uses the same three groups as IsAnyPropertyDifferent, so a row's property difference and
		/// its acceptance can be paired.
		/// </summary>
		internal static bool IsAnyPropertyAccepted(AcceptState acceptState)
		{
			return (acceptState & (AcceptState.FolderAccepted | AcceptState.AccessRightsAccepted | AcceptState.PropertiesAccepted)) != 0;
		}

		/// <summary>
		/// True if any of the four accept bits is set, content included.
		/// </summary>
		internal static bool IsAnythingAccepted(AcceptState acceptState)
		{
			return (acceptState & (AcceptState.ContentAccepted | AcceptState.FolderAccepted | AcceptState.AccessRightsAccepted | AcceptState.PropertiesAccepted)) != 0;
		}

		/// <summary>
		/// Returns a new value, and the caller must store it. Example: with only FolderAccepted
		/// set, passing true gives FolderAccepted plus ContentAccepted, and passing false
		/// afterwards clears only ContentAccepted.
		/// </summary>
		internal static AcceptState SetContentAccepted(AcceptState acceptState, bool bAccept)
		{
			if (bAccept)
				return acceptState | AcceptState.ContentAccepted;
			return acceptState & ~AcceptState.ContentAccepted;
		}

		internal static AcceptState SetFolderAccepted(AcceptState acceptState, bool bAccept)
		{
			if (bAccept)
				return acceptState | AcceptState.FolderAccepted;
			return acceptState & ~AcceptState.FolderAccepted;
		}

		internal static AcceptState SetAccessRightsAccepted(AcceptState acceptState, bool bAccept)
		{
			if (bAccept)
				return acceptState | AcceptState.AccessRightsAccepted;
			return acceptState & ~AcceptState.AccessRightsAccepted;
		}

		internal static AcceptState SetPropertiesAccepted(AcceptState acceptState, bool bAccept)
		{
			if (bAccept)
				return acceptState | AcceptState.PropertiesAccepted;
			return acceptState & ~AcceptState.PropertiesAccepted;
		}

		/// <summary>
		/// Lazily yields the elements by index, starting at iSkipCount. For a five-item list and a
		/// count of 2, it yields indices 2, 3 and 4. A count of at least Count yields nothing.
		/// Count is read on each step, so changes made to the list during enumeration affect the
		/// result.
		/// </summary>
		internal static IEnumerable<T> Skip<T>(this IList<T> list, int iSkipCount)
		{
			for (int i = iSkipCount; i < list.Count; i++)
			{
				yield return list[i];
			}
		}

        /// <summary>
        /// Static readonly initializers run in textual order, so EmptyIcon is assigned before Empty
        /// passes its handle to Bitmap.FromHicon.
        /// </summary>
        internal static readonly Icon EmptyIcon = ProjectCompare.Properties.Resources.Empty;
        internal static readonly Bitmap Empty = Bitmap.FromHicon(EmptyIcon.Handle);
        
        /// <summary>
        /// Each bitmap is converted from a resource icon's handle during type initialization. If a
        /// resource cannot be loaded, the first use of any member of Common throws
        /// TypeInitializationException.
        /// </summary>
        internal static readonly Bitmap AcceptedFolder = Bitmap.FromHicon(ProjectCompare.Properties.Resources.AcceptedFolder.Handle);
		internal static readonly Bitmap DifferentFolder = Bitmap.FromHicon(ProjectCompare.Properties.Resources.DifferentFolder.Handle);
		internal static readonly Bitmap AcceptedAccessRights = Bitmap.FromHicon(ProjectCompare.Properties.Resources.AcceptedAccessRights.Handle);
		internal static readonly Bitmap DifferentAccessRights = Bitmap.FromHicon(ProjectCompare.Properties.Resources.DifferentAccessRights.Handle);
		internal static readonly Bitmap AcceptedProperties = Bitmap.FromHicon(ProjectCompare.Properties.Resources.AcceptedProperties.Handle);
		internal static readonly Bitmap DifferentProperties = Bitmap.FromHicon(ProjectCompare.Properties.Resources.DifferentProperties.Handle);
		internal static readonly Bitmap AcceptedContents = Bitmap.FromHicon(ProjectCompare.Properties.Resources.AcceptedContents.Handle);
		internal static readonly Bitmap DifferentContent = Bitmap.FromHicon(ProjectCompare.Properties.Resources.DifferentContent.Handle);
		internal static readonly Bitmap AcceptedDeletion = Bitmap.FromHicon(ProjectCompare.Properties.Resources.AcceptedDeletion.Handle);
		internal static readonly Bitmap AcceptedAddition = Bitmap.FromHicon(ProjectCompare.Properties.Resources.AcceptedAddition.Handle);
		/// <summary>
		/// Assigned straight from resources with no icon conversion, unlike the fields above.
		/// </summary>
		internal static readonly Bitmap MarkedAsFailure = ProjectCompare.Properties.Resources.MarkedAsFailure;
	}
}
