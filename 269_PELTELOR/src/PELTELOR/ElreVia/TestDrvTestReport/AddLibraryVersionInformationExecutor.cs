/*
 * Builds an HTML fragment listing the libraries of a library manager found at a configured path
 * and adds it to the report's testee versions under a library-information title. Execute validates
 * the model, requires a primary project, resolves the library manager, writes a header definition
 * list, then prints the manager's libraries. The libraries are sorted by name and split into three
 * groups (placeholders, managed, unmanaged), each printed as its own titled list with dependencies
 * nested down to the configured depth. In flattened mode nesting is capped at one level, and
 * deeper dependencies are collected transitively into a name-keyed collector and printed as a
 * separate referenced group. Every list or item that ends up with nothing passing the name filter
 * is removed by truncating the StringBuilder back to a saved length.
 */
using System;
using System.Text;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvTestReport
{
    internal class AddLibraryVersionInformationExecutor {
		private IExecutionContext _context;

		private AddLibraryVersionInformationModel _model;

		/// <summary>
		/// The model is only loaded here; Validate runs in Execute, so configuration errors surface
		/// when Execute runs.
		/// </summary>
		internal AddLibraryVersionInformationExecutor(ITestAction action, ITestCaseInputArguments inputArgs, IExecutionContext context) {
			_context = context;
            _model = new AddLibraryVersionInformationModel();
			_model.Load(TestReportHelper.CreateDataWrapper(action), inputArgs);
        }

        internal void Execute() {
			string modelError = _model.Validate();
			if (!string.IsNullOrEmpty(modelError)) {
				throw new TestPreconditionsException(modelError);
			}

			// The primary project is needed for the project name in the header; the library
			// manager itself is resolved from the model's path.
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject == null) {
				throw new TestPreconditionsException(Strings.NO_PRIMARY_PROJECT_LOADED);
			}
			string projectName = System.IO.Path.GetFileNameWithoutExtension(primaryProject.Path);
			
			// find lib manager
			ElreVia.LibManObject.ILibManObject libMan = Common.GetLibManFromPath(_model.Path);
			if (libMan == null) {
				throw new TestActionConfigurationEntryException(string.Format(Strings.NO_LIBMAN_PATH, _model.Path), "Path");
			}
			string libYmanFullName = Common.GetPath(libMan);
			
			// collect info and write to report
			String title = Strings.VERSION_INFO_LIBRARY_INFORMATION;
			StringBuilder messageBuilder = new StringBuilder();
			messageBuilder.AppendLine("<dl>");
				messageBuilder.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_PROJECT, projectName));
				messageBuilder.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_LIBRARY_MANAGER, libYmanFullName));
				messageBuilder.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_FILTER, _model.RegExPrettyPrinted));
			messageBuilder.AppendLine("</dl>");

			// One matcher is shared by every list and by dependency collection; it is tested
			// against each item's Name.
			var matcher = Common.CreateMatcher(_model.RegEx);
			PrintLibrariesRecursively(libMan, _model.Depth, _model.Flatten, _model.Alternatives, matcher, messageBuilder);
			// The report entry is added even when every group was filtered away, leaving just the
			// header list.
			_context.ReportHelper.TesteeVersions.Add(title, messageBuilder.ToString());
        }

		/// <summary>
		/// Every group starts from the same sorted array, so items within each group come out in
		/// name order.
		/// </summary>
		private void PrintLibrariesRecursively(ElreVia.LibManObject.ILibManObject libman, int depthLimit, bool bFlatten, bool bAlternatives, Predicate<string> matcher, StringBuilder destination) {
			var libraries = libman.GetAllLibraries(false);
			Array.Sort(libraries, CompareLibManItemsByName);

			int depth = depthLimit;
			if (bFlatten) {
				// Flattening caps nesting at one level without raising it: depthLimit 3 gives 1
				// (each library with its direct dependencies), while 0 stays 0.
				depth = Math.Min(1, depth);
			}

			// The three filters partition the array, so each top-level library is printed in
			// exactly one group.
			IList<ElreVia.LibManObject.ILibManItem> placeholders = FilterPlaceholders(libraries);
			String title = Strings.VERSION_INFO_LIBRARY_PLACEHOLDERS_SUBHEADER;
			PrintLibraryList(bFlatten, bAlternatives, matcher, destination, depth, placeholders, title);

			List<ElreVia.LibManObject.ILibManItem> managedLibs = FilterManagedLibs(libraries);
			title = Strings.VERSION_INFO_LIBRARY_MANAGED_SUBHEADER;
			PrintLibraryList(bFlatten, bAlternatives, matcher, destination, depth, managedLibs, title);

			List<ElreVia.LibManObject.ILibManItem> unmanagedLibs = FilterUnmanagedLibs(libraries);
			title = Strings.VERSION_INFO_LIBRARY_UNMANAGED_SUBHEADER;
			PrintLibraryList(bFlatten, bAlternatives, matcher, destination, depth, unmanagedLibs, title);

			// dependencies that were not directly added (only applies to flattened view)
			if (bFlatten && depthLimit > 0) {
				ILibManItemCollector deps = new ILibManItemCollector();
				foreach (ElreVia.LibManObject.ILibManItem libManItem in libraries) {
					GetDependenciesRecursively(libManItem, depthLimit - 1, deps, matcher);
				}
				if (deps.Count > 0) {
					title = Strings.VERSION_INFO_LIBRARY_SUBHEADER_REFERENCED;
					List<ElreVia.LibManObject.ILibManItem> referenced = deps.ToList();
					// The collector yields items in dictionary order, so the referenced group is
					// sorted again here.
					referenced.Sort(CompareLibManItemsByName);
					// Referenced libraries are printed with depth 1, so each shows its own direct
					// dependencies nested once.
					PrintLibraryList(bFlatten, bAlternatives, matcher, destination, 1, referenced, title);
				}
			}
		}

		/// <summary>
		/// Writes nothing for an empty group; otherwise writes the title and list, and removes both
		/// again if no item passes the filter. Each item starts at current depth 0.
		/// </summary>
		private void PrintLibraryList(bool bFlatten, bool bAlternatives, Predicate<string> matcher, StringBuilder destination, int printDepth, IList<ElreVia.LibManObject.ILibManItem> libraries, string stTitle) {
			if (libraries.Count> 0) {
				int iJumpBack = destination.Length;
				bool bAtLeastOneElement = false;
				destination.AppendLine("<strong>" + stTitle + "</strong>");
				destination.AppendLine("<ul>");
				foreach (var item in libraries) {
					bAtLeastOneElement |= PrintLibraryRecursively(item, printDepth, 0, bAlternatives, bFlatten, matcher, destination);
				}
				if (bAtLeastOneElement) {
					destination.AppendLine("</ul>");
				} else {
					destination.Length = iJumpBack;
				}
			}
		}

		private int CompareLibManItemsByName(ElreVia.LibManObject.ILibManItem first, ElreVia.LibManObject.ILibManItem second) {
			// string.CompareTo is culture-sensitive, so the order follows the current culture's
			// rules rather than raw character codes.
			return first.Name.CompareTo(second.Name);
		}

		private List<ElreVia.LibManObject.ILibManItem> FilterUnmanagedLibs(ElreVia.LibManObject.ILibManItem[] libraries) {
			var copy = new List<ElreVia.LibManObject.ILibManItem>(libraries);
			// Unmanaged means neither managed nor placeholder; each filter returns a new list and
			// leaves the array untouched.
			copy.RemoveAll(libManItem => libManItem is ElreVia.LibManObject.IManagedLibManItem || libManItem is ElreVia.LibManObject.IPlaceholderLibManItem);
			return copy;
		}
		private List<ElreVia.LibManObject.ILibManItem> FilterManagedLibs(ElreVia.LibManObject.ILibManItem[] libraries) {
			var copy = new List<ElreVia.LibManObject.ILibManItem>(libraries);
			// The placeholder check comes first, so an item that is both kinds lands only in the
			// placeholder group.
			copy.RemoveAll(libManItem => libManItem is ElreVia.LibManObject.IPlaceholderLibManItem || !(libManItem is ElreVia.LibManObject.IManagedLibManItem));
			return copy;
		}
		private List<ElreVia.LibManObject.ILibManItem> FilterPlaceholders(ElreVia.LibManObject.ILibManItem[] libraries) {
			var copy = new List<ElreVia.LibManObject.ILibManItem>(libraries);
			copy.RemoveAll((libManItem) => { return !(libManItem is ElreVia.LibManObject.IPlaceholderLibManItem); });
			return copy;
		}

		/// <summary>
		/// Keyed by name, so a dependency reached through several libraries is listed once; a later
		/// item with the same name replaces the earlier one.
		/// </summary>
		class ILibManItemCollector
		{
			readonly Dictionary<String, ElreVia.LibManObject.ILibManItem> _map = new Dictionary<string, ElreVia.LibManObject.ILibManItem>();
			internal void Add(ElreVia.LibManObject.ILibManItem item) {
				_map[item.Name] = item;
			}

			public List<ElreVia.LibManObject.ILibManItem> ToList() {
				return new List<ElreVia.LibManObject.ILibManItem>(_map.Values);
			}

			public int Count { get => _map.Count; }
		}

		/// <summary>
		/// Adds each dependency that passes the filter and recurses into it with depth - 1; a
		/// dependency that fails the filter is skipped together with everything below it.
		/// </summary>
		private void GetDependenciesRecursively(ElreVia.LibManObject.ILibManItem library, int depth, ILibManItemCollector flattenedDependencies, Predicate<string> matcher) {
			ElreVia.LibManObject.ILibManItem[] dependencies = library.GetDependencies();
			if (depth > 0) {
				foreach (var item in dependencies) {
					if (matcher(item.Name)) {
						flattenedDependencies.Add(item);
						GetDependenciesRecursively(item, depth - 1, flattenedDependencies, matcher);
					}
				}
			}
		}

		/// <summary>
		/// Returns false without writing anything when the item's Name fails the filter, which also
		/// hides all its dependencies; otherwise it always writes the item and returns true.
		/// </summary>
		private bool PrintLibraryRecursively(ElreVia.LibManObject.ILibManItem libManItem, int depthLimit, int currentDepth, bool bAlternatives, bool bFlatten, Predicate<String> matcher, StringBuilder destination) {
			if (!matcher(libManItem.Name)) {
				return false;
			}

			destination.AppendLine("<li>");
			if (libManItem is ElreVia.LibManObject.IPlaceholderLibManItem) {
				ElreVia.LibManObject.IPlaceholderLibManItem placeholder = libManItem as ElreVia.LibManObject.IPlaceholderLibManItem;
				destination.AppendLine("<u><strong>" + Common.Quote(placeholder.Name) + "</strong></u>");
				destination.AppendLine("<dl>");
					// A placeholder without a default resolution shows ??? and the
					// effective-resolution row is written only when one exists.
					destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_DEFAULT_RESOLUTION, placeholder.DefaultResolution ?? "???"));
					if (placeholder.EffectiveResolution != null) {
						destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_EFFECTIVE_RESOLUTION, placeholder.EffectiveResolution.DisplayName));
					}
				destination.AppendLine("</dl>");

			} else if (libManItem is ElreVia.LibManObject.IManagedLibManItem) {
				ElreVia.LibManObject.IManagedLibManItem lib = libManItem as ElreVia.LibManObject.IManagedLibManItem;
				// A managed item whose library is not installed shows its plain Name and a
				// not-installed message in place of the version.
				if (lib.ManagedLibrary != null) {
					destination.AppendLine("<u><strong>" + Common.Quote(lib.ManagedLibrary.Title) + "</strong></u>");
					destination.AppendLine("<dl>");
						destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_VERSION, lib.ManagedLibrary.DisplayName));
				} else {
					destination.AppendLine("<u><strong>" + Common.Quote(lib.Name) + "</strong></u>");
					destination.AppendLine("<dl>");
						destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_VERSION, Strings.ERROR_LIBRARY_NOT_INSTALLED));
				}
				destination.AppendLine("</dl>");
			} else {
				destination.AppendLine("<u><strong>" + Common.Quote(libManItem.Name) + "</strong></u>");
			}

			if (bAlternatives) {
				PrintAlternatives(libManItem, currentDepth, destination);
			}

			if (depthLimit > 0) {
				int jumpBack = destination.Length;
				bool hasAtLeastOneChild = false;
				destination.AppendLine("<ul>");
				foreach (var item in libManItem.GetDependencies()) {
					// Alternatives are passed down only when not flattening, so in the flattened
					// view they appear for top-level items only.
					hasAtLeastOneChild |= PrintLibraryRecursively(item, depthLimit - 1, currentDepth + 1, bAlternatives && (!bFlatten), bFlatten, matcher, destination);
				}
				if (hasAtLeastOneChild) {
					destination.AppendLine("</ul>");
				} else {
					// No dependency passed the filter, so the empty <ul> opened above is removed.
					destination.Length = jumpBack;
				}
			}

			destination.AppendLine("</li>");
			return true;
		}

		/// <summary>
		/// Searches every managed-library repository for libraries whose Title equals the item's
		/// resolved title and lists each with its repository and display name. Managed items
		/// without an installed library and unresolved placeholders return without output; any
		/// other item kind throws.
		/// </summary>
		private void PrintAlternatives(ElreVia.LibManObject.ILibManItem libManItem, int currentDepth, StringBuilder destination) {
			String name;
			if (libManItem is ElreVia.LibManObject.IManagedLibManItem) {
				ElreVia.LibManObject.IManagedLibManItem managed = libManItem as ElreVia.LibManObject.IManagedLibManItem;
				if (managed.ManagedLibrary == null) {
					return;
				}
				name = managed.ManagedLibrary.Title;
            } else if(libManItem is ElreVia.LibManObject.IPlaceholderLibManItem) {
				ElreVia.LibManObject.IPlaceholderLibManItem placeholder = libManItem as ElreVia.LibManObject.IPlaceholderLibManItem;
				if(placeholder.EffectiveResolution != null) {
					name = placeholder.EffectiveResolution.Title;
				} else {
					return;
				}
            } else {
				throw new TestExecutionInternalException(String.Format(Strings.CannotResolveAlternativesForX0, libManItem.GetType().FullName));
            }
			int jumpbackPosition = destination.Length;
			bool writtenTitle = false;
			destination.AppendLine(Strings.VERSION_INFO_LIBRARY_ALTERNATIVE_HEADER);
			destination.AppendLine("<ul>");
			var allRepos = APEnvironment.ManagedLibraryManager.GetAllRepositories();
			foreach (var repo in allRepos) {
				var libs = APEnvironment.ManagedLibraryManager.GetAllLibraries(repo);
				foreach (var lib in libs) {
					// Equals compares titles ordinally and case-sensitively, so titles differing
					// only in case are not treated as alternatives.
					if (lib.Title.Equals(name)) {
						destination.AppendLine("<li><dl>");
						destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_REPOSITORY, repo.Name));
						destination.AppendLine(Common.DefinitionList(Strings.VERSION_INFO_VERSION, lib.DisplayName));
						destination.AppendLine("</dl></li>");
						writtenTitle = true;
					}
				}
			}
			if (writtenTitle) {
				destination.AppendLine("</ul>");
			} else {
				// No repository held a library with this title, so the header and the opening <ul>
				// are removed.
				destination.Length = jumpbackPosition;
			}
		}
	}
}
