/*
 * Builds an HTML fragment that lists the libraries referenced by a library manager object in the
 * primary project, and adds it to the test report's testee version section. Execute reads the
 * configuration, resolves the object and writes a header definition list.
 * PrintLibrariesRecursively then sorts the libraries by name and prints them in three groups
 * through PrintLibraryList, which calls PrintLibraryRecursively for each item. Every printing step
 * records the StringBuilder length before opening a list and truncates back to it when nothing
 * matched the filter, so empty headings and lists never reach the report. In flatten mode,
 * dependencies below the first level are gathered into a separate, name-deduplicated group.
 */
using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject;

using PELTELOR.ElreVia.TestDriverShared.TestReport;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

using PELTELOR.ElreVia.TestDriverTestreport.ConfigPages;

using Path = System.IO.Path;

namespace PELTELOR.ElreVia.TestDriverTestreport
{
	class TestActionAddLibraryVersionInformation : TestActionBase
	{
		public const string VERB = "AddLibraryVersionInformation";
		public const string CFG_FLATTEN = "Flatten";

		/// <summary>
		/// The same five entries are read in Execute and checked in ValidateConfiguration, so
		/// adding a parameter means updating all three places.
		/// </summary>
		private ITestConfigurationEntryDescription[] _configDescriptions = new[]
		{
			Factories.ConfigEntry.CreateDescription(CFG_PATH       , Strings.Description_CFG_PATH), 
			Factories.ConfigEntry.CreateDescription(CFG_REGEX      , Strings.Description_CFG_REGEX), 
			Factories.ConfigEntry.CreateDescription(CFG_DEPTH      , Strings.Description_CFG_DEPTH), 
			Factories.ConfigEntry.CreateDescription(CFG_ALTERNATIVES, Strings.Description_CFG_ALTERNATIVES), 
			Factories.ConfigEntry.CreateDescription(CFG_FLATTEN    , Strings.Description_CFG_FLATTEN), 
		};

		#region - Execution -

		/// <summary>
		/// Resolves its inputs before writing anything to the report, so a missing project or
		/// object aborts the action with a precondition or configuration exception and adds no
		/// partial section.
		/// </summary>
		public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			#region Parameters

			string stPath = Helpers.Configuration.GetStringParameterValue(action, CFG_PATH, true, inputArgs);
			string stRegEx = Helpers.Configuration.GetStringParameterValue(action, CFG_REGEX, false, inputArgs);
			int iDepth = Helpers.Configuration.GetIntParameterValue(action, CFG_DEPTH, true, false, inputArgs);
			bool bFlatten = Helpers.Configuration.GetBoolParameterValue(action, CFG_FLATTEN, inputArgs);
			bool bAlternatives = Helpers.Configuration.GetBoolParameterValue(action, CFG_ALTERNATIVES, inputArgs);

			#endregion

			#region Retrieve objects & check requirements

			IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
			if (primaryProject == null)
			{
				throw new TestPreconditionsException(Strings.NO_PRIMARY_PROJECT_LOADED);
			}

			// Execution stops here unless the object manager implements IObjectManager8.
			IObjectManager8 objectMgr = SystemInstances.ObjectMgr as IObjectManager8;
			if (objectMgr == null)
			{
				throw new TestPreconditionsException(Strings.OBJECT_MANAGER_8_NEEDED);
			}

			String stProjectName = Path.GetFileNameWithoutExtension(primaryProject.Path);

			// The lookup is restricted to ILibManObject, so a path that names some other kind of
			// object also yields null and is reported against the path entry.
			IMetaObject libmanMetaObj = Helpers.Execution.GetObjectByName(primaryProject.Handle, stPath, false, typeof(ILibManObject));
			if(libmanMetaObj == null)
			{
				throw new TestActionConfigurationEntryException(string.Format(Strings.NO_LIBMAN_PATH, stPath), CFG_PATH);
			}

