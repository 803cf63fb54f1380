using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.External;
using System.Xml;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.CompilerSupport;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Presentation;
using System.Collections;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities.Performance;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Common definitions for managing libraries.
	/// </summary>
	[TypeGuid("{8A5A3F3D-73BE-4abe-9BD2-A75AD0CB8C53}")]
	[SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader")]
	public class LibraryLoader : ILibraryLoader16, ILibraryLoader15, ILibraryLoader14, ILibraryLoader13, ILibraryLoader12, ILibraryLoader11, ILibraryLoader10, ILibraryLoader9, ILibraryLoader8, ILibraryLoader7, ILibraryLoader6, ILibraryLoader5, ILibraryLoader4, ILibraryLoader3, ILibraryLoader2, ILibraryLoader, ISystemInstanceRequiresInitialization, IDisplayNameParser, IParseTreeStreamProvider
	{
#region nested types

		/// <summary>
		/// Pairs a library found during the dependency search with the library manager (project
		/// handle and object GUID) where the search chain started. Placeholder dependencies of
		/// nested libraries are then resolved in the context of that root manager rather than the
		/// nested library's own.
		/// </summary>
		private class ManagedLibraryDependency
		{
			public readonly IManagedLibrary ManagedLibrary;
			public readonly Int32 RootLibManProjectHandle;
			public readonly Guid RootLibManObjectGuid;

			public ManagedLibraryDependency(IManagedLibrary managedLibrary, Int32 nRootLibManProjectHandle, Guid rootLibManObjectGuid)
			{
				this.ManagedLibrary = managedLibrary;
				this.RootLibManProjectHandle = nRootLibManProjectHandle;
				this.RootLibManObjectGuid = rootLibManObjectGuid;
			}
		}

		/// <summary>
		/// Bundles the state shared by one recursive LoadAllLibraries pass: the resolution context,
		/// the project handles already walked, the list collecting failures, and an optional
		/// progress callback that is null when no progress is shown.
		/// </summary>
		private class LibraryLoadingContext
		{
			internal LibraryLoadingContext(ILibraryResolutionContext libraryResolutionContext, IDictionary<int, int> processedProjectHandles, IList<UnavailableLibrary> unavailableLibraries, PELTELOR.ElreVia.Core.IProgressCallback progressCallback)
			{
				this.LibraryResolutionContext = libraryResolutionContext;
				this.ProcessedProjectHandles = processedProjectHandles;
				this.UnavailableLibraries = unavailableLibraries;
				this.ProgressCallback = progressCallback;
			}

			internal ILibraryResolutionContext LibraryResolutionContext
			{
				get;
				private set;
			}

			/// <summary>
			/// Used as a set: key and value are both the project handle. A handle is added before
			/// its library managers are walked, so reference cycles between libraries end the
			/// recursion.
			/// </summary>
			internal IDictionary<int, int> ProcessedProjectHandles
			{
				get;
				private set;
			}

			internal IList<UnavailableLibrary> UnavailableLibraries
			{
				get;
				private set;
			}

			internal IProgressCallback ProgressCallback
			{
				get;
				private set;
			}
		}

#endregion

		/// <summary>
		/// Maps a canonical library path to the handle of the opened library project. A key here is
		/// what marks a library as loaded: the TryLoadLibrary overloads return early on it, and
		/// UnloadLibrary and OnPrimaryProjectSwitched remove it.
		/// </summary>
		private readonly LDictionary<string, int> _projectHandles = new LDictionary<string, int>();

		/// <summary>
		/// Keyed by the same canonical paths as _projectHandles. UnloadLibrary acts only when a
		/// path is present in both maps.
		/// </summary>
		private readonly LDictionary<string, IFileReference> _fileReferences = new LDictionary<string, IFileReference>();

		/// <summary>
		/// Paths whose load is in progress. A nested request for the same path returns null instead
		/// of opening the file a second time. Each load removes its entry in a finally block, so
		/// early returns and exceptions do not leave a path stuck here.
		/// </summary>
		private readonly LHashSet<string> _currentlyLoading = new LHashSet<string>();

		/// <summary>
		/// Maps a project path to the referenced library managers. The referenced libraries are stored as <see cref="ILibManItem"/> items.
		/// </summary>
		private readonly LDictionary<string, IList<ILibManItem>> _dependencies = new LDictionary<string, IList<ILibManItem>>();

		/// <summary>
		/// Maps the parent object of a primary-project library manager to the set of resolved
		/// library display names last seen for it. UpdateLibrariesPerApplication compares a new set
		/// against this one to compute the added and removed lists it queues.
		/// </summary>
		private readonly LDictionary<Guid, IEnumerable<string>> _librariesPerApplication = new LDictionary<Guid, IEnumerable<string>>();

		/// <summary>
		/// False while queued library pre-compile contexts may still need processing.
		/// OnApplicationIdle sets it to true and processes the queue once the primary project has
		/// finished loading. It is reset on project switch, clear-all, compiler-version change and
		/// whenever a compiled library is queued for background loading.
		/// </summary>
		private bool _bLibrariesLoaded;

		/// <summary>
		/// Counts temporary libraries loaded while the throwaway primary project created by
		/// LoadTemporaryLibrary is open. When UnloadTemporaryLibrary brings it to zero, that
		/// project is closed and its directory deleted.
		/// </summary>
		private Int32 _nTemporaryPrimaryProjectRefCount;
		private String _stTemporaryPrimaryProjectPath;

		/// <summary>
		/// GUID of the PLC device recorded on the first DeviceUpdating notification. While it is
		/// set, later notifications do not replace the placeholder snapshot. It is cleared after
		/// the device's deletion is handled in OnProjectStructureChanged, and on project switch.
		/// </summary>
		private Guid? _currentMainDevice;

		/// <summary>
		/// The (placeholder name, default resolution) pairs found below the recorded PLC device
		/// before its update. RemoveRedirectionsIfRequired compares them with the pairs found
		/// afterwards.
		/// </summary>
		private IList<Tuple<string, string>> _devicePlaceholdersBeforeDeviceChange;

		/// <summary>
		/// Subscribers of BeforeLoadingAllLibraries, managed through the custom add and remove
		/// accessors further down.
		/// </summary>
		private WeakMulticastDelegate _ehBeforeLoadingAllLibraries;

		/// <summary>
		/// Subscribers of AfterLoadingAllLibraries, managed like the field above.
		/// </summary>
		private WeakMulticastDelegate _ehAfterLoadingAllLibraries;

		/// <summary>
		/// Reentrancy guard for ProvideLanguageModelForCompiledLibrary. A call that arrives while
		/// the guard is set is pushed onto _pendingProvideLanguageModelForCompiledLibrary and runs
		/// from the outer call's finally block.
		/// </summary>
		private bool _bInProvideLanguageModelForCompiledLibrary;

		/// <summary>
		/// Its message category is refreshed on every idle tick and reset on project switch and
		/// before LibrarySetChanged is raised.
		/// </summary>
		private readonly UnavailableLibraryCollector _unavailableLibsCollector = new UnavailableLibraryCollector();

		/// <summary>
		/// Library-set change events are queued here instead of being raised at once.
		/// OnApplicationIdle merges them per (project handle, application) pair, so a burst of
		/// edits produces one event per application.
		/// </summary>
		private readonly LQueue<LibrarySetChangedEventArgs> _pendingLibrarySetChangeEvents = new LQueue<LibrarySetChangedEventArgs>();

		/// <summary>
		/// Compiled-library language-model requests deferred by the reentrancy guard. They are
		/// popped in last-in, first-out order.
		/// </summary>
		private readonly LStack<Tuple<IProject, string>> _pendingProvideLanguageModelForCompiledLibrary = new LStack<Tuple<IProject, string>>();

		/// <summary>
		/// The idle handler drives dispatch of pending library-set events and the deferred
		/// processing of library pre-compile contexts. Subscriptions to the other managers are made
		/// later, in OnAllSystemInstancesAvailable.
		/// </summary>
		public LibraryLoader()
		{
		    Application.Idle += this.OnApplicationIdle;
		}

		/// <summary>
		/// Hooks up the handlers for compiler-version changes, device updates, primary-project
		/// switches (which trigger the full library load), language-model clear-all (which
		/// re-provides compiled-library models) and post-processing of background pre-compile
		/// contexts.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.CompilerVersionMgr.CompilerVersionChanged += this.OnCompilerVersionChanged;
			APEnvironment.DeviceMgr.DeviceUpdating += this.OnDeviceUpdating;
			APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += this.OnPrimaryProjectSwitched;
			APEnvironment.LanguageModelMgr.AfterClearAll += this.OnAfterClearAll;
			APEnvironment.LanguageModelMgr.SetLibraryPreCompileContextCompletionPostProcess += this.OnSetLibraryPreCompileContextCompletionPostProcess;
		}

		/// <summary>
		/// Walks up the parent chain from objectGuidToSearchFrom until Guid.Empty and returns true
		/// if potentialParentGuid is met on the way. The start object counts, so a device is its
		/// own parent. Example: with the chain Plc to Bus to Module, IsParentDevice(h, Plc, Module)
		/// visits Module, then Bus, then Plc, and returns true.
		/// </summary>
		private static bool IsParentDevice(int nProjectHandle, Guid potentialParentGuid, Guid objectGuidToSearchFrom)
		{
			var currentGuid = objectGuidToSearchFrom;
			while (currentGuid != Guid.Empty)
			{
				if (currentGuid == potentialParentGuid)
				{
					return true;
				}

				var mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, currentGuid);
				Debug.Assert(mosCurrent != null);

				currentGuid = mosCurrent.ParentObjectGuid;
			}

			return false;
		}

		/// <summary>
		/// Collects the placeholder pairs from the target settings of every device object at or
		/// below the given PLC object, the PLC itself included. Pairs repeated across devices are
		/// kept as duplicates.
		/// </summary>
		private IList<Tuple<string, string>> GetAllPlaceholdersBelowDevice(int nProjectHandle, Guid guidMainPlcObject)
		{
			LList<Tuple<string, string>> allPlaceholders = new LList<Tuple<string, string>>();

			foreach (var devGuid in MetaObjectSearchingService.GetAllObjectGuids<IDeviceObject>(nProjectHandle)
				.Where(x => IsParentDevice(nProjectHandle, guidMainPlcObject, x)))
			{
				var mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, devGuid);
				if (mosDevice != null)
				{
					allPlaceholders.AddRange(GetAllDevicePlaceholders(Common.GetDeviceIdentification(mosDevice)));
				}
			}

			return allPlaceholders;
		}

		/// <summary>
		/// First phase of device-change handling: it snapshots the placeholders below the PLC that
		/// GetPlcDevice returns for the updating object. The second phase runs in
		/// OnProjectStructureChanged when that PLC object is deleted. Without a primary project
		/// nothing is recorded.
		/// </summary>
		private void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
		{
			var project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
			{
				return;
			}

			if (!this._currentMainDevice.HasValue)
			{
				var mosDeviceOrNull = APEnvironment.DeviceMgr.GetPlcDevice(project.Handle, e.ObjectGuid);
				if (mosDeviceOrNull != null)
				{
					this._devicePlaceholdersBeforeDeviceChange = GetAllPlaceholdersBelowDevice(project.Handle, mosDeviceOrNull.ObjectGuid);
					this._currentMainDevice = mosDeviceOrNull.ObjectGuid;
				}
			}
		}

		/// <summary>
		/// Compares the placeholder pairs from before and after a device change. Tuples compare on
		/// both items, so a changed default counts as both removed and added. Example: before
		/// {(A,a1),(B,b1)}, after {(B,b2),(C,c1)} gives missing-after {(A,a1),(B,b1)} and
		/// missing-before {(B,b2),(C,c1)}. Redirections for B and C are cleared, and a1 or b1 is
		/// proposed for mandatory placeholder items named A or B.
		/// </summary>
		private void RemoveRedirectionsIfRequired(IProject project, IList<Tuple<string, string>> placeholdersBeforeDeviceChange, Guid parentPlcForUpdatingDevice)
		{
			IList<Tuple<string, string>> placeholdersAfterDeviceChange = GetAllPlaceholdersBelowDevice(project.Handle, parentPlcForUpdatingDevice);

			LList<Tuple<string, string>> placeholdersMissingAfter = placeholdersBeforeDeviceChange.Except(placeholdersAfterDeviceChange).ToLList();
			LList<Tuple<string, string>> placeholdersMissingBefore = placeholdersAfterDeviceChange.Except(placeholdersBeforeDeviceChange).ToLList();

			// Only library managers that implement ILibManObject5 carry a placeholder redirection.
			// Other managers below the device are skipped.
			foreach (Guid objectGuid in MetaObjectSearchingService.GetAllLibMansOfDevice(project.Handle, parentPlcForUpdatingDevice))
			{
				var miomAppOrDevice = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, objectGuid);
				if (miomAppOrDevice.Object is ILibManObject5)
				{
					ILibManObject5 libManWithPlaceholderRedirection = (ILibManObject5)miomAppOrDevice.Object;

					foreach (var placeholder in placeholdersMissingBefore)
					{
						// Passing null drops any redirection for a placeholder name that the new
						// device introduced, so the device's own default applies.
						libManWithPlaceholderRedirection.PlaceholderRedirection.SetRedirectedPlaceholderResolution(placeholder.Item1, null);
					}

					ILibManItem[] allItems = libManWithPlaceholderRedirection.GetAllLibraries(true);
					// Optional placeholder items are excluded. This query is lazy and is
					// re-evaluated for each missing pair in the filter below, where names are
					// compared case-insensitively.
					var allMandatoryPlaceholderItemNames = allItems.OfType<IPlaceholderLibManItem>().Where(lmi => !ExtendedLibManItemAttributes.CreateFromItem(lmi).Optional).Select(plmi => plmi.PlaceholderName);

					// Proposals are made for the application that contains the library manager,
					// found by walking up its parents. The result is Guid.Empty if there is none.
					Guid appObjectGuid = GetApplicationGuid(project.Handle, objectGuid);
					foreach (Tuple<string, string> missingRedirection in placeholdersMissingAfter.Where(ph => allMandatoryPlaceholderItemNames.Any(mlmi => ph.Item1.Equals(mlmi, StringComparison.InvariantCultureIgnoreCase))))
					{
						ProposeUnboundPlaceholderResolution(project.Handle, appObjectGuid, missingRedirection.Item1, missingRedirection.Item2);
					}
				}
			}
		}

		/// <summary>
		/// Reads the "placeholder-libraries" sub-section of the device's "library-management"
		/// target-settings section. A null identification, missing settings, a missing section or a
		/// missing sub-section all give an empty list through the null-conditional chain. Settings
		/// with an empty name, or with a default that is empty or not a string, are dropped.
		/// </summary>
		private static IEnumerable<Tuple<string, string>> GetAllDevicePlaceholders(IDeviceIdentification devIdent)
		{
			LList<Tuple<string, string>> allPlaceholders = new LList<Tuple<string, string>>();

            if(devIdent == null)
            {
                return allPlaceholders;
            }
            var placeholderSection = (APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent)?.Sections?["library-management"])?.SubSections?["placeholder-libraries"];
			if (placeholderSection?.Settings != null)
			{
				foreach (ITargetSetting setting in placeholderSection.Settings)
				{
					string name = setting.Name;
					string effective = setting.DefaultValue as string;

					if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(effective))
					{
						allPlaceholders.Add(new Tuple<string, string>(name, effective));
					}
				}
			}

			return allPlaceholders;
		}

		/// <summary>
		/// Looks up by canonical path and returns null for a library that is not loaded. A null
		/// path throws ArgumentNullException.
		/// </summary>
		public IFileReference GetFileReference(string stPath)
		{
			if (stPath == null)
			{
				throw new ArgumentNullException("stPath");
			}

			stPath = Common.CanonicalizePath(stPath);

			IFileReference fr;
			_fileReferences.TryGetValue(stPath, out fr);
			return fr;
		}

		/// <summary>
		/// Returns -1 when the canonical path has no loaded library project.
		/// </summary>
		public int GetProjectHandle(string stPath)
		{
			if (stPath == null)
			{
				throw new ArgumentNullException("stPath");
			}

			stPath = Common.CanonicalizePath(stPath);

			int nProjectHandle;
			if (_projectHandles.TryGetValue(stPath, out nProjectHandle))
			{
				return nProjectHandle;
			}
			return -1;
		}

		/// <summary>
		/// Caches, per library path, every item of every library manager in the loaded library
		/// project. The first call builds the list, and a manager that throws while being read
		/// simply contributes nothing. A path that is not loaded yields an empty array and is not
		/// cached. Callers receive clones tied to their root library manager, so they cannot change
		/// the cached items. UnloadLibrary drops the cache entry.
		/// </summary>
		public ILibManItem[] GetDependencies(ILibraryResolutionContext ctx, string stPath, Int32 nRootLibManProjectHandle, Guid rootLibManObjectGuid)
		{
			if (stPath == null)
			{
				throw new ArgumentNullException("stPath");
			}

			stPath = Common.CanonicalizePath(stPath);

			IList<ILibManItem> lmis;
			if (_dependencies.TryGetValue(stPath, out lmis))
			{
				Debug.Assert(lmis != null);
				return CloneAndAssignContainingLibManObject(ctx, lmis, nRootLibManProjectHandle, rootLibManObjectGuid);
			}

			int nProjectHandle;
			if (!_projectHandles.TryGetValue(stPath, out nProjectHandle))
			{
				return new ILibManItem[0];
			}

			IList<Guid> libManObjects = MetaObjectSearchingService.GetAllLibManObjects(nProjectHandle);
			Debug.Assert(libManObjects != null);

			lmis = new LList<ILibManItem>();
			foreach (Guid objectGuid in libManObjects)
			{
				try
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
					Debug.Assert(mo != null);
					ILibManObject lmo = mo.Object as ILibManObject;
					Debug.Assert(lmo != null);

					lmis.AddRange(lmo.GetAllLibraries(false));
				}
				catch
				{
				}
			}

			_dependencies[stPath] = lmis;
			return CloneAndAssignContainingLibManObject(ctx, lmis, nRootLibManProjectHandle, rootLibManObjectGuid);
		}

		/// <summary>
		/// Chooses a clone method by capability. AbstractLibManItem clones and takes the root
		/// manager; ILibManItem5 clones with the context but gets no root; any other item must
		/// implement ICloneable, or the cast throws InvalidCastException. The result has the same
		/// length and order as the input.
		/// </summary>
		private static ILibManItem[] CloneAndAssignContainingLibManObject(ILibraryResolutionContext ctx, IList<ILibManItem> items, Int32 nRootLibManProjectHandle, Guid rootLibManObjectGuid)
		{
			Debug.Assert(items != null);

			ILibManItem[] clonedItems = new ILibManItem[items.Count];

			for (int i = 0; i < clonedItems.Length; i++)
			{
				if (items[i] is AbstractLibManItem)
				{
					clonedItems[i] = ((AbstractLibManItem)items[i]).CloneAndAssignRootObject(ctx, nRootLibManProjectHandle, rootLibManObjectGuid);
				}
				else if (items[i] is ILibManItem5)
				{
					clonedItems[i] = (ILibManItem)((ILibManItem5)items[i]).Clone(ctx);
				}
				else
				{
					clonedItems[i] = (ILibManItem)((ICloneable)items[i]).Clone();
				}
			}

			return clonedItems;
		}

		/// <summary>
		/// Throwing form of TryLoadLibrary: any exception it returns is rethrown here.
		/// </summary>
		public void LoadLibrary(IManagedLibrary library, string stPath, string stProjectId, bool loadLMImmediately)
		{
			Exception exception = TryLoadLibrary(library, stPath, stProjectId, loadLMImmediately);
			if (exception != null)
			{
				throw exception;
			}
		}

		/// <summary>
		/// Reports failures as a returned exception rather than throwing. In order: validate
		/// arguments, canonicalize the path, skip the load if it is already loaded or loading,
		/// create the external file reference, and open the project. Then record the path, start
		/// dongle watching for licensed libraries, and reject incompletely deserialized objects.
		/// Finally, a compiled library is verified and its language model provided; a source
		/// library gets its language model here only when loadLMImmediately is true. Null means
		/// success or nothing to do.
		/// </summary>
		public Exception TryLoadLibrary(IManagedLibrary library, string stPath, string stProjectId, bool loadLMImmediately)
		{
			try
			{
				if (library == null)
				{
					return new ArgumentNullException("library");
				}

				if (stPath == null)
				{
					return new ArgumentNullException("stPath");
				}

				stPath = Common.CanonicalizePath(stPath);

				// Returning null for an already loaded or currently loading path makes repeated
				// and nested requests harmless.
				if (_projectHandles.ContainsKey(stPath))
				{
					return null;
				}

				if (_currentlyLoading.Contains(stPath))
				{
					return null;
				}

				try
				{
					_currentlyLoading.Add(stPath);

					IFileReference fr;
					IFileReferenceManager frMgr = APEnvironment.Engine.FileReferenceManager;
					// IFileReferenceManager2 reports failure through a null result and an out
					// exception, which is returned as is. The older manager signals failure by
					// throwing, which the outer catch turns into the return value.
					if (frMgr is IFileReferenceManager2)
					{
						Exception excep;
						fr = ((IFileReferenceManager2)APEnvironment.Engine.FileReferenceManager).TryCreateExternalFile(Guid.Empty, stPath, -1, Guid.Empty, false, Guid.Empty, null, out excep);
						if (fr == null)
						{
							return excep;
						}
					}
					else
					{
						fr = APEnvironment.Engine.FileReferenceManager.CreateExternalFile(Guid.Empty, stPath, -1, Guid.Empty, false, Guid.Empty, null);
					}
					Debug.Assert(fr != null);

					IProject project = null;
					bool isCompiledLibrary;
					// A virtual managed library supplies its own project, so whether it is
					// compiled comes from the project attribute rather than the file extension.
					if (library is IVirtualManagedLibrary)
					{
						project = ((IVirtualManagedLibrary)library).GetProject();
						isCompiledLibrary = project.HasAttribute(ProjectAttributes.CompiledLibrary);
					}
					else
					{
						isCompiledLibrary = IsCompiledLibrary(stPath);
						// Compiled library projects are tagged CompiledLibrary and source
						// libraries ProvidesLanguageModel. OnAfterClearAll and
						// UpdateLanguageModelOfAllLibraryManagers choose projects by these
						// attributes.
						Guid projectKindOfExtraAttribute = isCompiledLibrary ? ProjectAttributes.CompiledLibrary : ProjectAttributes.ProvidesLanguageModel;

						LList<Guid> projectAttributes = new LList<Guid>() { ProjectAttributes.Library, ProjectAttributes.ReadOnly, projectKindOfExtraAttribute };
						try
						{
							project = APEnvironment.Engine.Projects.OpenProject(stPath, projectAttributes.ToArray());
						}
						catch (SilentOperationCancelledException sex)
						{
							// A certificate-usage failure while opening is reported as a
							// not-verified library under its display name.
							if (sex.InnerException is X509UsageException)
							{
								return new ManagedLibraryNotVerifiedException(library.DisplayName);
							}
						}
					}

					Debug.Assert(project.Handle >= 0);

					// When no id is given, the id falls back to the lower-cased display name. The
					// id is the key for the project's language model, and CollectLicensedLibraries
					// and LibraryIsOpen match libraries through it.
					project.Id = stProjectId ?? library.DisplayName.ToLowerInvariant();
					_projectHandles[stPath] = project.Handle;
					_fileReferences[stPath] = fr;

					// A library that requires a dongle licence has its firm and product codes
					// watched, so HandleDongleChanged can react when the dongle changes.
					ICodeMeterLibraryLicenseInfo2 clli = library is IManagedLibrary5 ? ((IManagedLibrary5)library).RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo2 : null;
					if (clli != null)
					{
						Common.DongleWatcher.StartWatching(clli.FirmCode, clli.ProductCode, clli.AlternativeFirmCodes);
					}

					ManagedLibraryIncompletelyLoadedException incomplObjEx = VerifyLibraryForIncompletelyLoadedObjects(project, library);
					if (incomplObjEx != null)
					{
						return incomplObjEx;
					}

					if (isCompiledLibrary)
					{
						Exception legacyNotVerifiedException = VerifyLegacySignedCompiledLibrary(library);
						if (legacyNotVerifiedException != null)
						{
							return legacyNotVerifiedException;
						}
						ManagedLibraryNotLicensedException notLicensedException;
						// A missing licence comes back through the out parameter and is returned
						// rather than thrown.
						ProvideLanguageModelForCompiledLibrary(project, library.DisplayName, loadLMImmediately, out notLicensedException);
						if (notLicensedException != null)
						{
							return notLicensedException;
						}
					}
					else if (loadLMImmediately)
					{
						// For a source library, language-model providers are fed here only when
						// asked for; otherwise nothing is put at this point.
						ProvideLanguageModelForLanguageModelProviders(project);
					}
				}
				finally
				{
					// Runs on every exit path, including the early returns above, so the path can
					// be loaded again later.
					_currentlyLoading.Remove(stPath);
				}
			}
			catch (Exception exception)
			{
				return exception;
			}

			return null;
		}

		/// <summary>
		/// Selects objects whose type implements ILanguageModelProvider2 but is not a library
		/// manager, reads each one, and checks DeserializedIncompletely on the meta object reached
		/// through the object itself. At the first hit it marks a concrete ManagedLibrary as
		/// Incomplete and returns an exception naming the project id and the object. If all objects
		/// are complete it returns null.
		/// </summary>
		private static ManagedLibraryIncompletelyLoadedException VerifyLibraryForIncompletelyLoadedObjects(IProject project, IManagedLibrary library)
		{
			IEnumerable<IMetaObjectStub> allIncompletePOUs = APEnvironment.ObjectMgr.GetAllObjects(project.Handle)
				.Select(gd => APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, gd))
				.Where(mos => typeof(ILanguageModelProvider2).IsAssignableFrom(mos.ObjectType) && !typeof(ILibManObject).IsAssignableFrom(mos.ObjectType));

			if (allIncompletePOUs.Any())
			{
				foreach (IMetaObjectStub mosIncomplete in allIncompletePOUs)
				{
					IMetaObject5 miom = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, mosIncomplete.ObjectGuid) as IMetaObject5;
					miom = miom?.Object?.MetaObject as IMetaObject5;

					if (miom != null && miom.DeserializedIncompletely)
					{
						ManagedLibrary managedLib = library as ManagedLibrary;
						if (managedLib != null)
						{
							managedLib.Incomplete = true;
						}

						return new ManagedLibraryIncompletelyLoadedException(project.Id, miom.Name);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Only libraries that implement IManagedLibrary6, support verification and fail it are
		/// rejected. All other libraries pass with null.
		/// </summary>
		private static Exception VerifyLegacySignedCompiledLibrary(IManagedLibrary library)
		{
			IManagedLibrary6 legacyLibrary = library as IManagedLibrary6;
			if (legacyLibrary != null && legacyLibrary.SupportsVerification && !legacyLibrary.IsVerified())
			{
				return new ManagedLibraryNotVerifiedException(library.DisplayName);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Reads the auxiliary entry into a memory stream positioned at the start. When the library
		/// carries a licence password, the content is decrypted into a second stream and the
		/// encrypted copy is closed. The caller owns the returned stream. Licensing failures from
		/// GetLicensePassword propagate as ManagedLibraryNotLicensedException.
		/// </summary>
		private static Stream GetLmmStream(Int32 projectHandle, String displayName, String stAuxName)
		{
			var dongleSecret = GetLicensePassword(projectHandle, displayName);

			if (dongleSecret == null)
			{
				var decryptedLanguageModelStream = new ChunkedMemoryStream();
				APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, stAuxName, decryptedLanguageModelStream);
				decryptedLanguageModelStream.Seek(0, SeekOrigin.Begin);
				return decryptedLanguageModelStream;
			}
			else
			{
				var encryptedLanguageModelStream = new ChunkedMemoryStream();
				APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, stAuxName, encryptedLanguageModelStream);
				encryptedLanguageModelStream.Seek(0, SeekOrigin.Begin);

				var decryptedLanguageModelStream = new ChunkedMemoryStream();
				EncryptionUtil.DecryptStream(encryptedLanguageModelStream, decryptedLanguageModelStream, dongleSecret);
				encryptedLanguageModelStream.Close();
				return decryptedLanguageModelStream;
			}
		}

		/// <summary>
		/// Picks the auxiliary entry (the "2" variant when it exists, which marks late loading of
		/// parse trees), opens the model stream, and either queues it for background application or
		/// applies it at once and then puts every language-model provider. A licence failure is
		/// returned through the out parameter before any state changes. The stream opened here is
		/// closed in the outer finally block.
		/// </summary>
		private void ProvideLanguageModelForCompiledLibrary(IProject project, string displayName, bool loadLMImmediately, out ManagedLibraryNotLicensedException notLicensedException)
		{
			Debug.Assert(project != null);

			Stream languageModelStream = null;
			try
			{
				try
				{
					// The name passes through Path.GetFileNameWithoutExtension, so the entry
					// actually read is "__languagemodel" or "__languagemodel2".
					// GetLanguageModelStreamOfCompiledLibrary and
					// CompiledLibrarySupportsLateLoadingOfParseTree use the same convention.
					String auxName = "__languagemodel.auxiliary";
					if (CompiledLibrarySupportsLateLoadingOfParseTree(project.Handle))
					{
						auxName = "__languagemodel2.auxiliary";
					}

					languageModelStream = GetLmmStream(project.Handle, displayName, Path.GetFileNameWithoutExtension(auxName));
					notLicensedException = null;
				}
				catch (ManagedLibraryNotLicensedException ex)
				{
					notLicensedException = ex;
					return;
				}

				// A call arriving while another is in progress is deferred. The stream just opened
				// for it is closed by the outer finally and reopened when the deferred call runs.
				if (this._bInProvideLanguageModelForCompiledLibrary)
				{
					this._pendingProvideLanguageModelForCompiledLibrary.Push(new Tuple<IProject, string>(project, displayName));
					return;
				}

				this._bInProvideLanguageModelForCompiledLibrary = true;

				try
				{
					ISharedDataStorage sout = APEnvironment.ObjectMgr.GetSharedDataStorage(project.Handle);

					// Background loading is used only when the option is enabled and the caller
					// did not ask for an immediate load.
					if (LoadAndSaveOptionsHelper.EnableBackgroundLoading && !loadLMImmediately)
					{
						// Whether the project has shared data storage decides between the newer
						// and the older encrypted archive reader type. The immediate branch below
						// makes the same choice.
						Guid archiveReaderTypeGuid = sout != null ? APEnvironment.NewEncryptedBinaryArchiveReaderTypeGuid : APEnvironment.EncryptedBinaryArchiveReaderTypeGuid;

						SetLibraryPreCompileContextCompletionData data = new SetLibraryPreCompileContextCompletionData(project);
						// OnSetLibraryPreCompileContextCompletion receives the completion data
						// once the archive has been applied and fills it with the providers to
						// process. OnSetLibraryPreCompileContextCompletionPostProcess then feeds
						// them in slices.
						APEnvironment.LanguageModelMgr.EnqueueSetLibraryPreCompileContextFromArchive(languageModelStream, archiveReaderTypeGuid, project.Id, sout, OnSetLibraryPreCompileContextCompletion, data);
						// Clearing the flag makes OnApplicationIdle call
						// ProcessQueuedLibraryPreCompileContexts once the primary project has
						// finished loading.
						this._bLibrariesLoaded = false;
					}
					else
					{
						IArchiveReader ar = sout != null ? APEnvironment.CreateNewEncryptedBinaryArchiveReader() : APEnvironment.CreateEncryptedBinaryArchiveReader();
						ar.Initialize(languageModelStream);
						if (sout != null)
						{
							// Shared data storage requires the IArchiveReader2 overload, which
							// also takes the storage.
							Debug.Assert(ar is IArchiveReader2);
							APEnvironment.LanguageModelMgr.SetLibraryPreCompileContextFromArchive(ar as IArchiveReader2, project.Id, sout);
						}
						else
						{
							APEnvironment.LanguageModelMgr.SetLibraryPreCompileContextFromArchive(ar, project.Id);
						}

						ProvideLanguageModelForLanguageModelProviders(project);
					}
				}
				finally
				{
					// The guard is cleared before draining, so deferred calls run normally;
					// anything they defer in turn is drained by their own finally block. Deferred
					// calls reuse this call's loadLMImmediately value, and their licence
					// exceptions are discarded.
					this._bInProvideLanguageModelForCompiledLibrary = false;
					while (this._pendingProvideLanguageModelForCompiledLibrary.Count > 0)
					{
						Tuple<IProject, string> tuple = this._pendingProvideLanguageModelForCompiledLibrary.Pop();
						ManagedLibraryNotLicensedException notLicensedEx;
						ProvideLanguageModelForCompiledLibrary(tuple.Item1, tuple.Item2, loadLMImmediately, out notLicensedEx);
					}
				}
			}
			finally
			{
				if (languageModelStream != null)
				{
					languageModelStream.Close();
				}
			}
		}

		/// <summary>
		/// Returns null when the library has neither a "__dongle_licensing__" nor an
		/// "__oem_licensing__" entry, meaning its model is stored unencrypted. The dongle entry is
		/// XML with FirmCode, ProductCode and EncryptedPassword, plus optional AlternativeFirmCodes
		/// and comma-separated base64 AlternativeEncryptedPasswords. The OEM entry forwards every
		/// child element except EncryptedPassword to the provider.
		/// </summary>
		private static Byte[] GetLicensePassword(Int32 projectHandle, String displayName)
		{
			if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, "__dongle_licensing__"))
			{
				Int32 firmCode, productCode;
				IList<UInt32> alternativeFirmCodes = null;
				Byte[] encryptedPassword;
				IList<Byte[]> alternativeEncryptedPasswords = null;

				// Read dongle information from library.
				using (var licensingInfo = new ChunkedMemoryStream())
				{
					APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, "__dongle_licensing__", licensingInfo);
					licensingInfo.Position = 0;

					var doc = new XmlDocument();
					// Without a resolver, no external resources are fetched while the XML is
					// parsed.
					doc.XmlResolver = null;
					doc.Load(licensingInfo);

					firmCode = Int32.Parse(doc.DocumentElement["FirmCode"].InnerText);
					productCode = Int32.Parse(doc.DocumentElement["ProductCode"].InnerText);
					if (doc.DocumentElement["AlternativeFirmCodes"] != null)
					{
						alternativeFirmCodes = Common.ParseFirmCodes(doc.DocumentElement["AlternativeFirmCodes"].InnerText).ToList();
					}

					if (doc.DocumentElement["AlternativeEncryptedPasswords"] != null)
					{
						alternativeEncryptedPasswords = new List<byte[]>();
						foreach (var encPassString in doc.DocumentElement["AlternativeEncryptedPasswords"].InnerText.Split(new char[] { ',' }))
						{
							alternativeEncryptedPasswords.Add(Convert.FromBase64String(encPassString));
						}
					}

					encryptedPassword = Convert.FromBase64String(doc.DocumentElement["EncryptedPassword"].InnerText);
				}

				// Try local dongle first.
				try
				{
					// The primary firm code and product code are tried first, using the primary
					// encrypted password.
					using (CodeMeterDongle dongle = CodeMeterDongle.FindByProductCode((UInt32)firmCode, (UInt32)productCode, false, false))
					{
						return dongle.Decrypt(encryptedPassword);
					}
				}
				catch (Exception ex)
				{
					// With no alternative firm codes, a failure on the primary code is final.
					// Otherwise execution falls through to the alternatives.
					if (alternativeFirmCodes == null || !alternativeFirmCodes.Any())
					{
						throw new ManagedLibraryNotLicensedException(displayName, new CodeMeterLibraryLicenseInfo(displayName, (UInt32)firmCode, (UInt32)productCode), ex);
					}
				}

				// Local dongle failed, try with alternative firm codes.
				ManagedLibraryNotLicensedException exNl = null;
				// Alternative firm code i is paired with alternative password i. Example: codes
				// [A,B] and passwords [pA,pB]; if A fails and B succeeds, the decryption of pB is
				// returned. Each failure replaces exNl, so the exception thrown names the last
				// firm code tried.
				for (Int32 i = 0; i < alternativeFirmCodes.Count; ++i)
				{
					var firmCode_ = 0u;
					try
					{
						firmCode_ = alternativeFirmCodes[i];
						var encryptedPassword_ = alternativeEncryptedPasswords[i];

						using (CodeMeterDongle dongle = CodeMeterDongle.FindByProductCode(firmCode_, (UInt32)productCode, false, false))
						{
							return dongle.Decrypt(encryptedPassword_);
						}
					}
					catch (Exception ex)
					{
						exNl = new ManagedLibraryNotLicensedException(displayName, new CodeMeterLibraryLicenseInfo(displayName, firmCode_, (UInt32)productCode), ex);
					}
				}

				if (exNl != null)
				{
					throw exNl;
				}

				// That didn't work either, something is probably wrong with the local dongle. Provide exception no regardless.
				throw new ManagedLibraryNotLicensedException(displayName, new CodeMeterLibraryLicenseInfo(displayName, (UInt32)firmCode, (UInt32)productCode), null);
			}
			else if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, "__oem_licensing__"))
			{
				// Read OEM licensing information from library.
				byte[] encryptedPassword = null;
				Dictionary<string, string> remLicensingInfo = new Dictionary<string, string>();
				using (var licensingInfo = new ChunkedMemoryStream())
				{
					APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, "__oem_licensing__", licensingInfo);
					licensingInfo.Position = 0;

					var doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(licensingInfo);

					foreach (XmlElement elem in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
					{
						if (elem.Name == "EncryptedPassword")
						{
							encryptedPassword = Convert.FromBase64String(elem.InnerText);
						}
						else
						{
							remLicensingInfo[elem.Name] = elem.InnerText;
						}
					}
				}

				// Without an OEM licence provider, an OEM-protected library cannot be decrypted
				// and is reported as not licensed.
				var lpp = APEnvironment.OEMLibraryLicenseProviderOrNull;
				if (lpp == null)
				{
					throw new ManagedLibraryNotLicensedException(displayName, new OEMLibraryLicenseInfo(displayName), new ApplicationException(Strings.LibraryLicenseProtectionProviderException2));
				}

				try
				{
					return lpp.DecryptLicensePassword(displayName, encryptedPassword, remLicensingInfo);
				}
				catch (Exception ex)
				{
					throw new ManagedLibraryNotLicensedException(displayName, new OEMLibraryLicenseInfo(displayName), ex);
				}
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Completion callback for a background-applied archive. It records the GUIDs of every
		/// language-model provider object in the library project as pending work in the completion
		/// data; the post-process handler does the actual PutLanguageModel calls. It does nothing
		/// if the data is missing or the project handle is negative.
		/// </summary>
		private static void OnSetLibraryPreCompileContextCompletion(object sender, SetLibraryPreCompileContextCompletionEventArgs args)
		{
			SetLibraryPreCompileContextCompletionData data = (args?.CallerData as SetLibraryPreCompileContextCompletionData);
			if (data?.Project == null || data.Project.Handle < 0)
				return;

			LList<Guid> allPLPObjectGuids = new LList<Guid>();

			foreach (Guid guidChild in APEnvironment.ObjectMgr.GetAllObjects(data.Project.Handle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(data.Project.Handle, guidChild);
				Debug.Assert(mos != null);

				if (typeof(ILanguageModelProvider).IsAssignableFrom(mos.ObjectType))
				{
					allPLPObjectGuids.Add(mos.ObjectGuid);
				}
			}

			data.SetPendingObjectGuids(allPLPObjectGuids);
		}

		/// <summary>
		/// The longest run, in ticks, that went past the time budget below. It is only written, in
		/// the post-process handler.
		/// </summary>
		private static Int64 s_nMaxBlockTime = 0;

		/// <summary>
		/// Processes pending provider objects in slices of at most 100 ms (1,000,000 ticks of 100
		/// ns) so the caller is not blocked for long. Returning without PostProcessDone leaves the
		/// remaining GUIDs in the data object. Handled is called on every path through the finally
		/// block.
		/// </summary>
		private void OnSetLibraryPreCompileContextCompletionPostProcess(object sender, SetLibraryPreCompileContextCompletionPostProcessEventArgs args)
		{
			if (args == null)
				return;

			try
			{
				// When ExitImmediately is true, the handler returns without processing and without
				// PostProcessDone.
				if (args.ExitImmediately())
					return;

				SetLibraryPreCompileContextCompletionData data = (args.CallerData as SetLibraryPreCompileContextCompletionData);
				if (data?.Project == null || data.Project.Handle < 0)
				{
					args.PostProcessDone();
					return;
				}

				Int64 nStartTicks = DateTime.UtcNow.Ticks;
				do
				{
					Int64 nCurTicks = DateTime.UtcNow.Ticks;
					// Example: after 1,200,000 ticks (120 ms) s_nMaxBlockTime becomes at least
					// 1,200,000 and the slice ends, leaving the rest pending.
					if (nCurTicks - nStartTicks > 1000000)// e.g. 100ms, 10ms = 100000, 1ms = 10000, 
					{
						s_nMaxBlockTime = Math.Max(s_nMaxBlockTime, nCurTicks - nStartTicks);
						return;
					}

					if (data.HasNextPendingObjectGuid)
					{
						Guid nextObjectToProcess = data.GetNextPendingObjectGuid();
						// Objects deleted since the GUIDs were collected are skipped. A provider
						// that throws while being read or put is ignored, so one bad object does
						// not stop the slice.
						if (APEnvironment.ObjectMgr.ExistsObject(data.Project.Handle, nextObjectToProcess))
						{
							try
							{
								IMetaObject miom = APEnvironment.ObjectMgr.GetObjectToRead(data.Project.Handle, nextObjectToProcess);
								Debug.Assert(miom != null);

								if (miom.Object is ILanguageModelProvider)
								{
									ILanguageModelProvider lmp = miom.Object as ILanguageModelProvider;
									Debug.Assert(lmp != null);
									APEnvironment.LanguageModelMgr.PutLanguageModel(lmp, false);
								}
							}
							catch
							{
							}
						}
					}

					// Once the last completion has no pending objects left, the library managers
					// of all ProvidesLanguageModel projects are updated. The do-while runs at
					// least once, so an empty pending list with Last set still triggers this
					// update.
					if (args.Last && !data.HasNextPendingObjectGuid)
					{
						this.UpdateLanguageModelOfAllLibraryManagers();
					}
				} while (data.HasNextPendingObjectGuid);

				args.PostProcessDone();
			}
			finally
			{
				args.Handled();
			}
		}

		/// <summary>
		/// Puts every object of the project that implements ILanguageModelProvider. The second
		/// argument is true only when the current GUID equals the final element of the
		/// GetAllObjects array.
		/// </summary>
		private static void ProvideLanguageModelForLanguageModelProviders(IProject project)
		{
			Guid[] children = APEnvironment.ObjectMgr.GetAllObjects(project.Handle);
			Debug.Assert(children != null);
			foreach (Guid guidChild in children)
			{
				bool last = guidChild == children[children.Length - 1];
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guidChild);
				Debug.Assert(mos != null);
				if (typeof(ILanguageModelProvider).IsAssignableFrom(mos.ObjectType))
				{
					IMetaObject miom = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, guidChild);
					Debug.Assert(miom != null);

					if (miom.Object is ILanguageModelProvider)
					{
						ILanguageModelProvider lmp = miom.Object as ILanguageModelProvider;
						Debug.Assert(lmp != null);
						APEnvironment.LanguageModelMgr.PutLanguageModel(lmp, last);
					}
				}
			}
		}

		/// <summary>
		/// Plain-file variant with no managed-library object. It opens the file as Library,
		/// ProvidesLanguageModel and ReadOnly, uses the canonical path as project id, and does no
		/// verification, licensing or language-model work. Exceptions are returned instead of
		/// thrown.
		/// </summary>
		public Exception TryLoadLibrary(string stPath)
		{
			try
			{
				stPath = stPath ?? throw new ArgumentNullException("stPath");

				var stCPath = Common.CanonicalizePath(stPath);

				bool alreadyLoaded = this._projectHandles.ContainsKey(stCPath);
				if (alreadyLoaded)
				{
					return null;
				}

				bool currentlyLoading = this._currentlyLoading.Contains(stPath);
				if (currentlyLoading)
				{
					return null;
				}

				try
				{
					this._currentlyLoading.Add(stPath);

					IFileReference fr;
					IFileReferenceManager frMgr = APEnvironment.Engine.FileReferenceManager;
					if (frMgr is IFileReferenceManager2)
					{
						Exception excep;
						fr = ((IFileReferenceManager2)APEnvironment.Engine.FileReferenceManager).TryCreateExternalFile(Guid.Empty, stPath, -1, Guid.Empty, false, Guid.Empty, null, out excep);
						if (fr == null)
						{
							return excep;
						}
					}
					else
					{
						fr = APEnvironment.Engine.FileReferenceManager.CreateExternalFile(Guid.Empty, stPath, -1, Guid.Empty, false, Guid.Empty, null);
					}
					Debug.Assert(fr != null);

					IProject project = APEnvironment.Engine.Projects.OpenProject(stPath, new Guid[] { ProjectAttributes.Library, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly });
					Debug.Assert(project != null);
					Debug.Assert(project.Handle >= 0);

					project.Id = stCPath;
					this._projectHandles[stCPath] = project.Handle;
					this._fileReferences[stCPath] = fr;
				}
				finally
				{
					this._currentlyLoading.Remove(stPath);
				}
			}
			catch (Exception exception)
			{
				return exception;
			}

			return null;
		}

		/// <summary>
		/// Raised just before OnPrimaryProjectSwitched loads all libraries of the new project.
		/// </summary>
		public event LoadLibrariesEventHandler BeforeLoadingAllLibraries
		{
			add
			{
				this._ehBeforeLoadingAllLibraries = WeakMulticastDelegate.CombineUnique(this._ehBeforeLoadingAllLibraries, value);
			}
			remove
			{
				this._ehBeforeLoadingAllLibraries = WeakMulticastDelegate.Remove(this._ehBeforeLoadingAllLibraries, value);
			}
		}

		/// <summary>
		/// Raised after that load has finished and its failures have been reported.
		/// </summary>
		public event LoadLibrariesEventHandler AfterLoadingAllLibraries
		{
			add
			{
				this._ehAfterLoadingAllLibraries = WeakMulticastDelegate.CombineUnique(this._ehAfterLoadingAllLibraries, value);
			}
			remove
			{
				this._ehAfterLoadingAllLibraries = WeakMulticastDelegate.Remove(this._ehAfterLoadingAllLibraries, value);
			}
		}

		/// <summary>
		/// Invokes with sender and arguments packed into an object array. With no subscribers the
		/// field is null and nothing happens.
		/// </summary>
		private void RaiseBeforeLoadingAllLibraries(int nProjectHandle)
		{
			this._ehBeforeLoadingAllLibraries?.Invoke(new object[] { this, new LoadLibrariesEventArgs(nProjectHandle) });
		}

		private void RaiseAfterLoadingAllLibraries(int nProjectHandle)
		{
			this._ehAfterLoadingAllLibraries?.Invoke(new object[] { this, new LoadLibrariesEventArgs(nProjectHandle) });
		}

		/// <summary>
		/// Returns a value indicating whether the specified file is a compiled library.
		/// </summary>
		/// <param name="stPath">The file to check.</param>
		/// <returns><b>true</b> iff the file specified by the <paramref name="stPath"/> parameter is a compiled library.</returns>
		public static bool IsCompiledLibrary(string stPath)
		{
			// The entries in COMPILED_LIB_EXTENSIONS have no leading dot, so one is prepended
			// before the case-insensitive comparison with the path's extension.
			string stPathExt = Path.GetExtension(stPath);
			return ManagedLibraryManager.COMPILED_LIB_EXTENSIONS.Any(ext => String.Equals("." + ext, stPathExt, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Imports the file through the given converter into a fresh temporary file created by
		/// Path.GetTempFileName, rather than opening it in place. Unlike the other overloads, the
		/// project is not opened ReadOnly. The id is the canonical path, and no verification or
		/// language-model work happens.
		/// </summary>
		public Exception TryLoadLibrary(string stPath, Guid converterFactoryGuid)
		{
			try
			{
				stPath = stPath ?? throw new ArgumentNullException("stPath");

				string stCPath = Common.CanonicalizePath(stPath);

				bool alreadyLoaded = this._projectHandles.ContainsKey(stCPath);
				if (alreadyLoaded)
				{
					return null;
				}

				bool currentlyLoading = this._currentlyLoading.Contains(stPath);
				if (currentlyLoading)
				{
					return null;
				}

				try
				{
					this._currentlyLoading.Add(stPath);

					IFileReference fr;
					IFileReferenceManager frMgr = APEnvironment.Engine.FileReferenceManager;
					if (frMgr is IFileReferenceManager2)
					{
						Exception excep;
						fr = ((IFileReferenceManager2)APEnvironment.Engine.FileReferenceManager).TryCreateExternalFile(Guid.Empty, stPath, -1, Guid.Empty, false, Guid.Empty, null, out excep);
						if (fr == null)
						{
							return excep;
						}
					}
					else
					{
						fr = APEnvironment.Engine.FileReferenceManager.CreateExternalFile(Guid.Empty, stPath, -1, Guid.Empty, false, Guid.Empty, null);
					}
					Debug.Assert(fr != null);

					string stTmpFile = Path.GetTempFileName();
					IProject project = APEnvironment.Engine.Projects.ImportProject(stPath, stTmpFile, converterFactoryGuid, new Guid[] { ProjectAttributes.Library, ProjectAttributes.ProvidesLanguageModel });

					Debug.Assert(project != null);
					Debug.Assert(project.Handle >= 0);

					project.Id = stCPath;
					this._projectHandles[stCPath] = project.Handle;
					this._fileReferences[stCPath] = fr;
				}
				finally
				{
					this._currentlyLoading.Remove(stPath);
				}
			}
			catch (Exception exception)
			{
				return exception;
			}

			return null;
		}

		/// <summary>
		/// Wraps the whole load in one compound undo action, ended in a finally block even when
		/// loading throws. When progress is shown, the dependencies are counted first so the
		/// progress task has a size. Returns the non-optional libraries that failed to load.
		/// </summary>
		private IList<UnavailableLibrary> LoadAllLibraries(ILibraryResolutionContext ctx, int nProjectHandle, bool bShowProgress)
		{
			var processedProjectHandles = new LDictionary<int, int>();
			var unavailableLibraries = new LList<UnavailableLibrary>();

			IProgressCallback pc = null;
			try
			{
				IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle);
				undoManager.BeginCompoundAction("");

				if (bShowProgress)
				{
					pc = APEnvironment.Engine.StartLengthyOperation();
					Debug.Assert(pc != null);
					pc.Abortable = false;

					pc.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SearchingDependencies"), -1, string.Empty);
					// The count is used only as the progress total. The actual loading is the
					// recursive walk below, which may visit a different number of projects.
					IEnumerable<string> cachedDependencies = GetCachedDependencies(ctx, nProjectHandle);

					Debug.Assert(cachedDependencies != null);
					pc.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LoadingLibraries"), cachedDependencies.Count(), string.Empty);
				}

				LibraryLoadingContext ctx2 = new LibraryLoadingContext(ctx, processedProjectHandles, unavailableLibraries, bShowProgress ? pc : null);
				// Passing -1 and Guid.Empty means there is no root yet, so each library manager of
				// the primary project becomes the root for its own subtree.
				LoadAllLibraries(ctx2, nProjectHandle, -1, Guid.Empty);
			}
			finally
			{
				IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle);
				undoManager.EndCompoundAction();

				if (pc != null)
				{
					pc.Finish();
				}
			}

			return unavailableLibraries;
		}

		/// <summary>
		/// Resolves library names depth-first with a stack without opening any project, to count
		/// what a full load will touch. foundLibs is keyed by lower-cased name, which removes
		/// duplicates and keeps cycles from repeating. Errors while expanding one library's
		/// dependencies are swallowed and the search continues with the rest of the stack.
		/// </summary>
		private static IEnumerable<string> GetCachedDependencies(ILibraryResolutionContext ctx, int nProjectHandle)
		{
			LDictionary<string, IManagedLibrary> foundLibs = new LDictionary<string, IManagedLibrary>();
			LStack<ManagedLibraryDependency> librariesToSearch = new LStack<ManagedLibraryDependency>();

			IList<Guid> libManObjects = MetaObjectSearchingService.GetAllLibManObjects(nProjectHandle);
			Debug.Assert(libManObjects != null);
			foreach (Guid objectGuid in libManObjects)
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
				Debug.Assert(mo != null);
				ILibManObject lmo = mo.Object as ILibManObject;
				Debug.Assert(lmo != null);
				ILibManItem[] libManItems = lmo.GetAllLibraries(false);
				Debug.Assert(libManItems != null);
				foreach (ILibManItem lmi in libManItems)
				{
					if (lmi is IManagedLibManItem)
					{
						// In this mode a managed item's name goes through the mapping resolver, as
						// both placeholder and default and without redirection, before the library
						// is looked up.
						if (Common.TreatManagedLibManItemsAsPlaceholders)
						{
							// find a library manager that can process the placeholder
							String effectiveResolution = Common.ResolvePlaceholderLibrary(ctx, nProjectHandle, objectGuid, lmi.Name, lmi.Name, false, MappingResolution.TypeGuid, out _, out _, out _);

							if (!String.IsNullOrEmpty(effectiveResolution))
							{
								IManagedLibraryRepository repository;
								IManagedLibrary managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, effectiveResolution, out repository);
								if (!foundLibs.ContainsKey(effectiveResolution.ToLowerInvariant()) && managedLibrary != null)
								{
									foundLibs[effectiveResolution.ToLowerInvariant()] = managedLibrary;
									librariesToSearch.Push(new ManagedLibraryDependency(managedLibrary, nProjectHandle, objectGuid));
								}
							}
						}
						else if (!foundLibs.ContainsKey(lmi.Name.ToLowerInvariant()))
						{
							IManagedLibrary ml;
							if (lmi is IManagedLibManItem2)
							{
								ml = ((IManagedLibManItem2)lmi).GetManagedLibrary(ctx);
							}
							else
							{
								ml = ((IManagedLibManItem)lmi).ManagedLibrary;
							}

							if (ml != null)
							{
								foundLibs[lmi.Name.ToLowerInvariant()] = ml;
								librariesToSearch.Push(new ManagedLibraryDependency(ml, nProjectHandle, objectGuid));
							}
						}
					}
					else if (lmi is IPlaceholderLibManItem)
					{
						// The item name starts with a marker character that Substring(1) removes
						// before resolving. The resolver comes from the item if it is an
						// IPlaceholderLibManItem2, otherwise the default placeholder resolver is
						// used.
						Guid resolverGuid = (lmi is IPlaceholderLibManItem2) ? ((IPlaceholderLibManItem2)lmi).ResolverGuid : PlaceholderResolution.TypeGuid;
						String effectiveResolution = Common.ResolvePlaceholderLibrary(ctx, nProjectHandle, objectGuid, lmi.Name.Substring(1), ((IPlaceholderLibManItem)lmi).DefaultResolution, true, resolverGuid, out _, out _, out _);
						if (!String.IsNullOrEmpty(effectiveResolution))
						{
							IManagedLibraryRepository managedLibraryRepos;
							IManagedLibrary managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, effectiveResolution, out managedLibraryRepos);
							if (!foundLibs.ContainsKey(effectiveResolution.ToLowerInvariant()) && managedLibrary != null)
							{
								foundLibs[effectiveResolution.ToLowerInvariant()] = managedLibrary;
								librariesToSearch.Push(new ManagedLibraryDependency(managedLibrary, nProjectHandle, objectGuid));
							}
						}
					}
				}
			}

			while (librariesToSearch.Count > 0)
			{
				try
				{
					ManagedLibraryDependency mld = librariesToSearch.Pop();
					Debug.Assert(mld != null);
					Debug.Assert(mld.ManagedLibrary != null);
					string[] dependencies = mld.ManagedLibrary.Dependencies;
					Debug.Assert(dependencies != null);
					foreach (string stDependencyDisplayName in dependencies)
					{
						string stResolvedDependencyDisplayName = stDependencyDisplayName;

						// A dependency of the form "#name" or "#name#resolverGuid" is a
						// placeholder. Example "#Foo#g": the last '#' is at index 4 (greater than
						// 0), so g is parsed as the resolver GUID and "#Foo" remains; "Foo" is
						// then resolved. For "#Foo" alone LastIndexOf returns 0, so the default
						// resolver is kept. A suffix that is not a GUID skips the dependency.
						if (stResolvedDependencyDisplayName.StartsWith("#"))
						{
							// Pre 2.4 libraries may have dependencies with plain # in the name. These must be resolved using the DefaultPlaceholderResolverTypeGuid
							Guid resolverGuid = PlaceholderResolution.TypeGuid;

							int nSharp = stResolvedDependencyDisplayName.LastIndexOf('#');
							if (nSharp > 0)
							{
								string stPossibleResolverGuid = stResolvedDependencyDisplayName.Substring(nSharp + 1);
								stResolvedDependencyDisplayName = stResolvedDependencyDisplayName.Substring(0, nSharp);

								try
								{
									resolverGuid = new Guid(stPossibleResolverGuid);
								}
								catch
								{
									// This is no valid GUID. The dependency is invalid. Just continue...
									continue;
								}
							}

							// Resolution uses the root library manager recorded with the
							// dependency, not the library that declared it.
							stResolvedDependencyDisplayName = Common.ResolvePlaceholderLibrary(ctx, mld.RootLibManProjectHandle, mld.RootLibManObjectGuid, stResolvedDependencyDisplayName.Substring(1), null, true, resolverGuid, out _, out _, out _);
						}

						// An empty resolution or an already found name ends this branch, so each
						// library is searched only once.
						if (!String.IsNullOrEmpty(stResolvedDependencyDisplayName) && !foundLibs.ContainsKey(stResolvedDependencyDisplayName.ToLowerInvariant()))
						{
							IManagedLibraryRepository repository;
							IManagedLibrary managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(ctx, stResolvedDependencyDisplayName, out repository);
							if (managedLibrary != null)
							{
								foundLibs[stResolvedDependencyDisplayName.ToLowerInvariant()] = managedLibrary;
								librariesToSearch.Push(new ManagedLibraryDependency(managedLibrary, mld.RootLibManProjectHandle, mld.RootLibManObjectGuid));
							}
						}
					}
				}
				catch
				{
				}
			}

			return foundLibs.Keys;
		}

		/// <summary>
		/// Returns the canonical paths of all libraries referenced by the library managers of the specified project.
		/// </summary>
		/// <param name="ctx">The resolution context used for resolving placeholders.</param>
		/// <param name="nProjectHandle">Project handle of project for which to determine the dependencies.</param>
		private static IEnumerable<string> GetDependencies(ILibraryResolutionContext ctx, int nProjectHandle)
		{
			// Used as a set of canonical paths, with every value null. Only items that load
			// successfully and have a file reference contribute a path. CloseUnusedLibraryProjects
			// keeps exactly these paths open. Loading items here can itself open libraries.
			LDictionary<string, string> foundLibs = new LDictionary<string, string>();

			IList<Guid> libManObjects = MetaObjectSearchingService.GetAllLibManObjects(nProjectHandle);
			Debug.Assert(libManObjects != null);
			foreach (Guid objectGuid in libManObjects)
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
				Debug.Assert(mo != null);
				ILibManObject lmo = mo.Object as ILibManObject;
				Debug.Assert(lmo != null);
				List<ILibManItem> libManItems = new List<ILibManItem>();
				libManItems.AddRange(lmo.GetAllLibraries(true));

				// Inherited pool libraries count as dependencies only when the compiler version is
				// at least 3.5.8 and the manager implements ILibManObject8.
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && lmo is ILibManObject8 lmoE)
				{
					libManItems.AddRange(lmoE.GetAllInheritedPoolLibraries(true));
				}

				foreach (ILibManItem lmi in libManItems)
				{
					try
					{
						if (lmi is ILibManItem4)
						{
							if (((ILibManItem4)lmi).TryLoad(ctx) == null)
							{
								if (lmi.FileReference != null)
								{
									foundLibs[Common.CanonicalizePath(lmi.FileReference.GetAbsolutePath(false))] = null;
								}
							}
						}
						else if (lmi is ILibManItem2)
						{
							if (((ILibManItem2)lmi).TryLoad() == null)
							{
								if (lmi.FileReference != null)
								{
									foundLibs[Common.CanonicalizePath(lmi.FileReference.GetAbsolutePath(false))] = null;
								}
							}
						}
						else
						{
							lmi.Load();

							if (lmi.FileReference != null)
							{
								foundLibs[Common.CanonicalizePath(lmi.FileReference.GetAbsolutePath(false))] = null;
							}
						}
					}
					catch
					{
					}
				}
			}

			return foundLibs.Keys;
		}

		/// <summary>
		/// Stamps the root library manager onto the item, loads it through the most capable
		/// interface available, and on success walks the loaded library project's own managers with
		/// the same root. An item without a resolved path ends the recursion. If the path is not
		/// registered in _projectHandles, the indexer throws and the exception is returned like any
		/// other failure.
		/// </summary>
		private Exception LoadLibrary(LibraryLoadingContext llContext, ILibManItem lmi, Int32 nRLMProjectHandle, Guid rlmObjectGuid)
		{
			try
			{
				AbstractLibManItem alm = lmi as AbstractLibManItem;
				ILibManItem4 lmi4 = lmi as ILibManItem4;
				ILibManItem2 lmi2 = lmi as ILibManItem2;

				if (alm != null)
				{
					alm.RootLibManProjectHandle = nRLMProjectHandle;
					alm.RootLibManObjectGuid = rlmObjectGuid;
				}

				if (lmi4 != null)
				{
					Exception ex = lmi4.TryLoad(llContext.LibraryResolutionContext);
					if (ex != null)
					{
						return ex;
					}
				}
				else if (lmi2 != null)
				{
					Exception ex = lmi2.TryLoad();
					if (ex != null)
					{
						return ex;
					}
				}
				else
				{
					lmi.Load();
				}

				string stPath = lmi.FileReference?.GetAbsolutePath(false);
				stPath = Common.CanonicalizePath(stPath);
				if (stPath == null)
				{
					return null;
				}

				int nProjectHandle = this._projectHandles[stPath];
				LoadAllLibraries(llContext, nProjectHandle, nRLMProjectHandle, rlmObjectGuid);
			}
			catch (Exception ex)
			{
				return ex;
			}

			return null;
		}

		/// <summary>
		/// Example: primary project P has manager L1 referencing A, and A's project has manager La
		/// referencing B. P is walked with root (P,L1); A is loaded and walked with root (P,L1), so
		/// La's items, including B, are loaded with root (P,L1), not (A,La). Compiler 3.5.8 or
		/// later adds inherited pool libraries; 3.5.12 or later also includes external compiler
		/// packages.
		/// </summary>
		private void LoadAllLibraries(LibraryLoadingContext llContext, int nProjectHandle, int nRootLibManProjectHandle, Guid rootLibManObjectGuid)
		{
			Debug.Assert(llContext.ProcessedProjectHandles != null);
			// A project already walked in this pass is skipped. This ends cycles and avoids
			// walking a library that several others share twice.
			if (llContext.ProcessedProjectHandles.ContainsKey(nProjectHandle))
			{
				return;
			}
			llContext.ProcessedProjectHandles.Add(nProjectHandle, nProjectHandle);

			IProject loadedProject = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
			Debug.Assert(loadedProject != null);
			if (llContext.ProgressCallback != null)
			{
				llContext.ProgressCallback.TaskProgress(loadedProject.Id);
			}

			IList<Guid> libManObjects = MetaObjectSearchingService.GetAllLibManObjects(nProjectHandle);
			Debug.Assert(libManObjects != null);
			foreach (Guid objectGuid in libManObjects)
			{
				Int32 nRealRootLibManProjectHandle;
				Guid realRootLibManObjectGuid;
				// Without a valid root from the caller, the manager being walked becomes the root
				// for its subtree.
				if ((nRootLibManProjectHandle < 0) || (rootLibManObjectGuid == Guid.Empty))
				{
					nRealRootLibManProjectHandle = nProjectHandle;
					realRootLibManObjectGuid = objectGuid;
				}
				else
				{
					nRealRootLibManProjectHandle = nRootLibManProjectHandle;
					realRootLibManObjectGuid = rootLibManObjectGuid;
				}

				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
				Debug.Assert(mo != null);
				ILibManObject lmo = mo.Object as ILibManObject;
				Debug.Assert(lmo != null);
				List<ILibManItem> libManItems = new List<ILibManItem>();
				libManItems.AddRange(lmo.GetAllLibraries(false));

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && lmo is ILibManObject8 lmoE)
				{
					bool bIncludeExternalCompilerPackages = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0);
					libManItems.AddRange(lmoE.GetAllInheritedPoolLibraries(bIncludeExternalCompilerPackages));
				}

				foreach (ILibManItem lmi in libManItems)
				{
					bool bIsOptionalLibrary = ExtendedLibManItemAttributes.CreateFromItem(lmi).Optional;

					Exception exopen = LoadLibrary(llContext, lmi, nRealRootLibManProjectHandle, realRootLibManObjectGuid);
					// Failures of optional items are dropped. Other failures are recorded with the
					// project, the manager object and the item id.
					if (exopen != null && !bIsOptionalLibrary)
					{
						UnavailableLibrary ulib = new UnavailableLibrary(lmi.Name, exopen, nProjectHandle, objectGuid, lmi.Id);
						llContext.UnavailableLibraries.Add(ulib);
					}
				}
			}
		}

		/// <summary>
		/// Adds a could-not-open message for the library to the library-manager message category.
		/// </summary>
		internal static void ReportUnavailableLibrary(UnavailableLibrary lib)
		{
			Debug.Assert(lib != null);

			var msg = new CouldNotOpenLibraryMessage(lib, LibManObjectMessageCategory.Singleton);
			APEnvironment.MessageStorage.AddMessage(LibManObjectMessageCategory.Singleton, msg);
		}

		/// <summary>
		/// Unloads every registered library path that the primary project no longer needs. Example:
		/// registered {a,b,c} and needed {a,c,d} give needed flags a, c and d true and b false, so
		/// only b is unloaded. The flags are built in a separate dictionary so UnloadLibrary can
		/// change _projectHandles while the flags are iterated.
		/// </summary>
		internal void CloseUnusedLibraryProjects(int nProjectHandle)
		{
			// Nothing is closed while the unbound-placeholder service is in an update stage, or
			// when the handle is not the primary project.
			if (APEnvironment.UnboundPlaceholderService.UpdateStage != UpdateEnvironmentStage.None)
			{
				// some automatic resolution and unloading are in progress. Do nothing.
				return;
			}

			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject == null || primaryProject.Handle != nProjectHandle)
			{
				return;
			}

			IEnumerable<string> dependencies = GetDependencies(this.CreateResolutionContext(), nProjectHandle);
			Debug.Assert(dependencies != null);

			LDictionary<string, bool> needed = new LDictionary<string, bool>();
			foreach (string stPath in this._projectHandles.Keys)
			{
				needed[stPath] = false;
			}

			foreach (string stPath in dependencies)
			{
				needed[stPath] = true;
			}

			foreach (string stPath in needed.Keys)
			{
				if (!needed[stPath])
				{
					this.UnloadLibrary(stPath);
				}
			}
		}

		/// <summary>
		/// Acts only when the canonical path is in both maps. The project's language model is
		/// removed when no other open project shares its id, then the project is closed, and
		/// finally every path-keyed entry is cleared so a later load starts fresh.
		/// </summary>
		internal void UnloadLibrary(string stPath)
		{
			stPath = Common.CanonicalizePath(stPath);
			Debug.Assert(stPath != null);

			if (!this._projectHandles.ContainsKey(stPath) || !this._fileReferences.ContainsKey(stPath))
			{
				return;
			}

			int nProjectHandle = this._projectHandles[stPath];
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
			if (project != null)
			{
				RemoveLanguageModelOfProjectIfUnused(project.Id);
				project.Close();
			}

			this._projectHandles.Remove(stPath);
			this._fileReferences.Remove(stPath);
			this._currentlyLoading.Remove(stPath);
			this._dependencies.Remove(stPath);
		}

		/// <summary>
		/// When leaving a project, all path-keyed state, the unavailable-library collector and
		/// dongle watching are cleared. For a new project it raises the before event, loads all
		/// libraries with progress, and updates managers' language models at once unless background
		/// loading is enabled; in that case the idle and post-process path does it. It then reports
		/// failures, raises the after event and subscribes to structure changes.
		/// </summary>
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			Common.ResetUnicodeIdentifiers();

			if (oldProject != null)
			{
				this._projectHandles.Clear();
				this._fileReferences.Clear();
				this._currentlyLoading.Clear();
				this._dependencies.Clear();

				this._unavailableLibsCollector.Reset();

				Common.DongleWatcher.StopWatchingAll();
			}
			this._currentMainDevice = null;
			this._bLibrariesLoaded = false;

			if (newProject == null)
			{
				return;
			}

			this.RaiseBeforeLoadingAllLibraries(newProject.Handle);

			var resolutionContext = this.CreateResolutionContext();
			var unavailables = this.LoadAllLibraries(resolutionContext, newProject.Handle, true);
			if (LoadAndSaveOptionsHelper.EnableBackgroundLoading == false)
			{
				this.UpdateLanguageModelOfAllLibraryManagers();
			}

			if (unavailables != null && unavailables.Count > 0)
			{
				foreach (UnavailableLibrary unavailableLib in unavailables)
				{
					ReportUnavailableLibrary(unavailableLib);
				}

				// The summary warning is shown only if OEM customization supplies a non-empty
				// message. The individual messages above are added in any case.
				string msg = string.Empty;
				if (APEnvironment.Engine.OEMCustomization.HasValue("LibManObject", "OneOrMoreLibrariesFailedToLoadMessage"))
				{
					msg = APEnvironment.Engine.OEMCustomization.GetStringValue("LibManObject", "OneOrMoreLibrariesFailedToLoadMessage");
				}

				if (!string.IsNullOrEmpty(msg))
				{
					APEnvironment.MessageService.Warning(msg, "OneOrMoreLibrariesFailedToLoad");
				}
			}

			this.RaiseAfterLoadingAllLibraries(newProject.Handle);

			APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle).Changed += this.OnProjectStructureChanged;
		}

		/// <summary>
		/// The first change in a batch that touches a library manager triggers a single
		/// CloseUnusedLibraryProjects, and the flag keeps later changes in the same batch from
		/// repeating it. An unlink also forgets that application's library set and queues a removal
		/// event. Deleting the recorded PLC device completes the device-change handling that
		/// OnDeviceUpdating started.
		/// </summary>
		private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
		{
			bool bLibManChanged = false;
			foreach (IPSChange change in e.Changes)
			{
				if (!bLibManChanged && change.AffectedNode != null && (typeof(ILibManObject).IsAssignableFrom(change.AffectedNode.ObjectType)))
				{
					// If a library manager has been added or removed, close all library projects that are no
					// longer needed.
					bLibManChanged = true;
					this.CloseUnusedLibraryProjects(change.AffectedNode.ProjectHandle);

					if ((change.AffectedNode != null) && (change.Action == PSChangeAction.Unlink))
					{
						// The application is taken to be the unlinked manager's parent node, or
						// Guid.Empty if it has none.
						Guid appGuid = change.AffectedNode.ParentNode?.ObjectGuid ?? Guid.Empty;
						this.RemoveLibrariesPerApplication(change.AffectedNode.ProjectHandle, appGuid);
					}
				}

				if (this._currentMainDevice.HasValue && change.Action == PSChangeAction.Delete && typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType) && change.AffectedNode.ObjectGuid == this._currentMainDevice.Value)
				{
					IProject project = APEnvironment.Engine.Projects.PrimaryProject;
					if (project != null)
					{
						// Redirections are fixed first so the unbound-placeholder search and the
						// closing of unused libraries see the post-change placeholders. The
						// snapshot is cleared afterwards so the next device update takes a fresh
						// one.
						RemoveRedirectionsIfRequired(project, this._devicePlaceholdersBeforeDeviceChange, this._currentMainDevice.Value);
						APEnvironment.UnboundPlaceholderService.FindAndResolveUnboundPlaceholders(project, this._currentMainDevice.Value);
						CloseUnusedLibraryProjects(project.Handle);

						this._currentMainDevice = null;
						this._devicePlaceholdersBeforeDeviceChange = null;
					}
				}
			}
		}

		/// <summary>
		/// Drains queued library-set events, dropping any whose project is no longer open, merges
		/// them per (project, application), and raises one event for each group. Then, once per
		/// reset of _bLibrariesLoaded, it processes queued library pre-compile contexts after the
		/// primary project has finished loading.
		/// </summary>
		private void OnApplicationIdle(object sender, EventArgs e)
		{
			if (this._pendingLibrarySetChangeEvents.Count != 0)
			{
				LibSetChangeEventMerger merger = new LibSetChangeEventMerger();
				while (this._pendingLibrarySetChangeEvents.Count != 0)
				{
					LibrarySetChangedEventArgs evArgs = this._pendingLibrarySetChangeEvents.Dequeue();
					if (APEnvironment.Engine.Projects.GetProjectByHandle(evArgs.ProjectHandle) != null)
					{
						merger.Add(evArgs);
					}
				}

				foreach (var evArgs in merger.GetMergedArgs())
				{
					this.OnLibrarySetChanged(evArgs);
				}
			}

			this._unavailableLibsCollector.UpdateLibManObjectMessageCategory();

			if (_bLibrariesLoaded)
			{
				return;
			}

			IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;
			if (primProj == null)
			{
				return;
			}

			if (APEnvironment.ObjectMgr.ExistsProject(primProj.Handle) && APEnvironment.ObjectMgr.IsLoadProjectFinished(primProj.Handle, out _))
			{
				_bLibrariesLoaded = true;
				APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(false);
			}
		}

		/// <summary>
		/// After the language-model manager has cleared everything, this re-provides the model of
		/// every open compiled-library project, with progress. Passing false allows background
		/// loading when it is enabled. Licence failures are ignored, and source libraries are not
		/// handled here.
		/// </summary>
		private void OnAfterClearAll(object sender, EventArgs e)
		{
			_bLibrariesLoaded = false;

			IProgressCallback pc = null;
			try
			{
				pc = APEnvironment.Engine.StartLengthyOperation();
				pc.Abortable = false;
				pc.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProvidingLanguageModelForCompiledLibrariesTask"), APEnvironment.Engine.Projects.Projects.Length, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProvidingLanguageModelForCompiledLibrariesUnit"));

				foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
				{
					pc.TaskProgress(proj.Id);
					if (proj.HasAttribute(ProjectAttributes.CompiledLibrary))
					{
						ManagedLibraryNotLicensedException notLicensedEx;
						ProvideLanguageModelForCompiledLibrary(proj, proj.Id, false, out notLicensedEx);
					}
				}
			}
			finally
			{
				if (pc != null)
				{
					pc.Finish();
				}
			}
		}

		/// <summary>
		/// Re-resolves unbound placeholders for the new compiler version and closes libraries that
		/// are no longer needed. The flag is reset even without a primary project.
		/// </summary>
		private void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
		{
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject != null)
			{
				APEnvironment.UnboundPlaceholderService.ResolveUnboundPlaceholdersAfterCompilerVersionChange();
				CloseUnusedLibraryProjects(primaryProject.Handle);
			}
			this._bLibrariesLoaded = false;
		}

		/// <summary>
		/// Adds the library as a system library; LinkAllContent is false in this overload.
		/// </summary>
		public void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid)
		{
			this.LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, true);
		}

		public void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bLinkAll)
		{
			this.LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, true, bLinkAll);
		}

		public void LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary)
		{
			this.LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, bSystemLibrary, false);
		}

		/// <summary>
		/// The two booleans are packed into ELoadLibraryParameters flags for LoadLibraryInternal.
		/// </summary>
		public void LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary, bool bLinkAllContent)
		{
			this.LoadLibraryInternal(stDisplayName, nProjectHandle, applicationObjectGuid, CreateELoadLibraryParameters(bSystemLibrary, bLinkAllContent));
		}

		/// <summary>
		/// Finds the target library manager (top level for Guid.Empty, otherwise the application's
		/// first manager child) and creates one if there is none. A missing item is created after
		/// checking that the library is installed, flagged, added and committed through SetObject.
		/// With compiler 3.5.13 or later, unbound placeholders below the committed item are then
		/// resolved. An existing AbstractLibManItem gets only its LinkAllContent changed; any other
		/// existing item is left untouched.
		/// </summary>
		public void LoadLibraryInternal(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, ELoadLibraryParameters eLLParameters)
		{
			bool bLinkAllChildren = (eLLParameters & ELoadLibraryParameters.LinkAllContent) != 0;

			Guid libManObjectGuid = (applicationObjectGuid == Guid.Empty) ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
			if (libManObjectGuid == Guid.Empty)
			{
				libManObjectGuid = CreateAndAddNewLibManObjectToApp(nProjectHandle, applicationObjectGuid);
			}

			ILibManItem lmi = FindLibraryInLibMan(nProjectHandle, libManObjectGuid, stDisplayName, false);
			IMetaObject miom = null;
			if (lmi == null)
			{
				IManagedLibrary ml = APEnvironment.ManagedLibraryMgr.FindLibrary(stDisplayName, out _);
				if (ml == null)
				{
					throw new ManagedLibraryNotInstalledException(stDisplayName);
				}

				try
				{
					miom = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, libManObjectGuid);
					Debug.Assert(miom != null);

					ILibManObject lmo = miom.Object as ILibManObject;
					Debug.Assert(lmo != null);

					if (lmo is ILibManObject2)
					{
						lmi = ((ILibManObject2)lmo).CreateManagedLibManItem(stDisplayName, -1);
					}
					else
					{
						lmi = lmo.CreateManagedLibManItem(ml);
					}

					var abstractLibManItem = lmi as AbstractLibManItem;
					if (abstractLibManItem != null)
					{
						abstractLibManItem.SystemLibrary = (eLLParameters & ELoadLibraryParameters.SystemLibrary) != 0;
						abstractLibManItem.LinkAllContent = bLinkAllChildren;
					}

					AddLibManItemToLibManObject(lmi, lmo, eLLParameters);
				}
				finally
				{
					if (miom != null)
					{
						APEnvironment.ObjectMgr.SetObject(miom, true, null);

						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
						{
							// The item is found again after SetObject so the resolution works on
							// the committed object. The finally block also runs when creation
							// threw; if the item is then not found, nothing is resolved.
							lmi = FindLibraryInLibMan(nProjectHandle, libManObjectGuid, stDisplayName, false);
							if (lmi != null)
							{
								this.ResolveUnboundPlaceholdersRecursively(nProjectHandle, libManObjectGuid, lmi, null);
							}
						}
					}
				}
			}
			else if (lmi is AbstractLibManItem && (bLinkAllChildren != ((AbstractLibManItem)lmi).LinkAllContent))
			{
				try
				{
					miom = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, libManObjectGuid);
					Debug.Assert(miom != null);

					ILibManObject lmo = miom.Object as ILibManObject;
					Debug.Assert(lmo != null);

					// lmi came from a read-only copy, so the item is looked up by id in the object
					// obtained for modification before its flag is changed.
					ILibManItem libItem = lmo.Find(lmi.Id);
					((AbstractLibManItem)libItem).LinkAllContent = bLinkAllChildren;
				}
				finally
				{
					if (miom != null)
					{
						APEnvironment.ObjectMgr.SetObject(miom, true, null);
					}
				}
			}
		}

		/// <summary>
		/// Removes the item with the given display name whatever its SystemLibrary flag is. It does
		/// nothing when there is no library manager or no matching item.
		/// </summary>
		public void UnloadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid)
		{
			Guid libManObjectGuid = (applicationObjectGuid == Guid.Empty) ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
			if (libManObjectGuid == Guid.Empty)
			{
				return;
			}

			ILibManItem lmi = FindLibraryInLibMan(nProjectHandle, libManObjectGuid, stDisplayName, false);
			if (lmi == null)
			{
				return;
			}

			IMetaObject miom = null;
			try
			{
				miom = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, libManObjectGuid);
				Debug.Assert(miom != null);

				ILibManObject lmo = miom.Object as ILibManObject;
				Debug.Assert(lmo != null);

				lmo.Remove(lmi);
				if (lmo is ILibManObject8 && lmi is IPlaceholderLibManItem)
				{
					// Special rule for library managers that allow the deletion of individual placeholders through the PlaceholderRedirection:
					// If all redirected libraries of a single placeholder have been deleted the placeholder redirection must be deleted too.
					IPlaceholderRedirection pr = ((ILibManObject8)lmo).PlaceholderRedirection;
					String placeholderName = ((IPlaceholderLibManItem)lmi).PlaceholderName;

					if (pr != null && pr.GetRedirectedPlaceholderResolution(placeholderName) != null)
					{
						// Example: two placeholder items named P share a redirection. Removing one
						// leaves the other and the redirection stays; removing the last one clears
						// it.
						if (!lmo.GetAllLibraries(true).OfType<IPlaceholderLibManItem>().Where(plmi => plmi.PlaceholderName == placeholderName).Any())
						{
							pr.SetRedirectedPlaceholderResolution(placeholderName, null);
						}
					}
				}
			}
			finally
			{
				if (miom != null)
				{
					APEnvironment.ObjectMgr.SetObject(miom, true, null);
				}
			}
		}

		/// <summary>
		/// Example: (true, true) gives SystemLibrary | LinkAllContent, and (false, false) gives
		/// None.
		/// </summary>
		internal static ELoadLibraryParameters CreateELoadLibraryParameters(bool bSystemLibrary, bool bLinkAllContent)
		{
			ELoadLibraryParameters eLLParameters = ELoadLibraryParameters.None;

			if (bSystemLibrary)
			{
				eLLParameters |= ELoadLibraryParameters.SystemLibrary;
			}
			if (bLinkAllContent)
			{
				eLLParameters |= ELoadLibraryParameters.LinkAllContent;
			}

			return eLLParameters;
		}

		/// <summary>
		/// Only the concrete LibManObject honours PreventUseOfExistingPlaceholder. Other
		/// implementations get a plain Add, and that flag is ignored.
		/// </summary>
		private static void AddLibManItemToLibManObject(ILibManItem lmi, ILibManObject lmo, ELoadLibraryParameters eLLParameters)
		{
			LibManObject lmoC = lmo as LibManObject;
			if (lmoC == null)
			{
				lmo.Add(lmi);
				return;
			}

			lmoC.Add(lmi, (eLLParameters & ELoadLibraryParameters.PreventUseOfExistingPlaceholder) != 0);
		}

		/// <summary>
		/// Returns the first child of the application whose type is a library manager, or
		/// Guid.Empty if there is none.
		/// </summary>
		internal static Guid GetApplicationLibMan(int nProjectHandle, Guid applicationObjectGuid)
		{
			IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationObjectGuid);
			Debug.Assert(mosApplication != null);

			Guid[] appObjectChildren = mosApplication.SubObjectGuids;
			Debug.Assert(appObjectChildren != null);
			foreach (Guid guidChild in appObjectChildren)
			{
				IMetaObjectStub mosLibMan = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidChild);
				Debug.Assert(mosLibMan != null);
				if (typeof(ILibManObject).IsAssignableFrom(mosLibMan.ObjectType))
				{
					return guidChild;
				}
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Returns the first object in GetAllObjects order that has no parent and is a library
		/// manager, or Guid.Empty if there is none.
		/// </summary>
		internal static Guid GetTopLevelLibMan(int nProjectHandle)
		{
			Guid[] children = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			Debug.Assert(children != null);
			foreach (Guid guidChild in children)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidChild);
				Debug.Assert(mos != null);
				if ((mos.ParentObjectGuid == Guid.Empty) && typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
				{
					return guidChild;
				}
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Walks up from the object, which itself counts, to the nearest application object.
		/// Returns Guid.Empty if no ancestor is an application.
		/// </summary>
		private static Guid GetApplicationGuid(Int32 projectHandle, Guid objectGuid)
		{
			Guid appGuid = Guid.Empty;
			Guid guidCurrent = objectGuid;
			while (guidCurrent != Guid.Empty)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidCurrent);
				Debug.Assert(mos != null);
				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					appGuid = guidCurrent;
					break;
				}
				guidCurrent = mos.ParentObjectGuid;
			}
			return appGuid;
		}

		/// <summary>
		/// Returns the first item whose name matches ordinally, ignoring case, or null if none
		/// does. bRecursive is passed to GetAllLibraries unchanged.
		/// </summary>
		internal static ILibManItem FindLibraryInLibMan(int nProjectHandle, Guid libManObjectGuid, string stDisplayName, bool bRecursive)
		{
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, libManObjectGuid);
			Debug.Assert(mo != null);
			ILibManObject lmo = mo.Object as ILibManObject;
			Debug.Assert(lmo != null);

			ILibManItem[] libManItems = lmo.GetAllLibraries(bRecursive);
			Debug.Assert(libManItems != null);
			foreach (ILibManItem lmi in libManItems)
			{
				if (String.Compare(lmi.Name, stDisplayName, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return lmi;
				}
			}

			return null;
		}

		/// <summary>
		/// Reacts only to paths inside a registered repository. The refresh runs only if an open
		/// library with the same title and company was reloaded.
		/// </summary>
		internal void HandleInstalled(ReliableRepositoryEventArgs e)
		{
			var path = Common.CanonicalizePath(e.Path);
			if (this.IsLibInActiveRepository(path) && this.ReloadLibraryIfNecessary(path, e.DisplayName))
			{
				this.HandleRepositoryChange(path);
			}
		}

		/// <summary>
		/// A library uninstalled from a repository is unloaded, and then the same refresh as for an
		/// install runs.
		/// </summary>
		internal void HandleUninstalled(ReliableRepositoryEventArgs e)
		{
			var path = Common.CanonicalizePath(e.Path);
			if (this.IsLibInActiveRepository(path))
			{
				this.UnloadLibrary(path);
				this.HandleRepositoryChange(path);
			}
		}

		/// <summary>
		/// Updates the language models of all managers, compiled libraries included, closes
		/// libraries the primary project no longer needs, and raises content-changed on items whose
		/// path equals the given one.
		/// </summary>
		private void HandleRepositoryChange(string path)
		{
			UpdateLanguageModelOfAllLibraryManagers(true);

			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject != null)
			{
				this.CloseUnusedLibraryProjects(primaryProject.Handle);
			}

			RaiseContentChangedEventsIfNecessary(path);
		}

		/// <summary>
		/// Collects the items and library projects licensed by the changed dongle's firm and
		/// product codes. It raises content-changed on those items; for compiled library projects
		/// it removes the language model and provides it again, in the background when that is
		/// enabled.
		/// </summary>
		internal void HandleDongleChanged(DongleWatcherEventArgs e)
		{
			IProgressCallback pc = null;
			try
			{
				ICollection<ILibManItem> libManItems;
				ICollection<IProject> projects;
				CollectLicensedLibraries(this.CreateResolutionContext(), e.FirmCode, e.AlternativeFirmCodes, e.ProductCode, out libManItems, out projects);

				pc = APEnvironment.Engine.StartLengthyOperation();
				pc.Abortable = false;
				// The progress total counts all collected projects, but only compiled ones report
				// progress below.
				pc.NextTask(Strings.LoadingLibraries, libManItems.Count + projects.Count, string.Empty);

				foreach (ILibManItem lmi in libManItems)
				{
					pc.TaskProgress(lmi.ToString());
					if (lmi is AbstractLibManItem)
					{
						((AbstractLibManItem)lmi).RaiseContentChanged();
					}
				}

				foreach (IProject proj in projects)
				{
					if (IsCompiledLibrary(proj.Path))
					{
						pc.TaskProgress(proj.Id);
						APEnvironment.LanguageModelMgr.RemoveLanguageModelOfProject(proj.Id);
						ManagedLibraryNotLicensedException notLicensedEx;
						ProvideLanguageModelForCompiledLibrary(proj, proj.Id, false, out notLicensedEx);
					}
				}
			}
			finally
			{
				if (pc != null)
				{
					pc.Finish();
				}
			}
		}

		private bool IsLibInActiveRepository(string path)
		{
			return APEnvironment.ManagedLibraryMgr.GetAllRepositories().Any(repos => IsInRepository(path, repos));
		}

		private static readonly char[] SLASHES = { '/', '\\' };

		/// <summary>
		/// Compares path segments, splitting on either slash and dropping empty segments, ignoring
		/// case. The path must be strictly deeper than the root. Example: root "C:\Repo" and path
		/// "c:/repo/lib/x.library" give [C:,Repo] and [c:,repo,lib,x.library]; 2 is less than 4 and
		/// both segments match, so the result is true. A path equal to the root gives false.
		/// </summary>
		private static bool IsInRepository(string path, IManagedLibraryRepository repos)
		{
			string[] segmentsRoot = repos.RootFolder.Split(SLASHES, StringSplitOptions.RemoveEmptyEntries);
			string[] segmentsPath = path.Split(SLASHES, StringSplitOptions.RemoveEmptyEntries);
			if (segmentsRoot.Length >= segmentsPath.Length)
			{
				return false;
			}

			for (int i = 0; i < segmentsRoot.Length; i++)
			{
				if (!string.Equals(segmentsRoot[i], segmentsPath[i], StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns false when the display name cannot be parsed or no loaded library has the same
		/// title and company; versions are not compared. Otherwise it finds the library (or builds
		/// one from the path), clears cached signature information so it is checked again, and
		/// unloads and reloads the path with retries. A reload failure becomes a warning, and the
		/// method still returns true.
		/// </summary>
		private bool ReloadLibraryIfNecessary(string path, string displayName)
		{
			Debug.Assert(path != null);

			string stTitle, stCompany;
			AbstractVersion version;
			if (!Common.ParseDisplayName(displayName, out stTitle, out version, out stCompany))
			{
				return false;
			}

			if (!this.LibraryIsOpen(stTitle, stCompany))
			{
				return false;
			}

			try
			{
				IManagedLibrary library = APEnvironment.ManagedLibraryMgr.FindLibrary(displayName, out _);
				if (library == null)
				{
					library = new ManagedLibrary(path);
				}
				else if (library is ManagedLibrary)
				{
					((ManagedLibrary)library).InvalidateSignatureInfo();
				}

				this.UnloadLibrary(path);
				this.LoadLibraryWithGracefulFileAccess(path, library);
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Warning(ex.Message, "ReloadLibraryError", ex);
			}

			return true;
		}

		/// <summary>
		/// Each loaded project's id is parsed as a display name, and title and company are compared
		/// ignoring case.
		/// </summary>
		private bool LibraryIsOpen(string title, string company)
		{
			bool isLibraryOpen = false;
			foreach (var handle in this._projectHandles.Values)
			{
				var loadedLibProj = APEnvironment.Engine.Projects.GetProjectByHandle(handle);
				if ((loadedLibProj != null) && Common.ParseDisplayName(loadedLibProj.Id, out string loadedName, out AbstractVersion _, out string loadedCompany) && string.Equals(title, loadedName, StringComparison.OrdinalIgnoreCase) && string.Equals(company, loadedCompany, StringComparison.OrdinalIgnoreCase))
				{
					isLibraryOpen = true;
					break;
				}
			}

			return isLibraryOpen;
		}

		/// <summary>
		/// Retries the load, pumping window messages between attempts. Failures are swallowed
		/// during the first 5 s (50,000,000 ticks of 100 ns); after that the next failure is
		/// rethrown. A successful load adds a library-reloaded message.
		/// </summary>
		private void LoadLibraryWithGracefulFileAccess(string path, IManagedLibrary managedLib)
		{
			DateTime startTime = DateTime.UtcNow;
			bool bShowErrorIfUnsuccessful = false;
			while (true)
			{
				if ((DateTime.UtcNow.Ticks - startTime.Ticks) >= (10000 * 1000 * 5)) // wait 5 seconds
				{
					bShowErrorIfUnsuccessful = true;
				}

				try
				{
					this.LoadLibrary(managedLib, path, null, false);

					var msg = new LibraryReloadedMessage(managedLib.DisplayName);
					APEnvironment.MessageStorage.AddMessage(LibManObjectMessageCategory.Singleton, msg);
					break;
				}
				catch
				{
					if (bShowErrorIfUnsuccessful)
					{
						throw;
					}
				}

				Application.DoEvents();
			}
		}
		/// <summary>
		/// Covers only projects that provide a language model, leaving compiled libraries out.
		/// </summary>
		private void UpdateLanguageModelOfAllLibraryManagers()
		{
			UpdateLanguageModelOfAllLibraryManagers(false);
		}

		/// <summary>
		/// With false, only projects with the ProvidesLanguageModel attribute are updated; with
		/// true, every open project is.
		/// </summary>
		internal static void UpdateLanguageModelOfAllLibraryManagers(bool bIncludingCompiledLibries)
		{
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				if (project.HasAttribute(ProjectAttributes.ProvidesLanguageModel) || bIncludingCompiledLibries)
				{
					UpdateLanguageModelOfAllLibraryManagers(project.Handle, bIncludingCompiledLibries);
				}
			}
		}

		/// <summary>
		/// Including compiled libraries with compiler 3.4.1 or later puts managers that are
		/// themselves language-model providers directly, and skips managers that are not. In every
		/// other case the engine updates the language model for each manager.
		/// </summary>
		private static void UpdateLanguageModelOfAllLibraryManagers(int nProjectHandle, bool bIncludingCompiledLibries)
		{
			IList<Guid> libManObjects = MetaObjectSearchingService.GetAllLibManObjects(nProjectHandle);
			Debug.Assert(libManObjects != null);
			foreach (Guid objectGuid in libManObjects)
			{
				if (bIncludingCompiledLibries && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
				{
					IMetaObjectStub mosLMO = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
					Debug.Assert(mosLMO != null);
					if (typeof(ILanguageModelProvider).IsAssignableFrom(mosLMO.ObjectType))
					{
						IMetaObject miom = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
						Debug.Assert(miom != null);
						if (miom.Object is ILanguageModelProvider)
						{
							ILanguageModelProvider lmp = miom.Object as ILanguageModelProvider;
							Debug.Assert(lmp != null);
							APEnvironment.LanguageModelMgr.PutLanguageModel(lmp, true);
						}
					}
				}
				else
				{
					APEnvironment.Engine.UpdateLanguageModel(nProjectHandle, objectGuid);
				}
			}
		}

		/// <summary>
		/// Checks every item of every library manager in all open projects and raises
		/// content-changed on those whose path equals the given path, ignoring case.
		/// </summary>
		private static void RaiseContentChangedEventsIfNecessary(string path)
		{
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				IList<Guid> libManObjects = MetaObjectSearchingService.GetAllLibManObjects(project.Handle);
				Debug.Assert(libManObjects != null);
				foreach (Guid objectGuid in libManObjects)
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, objectGuid);
					Debug.Assert(mo != null);
					ILibManObject lmo = mo.Object as ILibManObject;
					if (lmo != null)
					{
						ILibManItem[] libManItems = lmo.GetAllLibraries(true);
						Debug.Assert(libManItems != null);
						foreach (ILibManItem lmi in libManItems)
						{
							AbstractLibManItem alm = lmi as AbstractLibManItem;
							if (alm != null && string.Equals(alm.GetPath(null), path, StringComparison.OrdinalIgnoreCase))
							{
								alm.RaiseContentChanged();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps open projects by id, ignoring case, then checks every item of every manager in all
		/// open projects. An item matches when its library's dongle licence has the given product
		/// code and either the main firm code or one of the alternatives. Matching items are
		/// collected, with duplicates across managers, and the library project whose id equals the
		/// library's display name is added once per handle.
		/// </summary>
		private static void CollectLicensedLibraries(ILibraryResolutionContext ctx, uint firmCode, IEnumerable<uint> alternativeFirmCodes, uint productCode, out ICollection<ILibManItem> libManItems, out ICollection<IProject> projects)
		{
			LList<ILibManItem> items = new LList<ILibManItem>();
			LDictionary<int, IProject> uniqueProjects = new LDictionary<int, IProject>();
			LDictionary<string, IProject> projectsByLib = new LDictionary<string, IProject>(StringComparer.InvariantCultureIgnoreCase);

			foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
			{
				projectsByLib[proj.Id] = proj;
			}

			foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
			{
				IList<Guid> libManObjects = MetaObjectSearchingService.GetAllLibManObjects(proj.Handle);
				Debug.Assert(libManObjects != null);
				foreach (Guid objectGuid in libManObjects)
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(proj.Handle, objectGuid);
					Debug.Assert(mo != null);
					ILibManObject lmo = mo.Object as ILibManObject;
					if (lmo != null)
					{
						ILibManItem[] libManItems2 = lmo.GetAllLibraries(true);
						Debug.Assert(libManItems2 != null);
						foreach (ILibManItem lmi in libManItems2)
						{
							IManagedLibrary managedLib;
							if (lmi is IManagedLibManItem2)
							{
								managedLib = ((IManagedLibManItem2)lmi).GetManagedLibrary(ctx);
							}
							else if (lmi is IManagedLibManItem)
							{
								managedLib = ((IManagedLibManItem)lmi).ManagedLibrary;
							}
							else if (lmi is IPlaceholderLibManItem)
							{
								managedLib = ((IPlaceholderLibManItem)lmi).EffectiveResolution;
							}
							else
							{
								managedLib = null;
							}

							var licInfo = (managedLib as IManagedLibrary5)?.RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo;
							if (licInfo != null)
							{
								if ((firmCode == licInfo.FirmCode || alternativeFirmCodes.Contains(licInfo.FirmCode)) && productCode == licInfo.ProductCode)
								{
									items.Add(lmi);
									IProject proj2;
									projectsByLib.TryGetValue(managedLib.DisplayName, out proj2);
									if (proj2 != null)
									{
										uniqueProjects[proj2.Handle] = proj2;
									}
								}
							}
						}
					}
				}
			}

			libManItems = items;
			projects = uniqueProjects.Values;
		}

		/// <summary>
		/// Null input, an unparsable name or an exception all return false. The version is returned
		/// as its string form, or null when none was parsed.
		/// </summary>
		public bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany)
		{
			stTitle = null;
			stVersion = null;
			stCompany = null;

			if (stDisplayName == null)
			{
				return false;
			}

			try
			{
				AbstractVersion dummy;
				bool vRet = Common.ParseDisplayName(stDisplayName, out stTitle, out dummy, out stCompany);
				stVersion = (dummy != null) ? dummy.ToString() : null;
				return vRet;
			}
			catch
			{
				return false;
			}
		}

		public string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany)
		{
			return this.GetReferencedLibraries(nProjectHandle, applicationObjectGuid, stTitle, stCompany, false, false);
		}

		/// <summary>
		/// Without a library manager the result is empty, and none is created. A managed item
		/// contributes its name, or the resolved display name when bDoResolution is set and the
		/// library is found. A placeholder item contributes only with bDoResolution and an
		/// effective resolution. Title and company must match exactly (case-sensitive), and null
		/// matches anything.
		/// </summary>
		public string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution)
		{
			LList<string> list = new LList<string>();

			ILibraryResolutionContext ctx = CreateResolutionContext();

			// find librry manager
			Guid libManGuid = (applicationObjectGuid == Guid.Empty) ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
			if (libManGuid != Guid.Empty)
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, libManGuid);
				ILibManObject lm = (mo.Object as ILibManObject);
				if (lm != null)
				{
					ILibManItem[] libManItems = lm.GetAllLibraries(bRecursive);
					if (libManItems != null)
					{
						// for each library item
						foreach (ILibManItem lmi in libManItems)
						{
							string stLibName = null;

							// check if they are libraries or placeholders
							if (lmi is IManagedLibManItem)
							{
								// get library infos from item
								stLibName = lmi.Name;

								// find library to check if try resolved name is requested
								IManagedLibrary managedLib;
								if (lmi is IManagedLibManItem2)
								{
									managedLib = ((IManagedLibManItem2)lmi).GetManagedLibrary(ctx);
								}
								else
								{
									managedLib = ((IManagedLibManItem)lmi).ManagedLibrary;
								}

								if (bDoResolution && (managedLib != null))
								{
									// library found, get try resolved name
									stLibName = managedLib.DisplayName;
								}
							}
							else if (bDoResolution && lmi is IPlaceholderLibManItem)
							{
								IManagedLibrary resolvedPLaceholderLib = ((IPlaceholderLibManItem)lmi).EffectiveResolution;
								if (resolvedPLaceholderLib != null)
								{
									stLibName = resolvedPLaceholderLib.DisplayName;
								}
							}

							if (stLibName != null)
							{
								// parse display name
								string stDisplayLibName;
								AbstractVersion libVersion;
								string stDisplayLibCompany;
								Common.ParseDisplayName(stLibName, out stDisplayLibName, out libVersion, out stDisplayLibCompany);

								// match title?
								if ((stTitle == null) || (stDisplayLibName == stTitle))
								{
									// match company?
									if ((stCompany == null) || (stDisplayLibCompany == stCompany))
									{
										list.Add(stLibName);
									}
								}
							}
						}
					}
				}
			}

			return list.ToArray();
		}

		/// <summary>
		/// Creates a library manager if there is none. Optionally prompts, and Cancel returns
		/// false. The old item's SystemLibrary flag carries over, and true is used when the old
		/// item does not exist. The old item is removed, and the new library is added through
		/// LoadLibrary.
		/// </summary>
		public bool ReplaceLibrary(int nProjectHandle, Guid applicationObjectGuid, string stDisplayNameExisting, string stDisplayNameNew, bool bPromptUser)
		{
			Guid libManObjectGuid = (applicationObjectGuid == Guid.Empty) ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
			if (libManObjectGuid == Guid.Empty)
			{
				libManObjectGuid = CreateAndAddNewLibManObjectToApp(nProjectHandle, applicationObjectGuid);
			}

			ILibManItem lmiOld = FindLibraryInLibMan(nProjectHandle, libManObjectGuid, stDisplayNameExisting, false);

			bool bIsSystemLibrary = true;
			if (lmiOld != null)
			{
				if (bPromptUser)
				{
					string stMsgPattern = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PromptReplaceLibrary");
					// The prompt shows "n.a." as the application name for the top-level manager.
					string stApplicationName = (applicationObjectGuid == Guid.Empty) ? "n.a." : APEnvironment.ObjectMgr.GetFullName(nProjectHandle, applicationObjectGuid);
					string stMessage = String.Format(stMsgPattern, stDisplayNameExisting, stDisplayNameNew, stApplicationName);

					if (APEnvironment.MessageService.Prompt(stMessage, PromptChoice.OkCancel, PromptResult.OK, "PromptReplaceLibrary", stDisplayNameExisting, stDisplayNameNew, stApplicationName) == PromptResult.Cancel)
					{
						return false;
					}
				}

				bIsSystemLibrary = lmiOld.SystemLibrary;
				UnloadSystemLibrary(stDisplayNameExisting, nProjectHandle, applicationObjectGuid);
			}
			LoadLibrary(stDisplayNameNew, nProjectHandle, applicationObjectGuid, bIsSystemLibrary);

			return true;
		}

		/// <summary>
		/// Adds a new LibManObject named "Library Manager" with a fresh GUID under the given parent
		/// and returns the GUID of the added object.
		/// </summary>
		private static Guid CreateAndAddNewLibManObjectToApp(int nProjectHandle, Guid applicationObjectGuid)
		{
			ILibManObject newLibMan = new LibManObject();
			return APEnvironment.ObjectMgr.AddObject(nProjectHandle, applicationObjectGuid, Guid.NewGuid(), newLibMan, "Library Manager", -1);
		}

		public string LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary)
		{
			return LoadPlaceholderLibrary(stPlaceholderName, stDefaultResolution, nProjectHandle, applicationObjectGuid, resolverGuid, bSystemLibrary, false);
		}

		public string LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary, bool bLinkAll)
		{
			return LoadPlaceholderLibraryInternal(stPlaceholderName, stDefaultResolution, nProjectHandle, applicationObjectGuid, resolverGuid, CreateELoadLibraryParameters(bSystemLibrary, bLinkAll));
		}

		/// <summary>
		/// An existing placeholder item is loaded and its resolved display name returned; if it
		/// stays unresolved, null is returned and nothing changes. A new item requires
		/// ILibManObject3 and, for a non-empty resolver or a system flag, the matching item
		/// interfaces. It is then set up, added, loaded and committed. The return value is computed
		/// before the finally block commits, and with compiler 3.5.12 or later the unbound
		/// placeholders below the item are resolved before the caller gets the value.
		/// </summary>
		internal string LoadPlaceholderLibraryInternal(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, ELoadLibraryParameters eLLParameters)
		{
			bool bSystemLibrary = (eLLParameters & ELoadLibraryParameters.SystemLibrary) != 0;

			Guid libManObjectGuid = (applicationObjectGuid == Guid.Empty) ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
			if (libManObjectGuid == Guid.Empty)
			{
				libManObjectGuid = CreateAndAddNewLibManObjectToApp(nProjectHandle, applicationObjectGuid);
			}

			IPlaceholderLibManItem lmi = Common.FindPlaceholderLibraryInLibMan(nProjectHandle, libManObjectGuid, stPlaceholderName, resolverGuid);
			if (lmi != null)
			{
				// Load failures of an existing item are ignored here; they show up as a missing
				// effective resolution.
				if (lmi is AbstractLibManItem)
				{
					((AbstractLibManItem)lmi).TryLoad();
				}
				else
				{
					try
					{
						lmi.Load();
					}
					catch
					{
					}
				}
			}

			if (lmi != null && lmi.EffectiveResolution != null)
			{
				// already load
				return lmi.EffectiveResolution.DisplayName;
			}
			else
			{
				IMetaObject miom = null;
				if (lmi == null)
				{
					try
					{
						miom = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, libManObjectGuid);
						Debug.Assert(miom != null);

						ILibManObject3 lmo = miom.Object as ILibManObject3;
						if (lmo == null)
						{
							throw new NotSupportedException("This method requires ILibManObject3.");
						}

						lmi = (lmo.CreatePlaceholderLibManItem(stPlaceholderName, stDefaultResolution, -1)) as IPlaceholderLibManItem;
						if (lmi != null)
						{
							if (lmi is IPlaceholderLibManItem2)
							{
								((IPlaceholderLibManItem2)lmi).ResolverGuid = resolverGuid;
							}
							else if (resolverGuid != Guid.Empty)
							{
								throw new NotSupportedException("Specifying a resolver GUID requires at least IPlaceholderLibManItem2.");
							}

							if (lmi is IExtendedLibManItemAttributes2)
							{
								((IExtendedLibManItemAttributes2)lmi).SystemLibrary = bSystemLibrary;
							}
							else if (bSystemLibrary)
							{
								throw new NotSupportedException("Adding a placeholder as system library requires at least IPlaceholderLibManItem2.");
							}

							lmi.DefaultResolution = stDefaultResolution;
							AddLibManItemToLibManObject(lmi, lmo, eLLParameters);

							AbstractLibManItem alm = lmi as AbstractLibManItem;
							if (alm == null)
							{
								try
								{
									lmi.Load();
								}
								catch
								{
								}
							}
							else
							{
								alm.TryLoad();
								alm.LinkAllContent = (eLLParameters & ELoadLibraryParameters.LinkAllContent) != 0;
							}

							return lmi.EffectiveResolution?.DisplayName;
						}
					}
					finally
					{
						if (miom != null)
						{
							APEnvironment.ObjectMgr.SetObject(miom, true, null);

							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
							{
								lmi = Common.FindPlaceholderLibraryInLibMan(nProjectHandle, libManObjectGuid, stPlaceholderName, resolverGuid);
								if (lmi != null)
								{
									this.ResolveUnboundPlaceholdersRecursively(nProjectHandle, libManObjectGuid, lmi, null);
								}
							}
						}
					}
				}
			}

			return null;
		}

		public string LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid)
		{
			return this.LoadPlaceholderLibrary(stPlaceholderName, stDefaultResolution, nProjectHandle, applicationObjectGuid, resolverGuid, true, false);
		}

		/// <summary>
		/// Removes the placeholder item. Unlike UnloadSystemLibrary, this does not clean up
		/// placeholder redirections.
		/// </summary>
		public void UnloadSystemPlaceholderLibrary(string stPlaceholderName, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid)
		{
			Guid libManObjectGuid = (applicationObjectGuid == Guid.Empty) ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
			if (libManObjectGuid == Guid.Empty)
			{
				return;
			}

			ILibManItem lmi = Common.FindPlaceholderLibraryInLibMan(nProjectHandle, libManObjectGuid, stPlaceholderName, resolverGuid);
			if (lmi == null)
			{
				return;
			}

			IMetaObject miom = null;
			try
			{
				miom = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, libManObjectGuid);
				Debug.Assert(miom != null);

				ILibManObject lmo = miom.Object as ILibManObject;
				Debug.Assert(lmo != null);

				lmo.Remove(lmi);
			}
			finally
			{
				if (miom != null)
				{
					APEnvironment.ObjectMgr.SetObject(miom, true, null);
				}
			}
		}

		/// <summary>
		/// Resolves unbound placeholders for each direct item of the manager, reloads any open
		/// editors of that manager so they show the result, closes libraries that are no longer
		/// needed, and updates the project language model for the manager. Without a manager
		/// nothing happens.
		/// </summary>
		public void ResolveAllLibraries(int nProjectHandle, Guid applicationObjectGuid)
		{
			Guid libManObjectGuid = (applicationObjectGuid == Guid.Empty) ? GetTopLevelLibMan(nProjectHandle) : GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
			if (libManObjectGuid != Guid.Empty)
			{
				IMetaObject miom = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, libManObjectGuid);

				ILibManItem[] lmis = (miom.Object as ILibManObject).GetAllLibraries(false);
				foreach (ILibManItem lmi in lmis)
				{
					this.ResolveUnboundPlaceholdersRecursively(nProjectHandle, libManObjectGuid, lmi, null);
				}

				if (APEnvironment.Engine.Frame != null)
				{
					foreach (IEditorView editorView in APEnvironment.Engine.Frame.GetEditorViews(nProjectHandle, libManObjectGuid))
					{
						editorView.Editor.Reload();
					}
				}

				CloseUnusedLibraryProjects(nProjectHandle);
				APEnvironment.ProjectLanguageModel.UpdateLanguageModel(miom, false);
			}
		}

		/// <summary>
		/// Ensures a primary project exists, creating a temporary one in a new directory when
		/// needed, and counts uses while that temporary project is primary. The library is copied
		/// into its own temporary directory and the copy is loaded with its language model right
		/// away. The returned id is "&lt;TEMPORARY&gt;:" plus the copy's path, which
		/// UnloadTemporaryLibrary parses. A not-verified library is still returned; other load
		/// exceptions propagate.
		/// </summary>
		public string LoadTemporaryLibrary(IManagedLibrary library, string stPath, out IFileReference fr)
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				// The temporary project path has the form temp directory, then a new GUID folder,
				// then a new GUID file name with the ".project" extension.
				_stTemporaryPrimaryProjectPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), Path.ChangeExtension(Guid.NewGuid().ToString(), ".project"));
				APEnvironment.Engine.Projects.CreateProject(Path.GetDirectoryName(_stTemporaryPrimaryProjectPath), Path.GetFileName(_stTemporaryPrimaryProjectPath), new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly });
			}
			Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
			if (APEnvironment.Engine.Projects.PrimaryProject.Path == _stTemporaryPrimaryProjectPath)
			{
				this._nTemporaryPrimaryProjectRefCount++;
			}

			string stTempFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			string stPath2 = Path.Combine(stTempFilePath, Path.GetFileName(stPath));
			// The file is copied only if AuthFile reports that it exists; otherwise the load below
			// is attempted on the non-existent copy path.
			if (AuthFile.Exists(stPath))
			{
				Directory.CreateDirectory(stTempFilePath);
				AuthFile.Copy(stPath, stPath2, true);
			}
			string result = "<TEMPORARY>:" + stPath2;
			try
			{
				this.LoadLibrary(library, stPath2, result, true);
			}
			catch (ManagedLibraryNotVerifiedException)
			{
			}

			fr = this.GetFileReference(stPath2);
			return result;
		}

		/// <summary>
		/// Example: two temporary loads with no primary project raise the count to 2. The first
		/// unload lowers it to 1 and the project stays open; the second lowers it to 0, closes the
		/// project, deletes its directory and resets the state. An id without the
		/// "&lt;TEMPORARY&gt;:" prefix throws ArgumentException.
		/// </summary>
		public void UnloadTemporaryLibrary(string stTemporaryLibraryId)
		{
			if (stTemporaryLibraryId == null)
			{
				throw new ArgumentNullException("stTemporaryLibraryId");
			}

			if (!stTemporaryLibraryId.StartsWith("<TEMPORARY>:"))
			{
				throw new ArgumentException("The specified library ID was not created by a call to LoadTemporaryLibrary().");
			}

			string stPath = stTemporaryLibraryId.Substring("<TEMPORARY>:".Length);
			this.UnloadLibrary(stPath);

			try
			{
				// The copy's own temporary directory is deleted, and an already missing directory
				// is ignored.
				AbstractFileBasedManagedLibraryRepository.DeleteDirectory(Path.GetDirectoryName(stPath));
			}
			catch (DirectoryNotFoundException)
			{
			}

			if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Path == _stTemporaryPrimaryProjectPath)
			{
				this._nTemporaryPrimaryProjectRefCount--;
				if (this._nTemporaryPrimaryProjectRefCount <= 0)
				{
					APEnvironment.Engine.Projects.PrimaryProject.Close();
					AbstractFileBasedManagedLibraryRepository.DeleteDirectory(Path.GetDirectoryName(_stTemporaryPrimaryProjectPath));
					this._stTemporaryPrimaryProjectPath = null;
					this._nTemporaryPrimaryProjectRefCount = 0;
				}
			}
		}

		public string LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bLinkAll)
		{
			return LoadPlaceholderLibrary(stPlaceholderName, stDefaultResolution, nProjectHandle, applicationObjectGuid, resolverGuid, true, bLinkAll);
		}

		/// <summary>
		/// Works only for managers of the primary project. Their resolved library display names are
		/// collected recursively and keyed by the manager's parent object. An event is queued even
		/// when nothing changed. Example: old {A,B} and new {B,C} give added [C], removed [A] and
		/// current [B,C].
		/// </summary>
		internal void UpdateLibrariesPerApplication(ILibraryResolutionContext ctx, ILibManObject lmo)
		{
			IMetaObjectStub mos = lmo?.MetaObject;
			if (mos == null)
			{
				return;
			}

			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				return;
			}

			int projectHandle = mos.ProjectHandle;
			if (projectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
			{
				return;
			}

			Guid appObjectGuid = mos.ParentObjectGuid;
			HashSet<string> newSet = new HashSet<string>();
			foreach (ILibManItem lmi in lmo.GetAllLibraries(/* bRecursive */ true))
			{
				string name;
				if (lmi is IManagedLibManItem2 && ((IManagedLibManItem2)lmi).GetManagedLibrary(ctx) != null)
				{
					name = ((IManagedLibManItem2)lmi).GetManagedLibrary(ctx).DisplayName;
				}
				else if (lmi is IManagedLibManItem && ((IManagedLibManItem)lmi).ManagedLibrary != null)
				{
					name = ((IManagedLibManItem)lmi).ManagedLibrary.DisplayName;
				}
				else if (lmi is IPlaceholderLibManItem && ((IPlaceholderLibManItem)lmi).EffectiveResolution != null)
				{
					name = ((IPlaceholderLibManItem)lmi).EffectiveResolution.DisplayName;
				}
				else
				{
					name = null;
				}

				if (name != null)
				{
					newSet.Add(name);
				}
			}

			IEnumerable<string> oldSet;
			// The first call for an application has no old set, so every library in the new set
			// counts as added.
			this._librariesPerApplication.TryGetValue(appObjectGuid, out oldSet);
			if (oldSet == null)
			{
				oldSet = new HashSet<string>();
			}

			this._librariesPerApplication[appObjectGuid] = newSet;

			string[] addedLibraries = newSet.Where(lib => !oldSet.Contains(lib)).ToArray();
			string[] removedLibraries = oldSet.Where(lib => !newSet.Contains(lib)).ToArray();
			var evArgs = new LibrarySetChangedEventArgs(projectHandle, appObjectGuid, addedLibraries, removedLibraries, this._librariesPerApplication[appObjectGuid].ToArray());

			this._pendingLibrarySetChangeEvents.Enqueue(evArgs);
		}

		/// <summary>
		/// Forgets the application's set and queues an event that removes every library it held.
		/// Nothing is queued when no set was known or it was empty.
		/// </summary>
		private void RemoveLibrariesPerApplication(Int32 projectHandle, Guid appObjectGuid)
		{
			IEnumerable<string> oldSet;
			this._librariesPerApplication.TryGetValue(appObjectGuid, out oldSet);
			this._librariesPerApplication.Remove(appObjectGuid);

			if (oldSet == null)
			{
				return;
			}

			string[] removedLibraries = oldSet as string[] ?? oldSet.ToArray();
			if (!removedLibraries.Any())
			{
				return;
			}

			var evArgs = new LibrarySetChangedEventArgs(projectHandle, appObjectGuid, new string[] { }, removedLibraries.ToArray(), new string[] { });
			this._pendingLibrarySetChangeEvents.Enqueue(evArgs);
		}

		public event System.EventHandler<LibrarySetChangedEventArgs> LibrarySetChanged;

		/// <summary>
		/// The collector is reset before subscribers run, so its state reflects the new library
		/// set.
		/// </summary>
		protected virtual void OnLibrarySetChanged(LibrarySetChangedEventArgs e)
		{
			this._unavailableLibsCollector.Reset();

			this.LibrarySetChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Folds queued events into one per (project handle, application) key. The result holds the
		/// net additions and removals, and the current library list comes from the newest event.
		/// </summary>
		private class LibSetChangeEventMerger
		{
			private readonly LDictionary<Tuple<int, Guid>, LibrarySetChangedEventArgs> m_dict;

			public LibSetChangeEventMerger()
			{
				m_dict = new LDictionary<Tuple<int, Guid>, LibrarySetChangedEventArgs>();
			}

			public void Add(LibrarySetChangedEventArgs evArgs)
			{
				Tuple<int, Guid> key = new Tuple<int, Guid>(evArgs.ProjectHandle, evArgs.AppObjectGuid);

				LibrarySetChangedEventArgs storedEvArgs;
				if (m_dict.TryGetValue(key, out storedEvArgs))
				{
					m_dict[key] = Merge(storedEvArgs, evArgs);
				}
				else
				{
					m_dict.Add(key, evArgs);
				}
			}

			public IEnumerable<LibrarySetChangedEventArgs> GetMergedArgs()
			{
				return m_dict.Values;
			}

			/// <summary>
			/// Additions cancel earlier removals and removals cancel earlier additions. Example:
			/// old event added {A}, removed {B}; new event added {B,C}, removed {A,D}. B cancels
			/// the removal, C is added, A cancels the addition and D is removed, giving added {C}
			/// and removed {D}.
			/// </summary>
			private static LibrarySetChangedEventArgs Merge(LibrarySetChangedEventArgs evArgsOld, LibrarySetChangedEventArgs evArgsNew)
			{
				Debug.Assert(evArgsOld.ProjectHandle == evArgsNew.ProjectHandle && evArgsOld.AppObjectGuid == evArgsNew.AppObjectGuid);

				LHashSet<string> addedLibraries = new LHashSet<string>(evArgsOld.AddedLibraries);
				LHashSet<string> removedLibraries = new LHashSet<string>(evArgsOld.RemovedLibraries);

				foreach (string addedLib in evArgsNew.AddedLibraries)
				{
					Debug.Assert(!addedLibraries.Contains(addedLib));

					if (!removedLibraries.Remove(addedLib))
					{
						// not a removed library, just add it
						addedLibraries.Add(addedLib);
					}
				}

				foreach (string removedLib in evArgsNew.RemovedLibraries)
				{
					Debug.Assert(!removedLibraries.Contains(removedLib));

					if (!addedLibraries.Remove(removedLib))
					{
						// not an added library, just add it
						removedLibraries.Add(removedLib);
					}
				}

				return new LibrarySetChangedEventArgs(evArgsOld.ProjectHandle, evArgsOld.AppObjectGuid, addedLibraries.ToArr(), removedLibraries.ToArr(), evArgsNew.CurrentlyUsedLibraries);
			}
		}

		#region ILibraryLoader 5 Members

		/// <summary>
		/// Uses the same choice of auxiliary entry as ProvideLanguageModelForCompiledLibrary, with
		/// the project id as the name in licensing errors. Any failure, including a missing licence
		/// or an unknown handle, returns null.
		/// </summary>
		public Stream GetLanguageModelStreamOfCompiledLibrary(int projectHandle)
		{
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
			if (project == null)
			{
				return null;
			}

			try
			{
				String auxName = "__languagemodel.auxiliary";
				if (CompiledLibrarySupportsLateLoadingOfParseTree(project.Handle))
				{
					auxName = "__languagemodel2.auxiliary";
				}

				return GetLmmStream(projectHandle, project.Id, Path.GetFileNameWithoutExtension(auxName));
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Reads the per-object entry named from the object GUID with the ".ilm" suffix, decrypting
		/// it like the model. Any failure returns null.
		/// </summary>
		public Stream GetParseTreeStreamOfCompiledLibraryPOU(int projectHandle, Guid objectGuid)
		{
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
			if (project == null)
			{
				return null;
			}

			try
			{
				return GetLmmStream(projectHandle, project.Id, String.Format("{0}.ilm", objectGuid));
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Late loading of parse trees is indicated by the presence of the "__languagemodel2"
		/// auxiliary entry.
		/// </summary>
		public bool CompiledLibrarySupportsLateLoadingOfParseTree(int projectHandle)
		{
			return APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, Path.GetFileNameWithoutExtension("__languagemodel2.auxiliary"));
		}

		#endregion
		#region ILibraryLoader 6 Members

		/// <summary>
		/// Returns a new context on every call; the loader keeps none itself.
		/// </summary>
		public ILibraryResolutionContext CreateResolutionContext()
		{
			return new LibraryResolutionContext();
		}

		public string ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool hasBeenRedirected)
		{
			string resultWithPreservedAsterisk;
			return ResolvePlaceholderLibrary(projectHandle, appObjectGuid, placeholderName, defaultResolution, considerRedirection, resolverGuid, out resolutionInfo, out hasBeenRedirected, out resultWithPreservedAsterisk);
		}

		/// <summary>
		/// Dispatches by resolver capability. Device-aware resolvers get the target settings of the
		/// device above the application (null when there is none); other resolvers get only the
		/// application. For any resolver except the mapping resolver, a non-empty result is then
		/// passed through the mapping resolver, whose non-null info replaces resolutionInfo. The
		/// preserved result prefers a wildcard result from a v4 resolver. An exception yields null
		/// for both results.
		/// </summary>
		public string ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName, string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool hasBeenRedirected, out string resultWithPreservedAsterisk)
		{
			resolutionInfo = Strings.ResolutionInfoUnknown;
			hasBeenRedirected = false;
			String resultPossiblyWithWildcard = null;

			try
			{
				string boundResolverResult;

				var resolver = Common.GetResolver(resolverGuid);
				if (resolver is ILibraryPlaceholderResolution)
				{
					var devIdent = Common.GetDeviceIdentification(Common.GetParentDeviceObject(projectHandle, appObjectGuid));
					var tgtSettings = devIdent != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent) : null;

					if (resolver is ILibraryPlaceholderResolution4)
					{
						boundResolverResult = ((ILibraryPlaceholderResolution4)resolver).ResolvePlaceholder(tgtSettings, appObjectGuid, placeholderName, defaultResolution, considerRedirection, out _, out resolutionInfo, out hasBeenRedirected, out resultPossiblyWithWildcard);
					}
					else if (resolver is ILibraryPlaceholderResolution3)
					{
						boundResolverResult = ((ILibraryPlaceholderResolution3)resolver).ResolvePlaceholder(tgtSettings, appObjectGuid, placeholderName, defaultResolution, considerRedirection, out _, out resolutionInfo, out hasBeenRedirected);
					}
					else
					{
						boundResolverResult = ((ILibraryPlaceholderResolution)resolver).ResolvePlaceholder(tgtSettings, placeholderName, defaultResolution, out _);
					}
				}
				else if (resolver is ILibraryPlaceholderResolutionEx)
				{
					if (resolver is ILibraryPlaceholderResolutionEx2)
					{
						boundResolverResult = ((ILibraryPlaceholderResolutionEx2)resolver).ResolvePlaceholder(appObjectGuid, placeholderName, defaultResolution, out _, out resolutionInfo);
					}
					else
					{
						boundResolverResult = ((ILibraryPlaceholderResolutionEx)resolver).ResolvePlaceholder(appObjectGuid, placeholderName, defaultResolution, out _);
					}
				}
				else
				{
					boundResolverResult = null;
				}

				if (resolverGuid != MappingResolution.TypeGuid && !String.IsNullOrEmpty(boundResolverResult))
				{
					ILibraryPlaceholderResolutionEx resolverAfterPlaceholderResolution = Common.GetResolver(MappingResolution.TypeGuid) as ILibraryPlaceholderResolutionEx;
					Debug.Assert(resolverAfterPlaceholderResolution != null);

					if (resolverAfterPlaceholderResolution is ILibraryPlaceholderResolutionEx2 resolverAfterResolutionEx2)
					{
						boundResolverResult = resolverAfterResolutionEx2.ResolvePlaceholder(appObjectGuid, boundResolverResult, boundResolverResult, out _, out string resolutionInfoStrong);
						if (resolutionInfoStrong != null)
							resolutionInfo = resolutionInfoStrong;
					}
					else
					{
						boundResolverResult = resolverAfterPlaceholderResolution.ResolvePlaceholder(appObjectGuid, boundResolverResult, boundResolverResult, out _);
					}
				}

				resultWithPreservedAsterisk = resultPossiblyWithWildcard ?? boundResolverResult;

				return boundResolverResult;
			}
			catch
			{
				resultWithPreservedAsterisk = null;
				return null;
			}
		}

		/// <summary>
		/// Only ILibraryPlaceholderResolution4 resolvers can answer; any other resolver, or an
		/// exception, gives false.
		/// </summary>
		public bool IsDevicePlaceholder(int projectHandle, Guid appObjectGuid, string placeholderName, Guid resolverGuid)
		{
			try
			{
				var resolver = Common.GetResolver(resolverGuid) as ILibraryPlaceholderResolution4;
				if (resolver != null)
				{
					var devIdent = Common.GetDeviceIdentification(Common.GetParentDeviceObject(projectHandle, appObjectGuid));
					var tgtSettings = devIdent != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent) : null;
					return resolver.IsDevicePlaceholder(tgtSettings, appObjectGuid, placeholderName);
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		public Guid DefaultPlaceholderResolverTypeGuid => PlaceholderResolution.TypeGuid;

		#endregion
		#region ILibraryLoader2 Members

		/// <summary>
		/// Figures out if a deviceobject / its targetsettings are available.
		/// If it is missing no compilation should be done but it is safe to create this device.
		/// </summary>
		internal static bool IsDeviceInstalled(IMetaObjectStub mosDevice)
		{
			// A null stub counts as not installed. A device without an identification counts as
			// installed; one whose identification finds no target settings, or only stub settings,
			// counts as not installed.
			if (mosDevice == null)
				return false;

			IDeviceIdentification devIdent = Common.GetDeviceIdentification(mosDevice);
			if (devIdent != null)
			{
				ITargetSettings tgtSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
				if (tgtSettings == null || tgtSettings is IStubTargetSettings)
					return false;
			}

			return true;
		}

		#endregion
		#region private helpers

		/// <summary>
		/// Called before the project is closed, so the count includes the project being unloaded.
		/// Example: two open projects with id "x" give a count of 2, and the model is kept.
		/// </summary>
		private static void RemoveLanguageModelOfProjectIfUnused(string projectId)
		{
			if (APEnvironment.Engine.Projects.Projects.Count(p => p.Id == projectId) <= 1)
			{
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfProject(projectId);
			}
		}

		/// <summary>
		/// Delegates to the unbound-placeholder service unchanged.
		/// </summary>
		public void ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, ILibManItem lmi, IList<string> filter)
		{
			APEnvironment.UnboundPlaceholderService.ResolveUnboundPlaceholdersRecursively(projectHandle, objectGuid, lmi, filter);
		}

		/// <summary>
		/// Delegates to the unbound-placeholder service and returns its result.
		/// </summary>
		public bool ProposeUnboundPlaceholderResolution(int projectHandle, Guid appObjectGuid, string placeholderName, string proposedResolution)
		{
			return APEnvironment.UnboundPlaceholderService.ProposeUnboundPlaceholderResolution(projectHandle, appObjectGuid, placeholderName, proposedResolution);
		}

		#endregion
	}
}
