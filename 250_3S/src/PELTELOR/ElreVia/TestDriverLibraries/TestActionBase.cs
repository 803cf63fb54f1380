/*
 * Shared helpers for the library test actions: configuration key names, lookups of repositories
 * and libraries, and validation of the library name parameter. FindRepository and
 * FindManagedLibrary query the managed library manager, which holds libraries installed in
 * repositories. FindLibrary searches the entries already referenced in a project's library manager
 * object. When several entries satisfy a version constraint, both version-aware lookups pick the
 * highest version.
 */
namespace PELTELOR.ElreVia.TestDriverLibraries
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;

	internal static class TestActionBase
	{
		#region Constants
		/// <summary>
		/// Configuration keys shared by the add and remove actions. A library name starting with
		/// PLACEHOLDER_PREFIX denotes a placeholder instead of a concrete library.
		/// </summary>
		public const string
			CFG_LIBRARY_NAME = @"LibraryName",
			CFG_VERSION = @"Version",
			CFG_COMPANY = @"Company",
			CFG_DEFAULT_RESOLUTION = @"DefaultResolution",
			CFG_LIBMAN_PATH = @"LibManPath",
			CFG_REPOSITORY_NAME = @"Repository",

			PLACEHOLDER_PREFIX = @"#";
		#endregion

		#region Methods

		#region Find
		/// <summary>
		/// Searches linearly by exact, case-sensitive name and returns the first match. It throws a
		/// precondition exception when nothing matches, including when the manager returns no
		/// repositories, so the result is never null.
		/// </summary>
		internal static IManagedLibraryRepository FindRepository(IManagedLibraryManager libman, string stRepositoryName)
		{
			IManagedLibraryRepository repository = null;

			var libraryRepositories = libman.GetAllRepositories();
			bool bFound = false;
			if (libraryRepositories != null && libraryRepositories.Length > 0)
			{
				int t = 0;
				while (!bFound && t < libraryRepositories.Length)
				{
					if (libraryRepositories[t].Name.Equals(stRepositoryName))
					{
						bFound = true;
						repository = libraryRepositories[t];
					}
					else
						t++;
				}
			}

			if (!bFound)
				throw new TestPreconditionsException(String.Format(Strings.Error_RepositoryNotFound0, stRepositoryName));

			return repository;
		}

		/// <summary>
		/// Works in three modes: a placeholder matched by name, the "*" version, or a version
		/// constraint. If nothing matches, it either throws with stErrorMessage formatted with the
		/// display name, or returns null when bThrowException is false.
		/// </summary>
		internal static ILibManItem FindLibrary(ILibManObject libManObject, string stCompany, string stLibraryName, string stVersionOrConstraint, string stErrorMessage, bool bThrowException = true)
		{
			// check for placeholder
		    bool bPlaceholder = stLibraryName.StartsWith(PLACEHOLDER_PREFIX);

			var libs = libManObject.GetAllLibraries(false);
			if (libs != null && libs.Length > 0)
			{
				// A placeholder is found by exact Name equality including the '#' prefix, and
				// non-placeholder items are ignored.
				if (bPlaceholder)
				{
					// search for an item with the same displayname
					foreach (var item in libs)
					{
						var placeholder = item as IPlaceholderLibManItem;
						if (placeholder != null && placeholder.Name == stLibraryName)
							return placeholder;
					}
				}
				// any/latest version wanted
				else if (stVersionOrConstraint.Equals("*"))
				{
					// With "*", only entries whose own version is literally "*" match, so an entry
					// pinned to 1.0.0 is not returned.
					foreach (var item in libs)
					{
						if (item is IPlaceholderLibManItem)
							continue;

                        string name, company, version;
                        Utilities.ParseDisplayName(item, out company, out name, out version);

						if (version.Equals("*")
							&& name.Equals(stLibraryName)
							&& company.Equals(stCompany))
							return item;
					}
				}
				else // specific version or constraint
				{
					// MatchVersion turns the constraint into a predicate on Version, and the loop
					// keeps the highest version that passes it.
					ILibManItem latest = null;
                    Version latestVersion = null;

                    var comparer = VersionValidator.MatchVersion(stVersionOrConstraint);
					foreach (var item in libs)
					{
						if (item is IPlaceholderLibManItem)
							continue;

						string name, company, version;
						Utilities.ParseDisplayName(item, out company, out name, out version);

                        Version itemVersion;
						// Entries whose version does not parse, such as "*", are skipped in this
						// mode.
						if (Version.TryParse(version, out itemVersion)
							&& name.Equals(stLibraryName)
							&& company.Equals(stCompany)
							&& comparer(itemVersion))
						{
                            // Version compares numerically per component, so if 1.2.0 and 1.10.0
                            // both match, 1.10.0 wins.
                            if (latestVersion == null || latestVersion < itemVersion)
                            {
                                latest = item;
                                latestVersion = itemVersion;
                            }
						}
					}

					if (latest != null)
						return latest;
				}
			}

			// Reached when the manager has no entries or nothing matched.
			if (bThrowException)
				throw new TestPreconditionsException(String.Format(stErrorMessage, Utilities.CreateDisplayName(stCompany, stLibraryName, stVersionOrConstraint)));

			return null;
		}


		/// <summary>
		/// A null repository searches every repository, and otherwise only the given one is
		/// searched. Any exception, including one raised by MatchVersion on a malformed constraint,
		/// becomes a precondition exception whose message gets ex.Message as {0} and the display
		/// name as {1}. It returns null when nothing matches.
		/// </summary>
		internal static IManagedLibrary FindManagedLibrary(IManagedLibraryManager libman, IManagedLibraryRepository repository, string stCompany, string stLibraryName, string stVersionOrConstraint, string stErrorMessage)
		{
			try
			{
				var comparer = VersionValidator.MatchVersion(stVersionOrConstraint);

				IManagedLibrary[] libraries;
				if (repository == null)
					libraries = libman.GetAllLibraries(true);
				else
					libraries = libman.GetAllLibraries(repository);

				if (libraries != null && libraries.Length > 0)
				{
					IManagedLibrary latest = null;
					foreach (var library in libraries)
					{
						if (library.Title.Equals(stLibraryName)
							&& library.Company.Equals(stCompany)
							&& comparer(library.Version))
						{
							// Keeps the highest matching version, for example 2.1.0 over 2.0.5.
							if (latest == null || latest.Version < library.Version)
								latest = library;
						}
					}

					if (latest != null)
						return latest;
				}
			}
			catch (Exception ex)
			{
				throw new TestPreconditionsException(String.Format(stErrorMessage, ex.Message, Utilities.CreateDisplayName(stCompany, stLibraryName, stVersionOrConstraint)), ex);
			}

			return null;
		}
		#endregion

		#region Validate
		/// <summary>
		/// Validates "LibraryName" parameter and checks other parameters accordingly.
		/// </summary>
		internal static ICollection<IMessage> ValidateLibraryFromConfig(ITestAction action, out bool bPlaceholder)
		{
			var tHelper = Helpers.Configuration as ITestConfigurationHelper2;
			var messages = new List<IMessage>();
			IConfigurationMessage message;
			string stLibraryName;
			// Stays false unless the name validates and contains none of Utilities.BRACKETS.
			bPlaceholder = false;

			// check library name
			if (tHelper.ValidateStringParameterValue(action, CFG_LIBRARY_NAME, true, out stLibraryName, out message))
			{
				// check for wildcards
				if (stLibraryName.IndexOfAny(Utilities.BRACKETS) == -1)
				{
					// Trimming first means " #Foo" still counts as a placeholder.
					bPlaceholder = stLibraryName.Trim().StartsWith(PLACEHOLDER_PREFIX);

					// Version and Company are checked only for names without brackets that are not
					// placeholders. Names with brackets skip both checks.
					if (!bPlaceholder)
					{
						if (!tHelper.ValidateStringParameterValue(action, CFG_VERSION, true, out message))
							messages.Add(message);

						if (!tHelper.ValidateStringParameterValue(action, CFG_COMPANY, true, out message))
							messages.Add(message);
					}
				}
			}
			else
			{
				messages.Add(message);
			}

			return messages;
		}
		#endregion
		#endregion
	}
}