			ILibManObject libman = libmanMetaObj.Object as ILibManObject;
			// The header shows the manager's dotted full name as resolved by the object manager,
			// not the configured path string.
			String stLibManPath = SystemInstances.ObjectMgr.GetDottedFullName(primaryProject.Handle, libman.MetaObject.ObjectGuid);

			String stVersionInfoCategory = Strings.VERSION_INFO_LIBRARY_INFORMATION;

			StringBuilder sbData = new StringBuilder();
			sbData.AppendLine("<dl>");
			sbData.AppendLine(DefinitionList(Strings.VERSION_INFO_PROJECT        , stProjectName         ));
			sbData.AppendLine(DefinitionList(Strings.VERSION_INFO_LIBRARY_MANAGER, stLibManPath          ));
			sbData.AppendLine(DefinitionList(Strings.VERSION_INFO_FILTER         , GetRegExPrettyPrinted(stRegEx)));
			sbData.AppendLine("</dl>");

			#endregion

			// The same predicate filters top-level libraries, nested dependencies and the
			// flattened dependency collection.
			Predicate<string> isMatching = PELTELOR.ElreVia.TestDriverShared.TestReport.Helper.CreateMatcher(stRegEx);

			PrintLibrariesRecursively(libman, iDepth, bFlatten, bAlternatives, isMatching, sbData);

			// The whole section, header included, is added under a single category entry.
			context.ReportHelper.TesteeVersions.Add(stVersionInfoCategory, sbData.ToString());
		}


		/// <summary>
		/// Sorts with a culture-sensitive name comparison, then prints placeholders, managed
		/// libraries and all others as three lists. Each list heading is printed only if at least
		/// one item passes the filter.
		/// </summary>
		private void PrintLibrariesRecursively(ILibManObject libman, int depthLimit, bool bFlatten, bool bAlternatives, Predicate<string> matcher, StringBuilder destination)
		{
			ILibManItem[] arrLibraries = libman.GetAllLibraries(false);
			Array.Sort(arrLibraries, CompareLibManItemsByName);

			// With flatten, nested printing stops after one level. For example, a depth of 3
			// becomes 1 here, while the original 3 is still used for collecting referenced
			// libraries below. A depth of 0 stays 0.
			int depth = depthLimit;
			if(bFlatten)
			{
				depth = Math.Min(1, depth);
			}

			// The three filters partition the array, so each library appears in exactly one list.
			// An item that is both a placeholder and managed counts as a placeholder.
			var placeholderList = FilterPlaceholders(arrLibraries);
			String stSubheader = Strings.VERSION_INFO_LIBRARY_PLACEHOLDERS_SUBHEADER;
			PrintLibraryList(bFlatten, bAlternatives, matcher, destination, depth, placeholderList, stSubheader);

			List<ILibManItem> managedList = FilterManagedLibs(arrLibraries);
			stSubheader = Strings.VERSION_INFO_LIBRARY_MANAGED_SUBHEADER;
			PrintLibraryList(bFlatten, bAlternatives, matcher, destination, depth, managedList, stSubheader);

			List<ILibManItem> unmanagedList = FilterUnmanagedLibs(arrLibraries);
			stSubheader = Strings.VERSION_INFO_LIBRARY_UNMANAGED_SUBHEADER;
			PrintLibraryList(bFlatten, bAlternatives, matcher, destination, depth, unmanagedList, stSubheader);

			// A depth limit of 0 skips collection, because no dependency level is allowed at all.
			if(bFlatten && depthLimit > 0)
			{
				ILibManItemCollector flattenedDependencies = new ILibManItemCollector();

				foreach (var library in arrLibraries)
				{
					// Passing depthLimit - 1 covers the levels below the top-level library. With a
					// limit of 3, this collects direct dependencies and their dependencies, while
					// the top lists already show the direct ones nested.
					GetDependenciesRecursively(library, depthLimit - 1, flattenedDependencies, matcher);
				}

				if (flattenedDependencies.Count > 0)
				{
					stSubheader = Strings.VERSION_INFO_LIBRARY_SUBHEADER_REFERENCED;
					List<ILibManItem> referencedList = flattenedDependencies.ToList();
					referencedList.Sort(CompareLibManItemsByName);
					// Each referenced library is printed with its own direct dependencies nested
					// one level deep.
					PrintLibraryList(bFlatten, bAlternatives, matcher, destination, 1, referencedList, stSubheader);
				}

			}
		}

		/// <summary>
		/// Writes a bold title and a list. Nothing is written for an empty input, and the title and
		/// opening tag are removed again when no item passed the filter.
		/// </summary>
		private void PrintLibraryList(bool bFlatten, bool bAlternatives, Predicate<string> matcher, StringBuilder destination, int printDepth, IList<ILibManItem> libraries, string stTitle)
		{
			if (libraries.Count > 0)
			{
				int backup = destination.Length;
				bool bFound = false;

				destination.AppendLine("<strong>" + stTitle + "</strong>");
				destination.AppendLine("<ul>");

				foreach(var library in libraries)
				{
					// The non-short-circuit OR ensures that every library is still printed after
					// the first match.
					bFound |= PrintLibraryRecursively(library, printDepth, 0, bAlternatives, bFlatten, matcher, destination);
				}

				if (bFound)
				{
					destination.AppendLine("</ul>");
				}
				else
				{
					// Truncating the builder removes the title and the opening tag written above.
					destination.Length = backup;
				}
			}
		}

		/// <summary>
		/// Uses the current culture's string comparison. A null Name on the first item throws.
		/// </summary>
		private int CompareLibManItemsByName(ILibManItem first, ILibManItem second)
		{
			return first.Name.CompareTo(second.Name);
		}


		/// <summary>
		/// Keeps items that are neither managed nor placeholders.
		/// </summary>
		private List<ILibManItem> FilterUnmanagedLibs(ILibManItem[] libraries)
		{
			List<ILibManItem> filteredLibraries = new List<ILibManItem>(libraries);
			filteredLibraries.RemoveAll(delegate (ILibManItem libManItem) { return (libManItem is IManagedLibManItem || libManItem is IPlaceholderLibManItem); });
			return filteredLibraries;
		}

		/// <summary>
		/// Placeholders are excluded even if they also implement the managed interface.
		/// </summary>
		private List<ILibManItem> FilterManagedLibs(ILibManItem[] libraries)
		{
			List<ILibManItem> filteredLibraries = new List<ILibManItem>(libraries);
			filteredLibraries.RemoveAll(delegate (ILibManItem libManItem) { return (libManItem is IPlaceholderLibManItem || !(libManItem is IManagedLibManItem)); });
			return filteredLibraries;
		}

		private List<ILibManItem> FilterPlaceholders(ILibManItem[] libraries)
		{
			List<ILibManItem> filteredLibraries = new List<ILibManItem>(libraries);
			filteredLibraries.RemoveAll(delegate (ILibManItem libManItem) { return (!(libManItem is IPlaceholderLibManItem)); });
			return filteredLibraries;
		}


		/// <summary>
		/// Adds each dependency that passes the filter to the collector and descends one level per
		/// call until depth reaches 0. A dependency rejected by the filter is not descended into,
		/// so its own dependencies are reached only through other paths.
		/// </summary>
		private void GetDependenciesRecursively(ILibManItem library, int depth, ILibManItemCollector flattenedDependencies, Predicate<string> matcher)
		{
			ILibManItem[] dependencies = library.GetDependencies();
			if (depth > 0)
			{
				foreach(var dependency in dependencies)
				{
					if(matcher(dependency.Name))
					{
						flattenedDependencies.Add(dependency);
						GetDependenciesRecursively(dependency, depth - 1, flattenedDependencies, matcher);
					}
				}
			}
		}

		/// <summary>
		/// Returns false without writing anything when the name fails the filter, which also hides
		/// the item's whole dependency subtree. Otherwise it writes one list item and returns true.
		/// A depthLimit of 2 prints the item, its dependencies and theirs.
		/// </summary>
		private bool PrintLibraryRecursively(ILibManItem libManItem, int depthLimit, int currentDepth, bool bAlternatives, bool bFlatten, Predicate<String> matcher, StringBuilder destination)
		{
			if (!matcher(libManItem.Name))
			{
				return false;
			}

			destination.AppendLine("<li>");

			if (libManItem is IPlaceholderLibManItem)
			{
				IPlaceholderLibManItem placeholderLibrary = libManItem as IPlaceholderLibManItem;

				destination.AppendLine("<u><strong>" + Quote(placeholderLibrary.Name) + "</strong></u>");
				destination.AppendLine("<dl>");
				// An unset default resolution is shown as "???", and the effective resolution row
				// appears only when one exists.
				destination.AppendLine(DefinitionList(Strings.VERSION_INFO_DEFAULT_RESOLUTION, placeholderLibrary.DefaultResolution ?? "???"));
				if (placeholderLibrary.EffectiveResolution != null)
				{
					destination.AppendLine(DefinitionList(Strings.VERSION_INFO_EFFECTIVE_RESOLUTION, placeholderLibrary.EffectiveResolution.DisplayName));
				}
				destination.AppendLine("</dl>");
			}
			else if (libManItem is IManagedLibManItem)
			{
				IManagedLibManItem managedLibrary = libManItem as IManagedLibManItem;

				// When the managed library is not resolved, the item name is shown together with
				// the not-installed message in place of a version.
				if (managedLibrary.ManagedLibrary != null)
				{
					destination.AppendLine("<u><strong>" + Quote(managedLibrary.ManagedLibrary.Title) + "</strong></u>");
					destination.AppendLine("<dl>");
					destination.AppendLine(DefinitionList(Strings.VERSION_INFO_VERSION, managedLibrary.ManagedLibrary.DisplayName));
				}
				else
				{
					destination.AppendLine("<u><strong>" + Quote(managedLibrary.Name) + "</strong></u>");
					destination.AppendLine("<dl>");
					destination.AppendLine(DefinitionList(Strings.VERSION_INFO_VERSION, Strings.ERROR_LIBRARY_NOT_INSTALLED));
				}

				destination.AppendLine("</dl>");
			}
			else
			{
				destination.AppendLine("<u><strong>" + Quote(libManItem.Name) + "</strong></u>");
			}

			// Only managed and placeholder items reach PrintAlternatives, so its exception branch
			// is not hit from here.
			if(bAlternatives && (libManItem is IManagedLibManItem || libManItem is IPlaceholderLibManItem))
			{
				PrintAlternatives(libManItem, currentDepth, destination);
			}

			if (depthLimit > 0)
			{
				int startMark = destination.Length;
				bool bFound = false;

				destination.AppendLine("<ul>");

				foreach (var dependency in libManItem.GetDependencies())
				{
					// In flatten mode, alternatives are passed as false to dependencies, so they
					// appear only for the top-level items of a list.
					bFound |= PrintLibraryRecursively(dependency, depthLimit - 1, currentDepth + 1, bAlternatives && !bFlatten, bFlatten, matcher, destination);
				}

				if(bFound)
				{
					destination.AppendLine("</ul>");
				} else
				{
					// Removes the opening tag when no dependency passed the filter, leaving a leaf
					// item.
					destination.Length = startMark;
				}
			}

			destination.AppendLine("</li>");

			return true;
		}


		/// <summary>
		/// Looks up the resolved library's title and lists every library with exactly that title
		/// across all repositories, including the one in use. It writes nothing when the title
		/// cannot be resolved or no match exists.
		/// </summary>
		private void PrintAlternatives(ILibManItem libManItem, int currentDepth, StringBuilder destination)
		{
			string title;
			if (libManItem is IManagedLibManItem)
			{
				var managed = libManItem as IManagedLibManItem;
				if (managed.ManagedLibrary == null)
				{
					return;
				}
				title = managed.ManagedLibrary.Title;
			}
			else if (libManItem is IPlaceholderLibManItem)
			{
				var placeholder = libManItem as IPlaceholderLibManItem;
				if(placeholder.EffectiveResolution != null)
				{
					title = placeholder.EffectiveResolution.Title;
				}
				else
				{
					return;
				}
			} else
			{
				throw new TestExecutionInternalException(string.Format(Strings.CannotResolveAlternativesForX0, libManItem.GetType().FullName));
			}

			int startMark = destination.Length;
			bool bAnyFound = false;
			destination.AppendLine(Strings.VERSION_INFO_LIBRARY_ALTERNATIVE_HEADER);
			destination.AppendLine("<ul>");

			foreach (var repo in LibraryManager.GetAllRepositories())
			{
				var allLibs = LibraryManager.GetAllLibraries(repo);
				foreach (var library in allLibs)
				{
					// The title match is ordinal and case-sensitive.
					if(library.Title.Equals(title))
					{
						destination.AppendLine("<li><dl>");
						destination.AppendLine(DefinitionList(Strings.VERSION_INFO_REPOSITORY, repo.Name          ));
						destination.AppendLine(DefinitionList(Strings.VERSION_INFO_VERSION   , library.DisplayName));
						destination.AppendLine("</dl></li>");
						bAnyFound = true;
					}
				}
			}

			if (bAnyFound)
			{
				destination.AppendLine("</ul>");
			} else
			{
				// Discards the header and the opening tag when no repository holds a matching
				// title.
				destination.Length = startMark;
			}
		}

		#region - Helper Classes -

		/// <summary>
		/// Deduplicates collected dependencies by name. A later Add with the same name replaces the
		/// earlier item, and Count is the number of distinct names.
		/// </summary>
		private class ILibManItemCollector
		{
			private readonly Dictionary<string, ILibManItem> _map = new Dictionary<string, ILibManItem>();

			internal void Add(ILibManItem item)
			{
				_map[item.Name] = item;
			}

			public List<ILibManItem> ToList()
			{
				return new List<ILibManItem>(_map.Values);
			}

			public int Count
			{
				get { return _map.Count; }
			}
		}

		#endregion

		#endregion

		#region > Configuration storage <

		public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
		{
			get { return _configDescriptions; }
		}

		public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new ITestCaseConfiguratorPage[]
			{
				new AddLibraryVersionInformationPage(action)
			};
		}

		/// <summary>
		/// Runs every check and collects all failures rather than stopping at the first. An empty
		/// list means the configuration is accepted.
		/// </summary>
		public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			ITestConfigurationHelper2 cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
			List<IMessage> messages = new List<IMessage>();
			IConfigurationMessage cfgMessage;

			if (!cfgHelper.ValidateStringParameterValue(action, CFG_PATH, true, out cfgMessage))
			{
				messages.Add(cfgMessage);
			}
			if (!cfgHelper.ValidateStringParameterValue(action, CFG_REGEX, false, out cfgMessage))
			{
				messages.Add(cfgMessage);
			}
			if (!cfgHelper.ValidateIntParameterValue(action, CFG_DEPTH, true, false, out cfgMessage))
			{
				messages.Add(cfgMessage);
			}
			if (!cfgHelper.ValidateBoolParameterValue(action, CFG_FLATTEN, out cfgMessage))
			{
				messages.Add(cfgMessage);
			}
			if (!cfgHelper.ValidateBoolParameterValue(action, CFG_ALTERNATIVES, out cfgMessage))
			{
				messages.Add(cfgMessage);
			}

			return messages;
		}

		#endregion
	}
}
