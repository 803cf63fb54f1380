/*
 * Abstract base for the test actions: derived classes supply configuration entry descriptions,
 * editor pages, validation and execution. The base adds static helpers that build escaped HTML
 * definition-list fragments, describe a regex filter, reach the device repository and the managed
 * library manager through the ComponentManager singleton, and build predicates that match device
 * identifications.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverTestreport {
	internal abstract class TestActionBase {

		#region static
		#region declarations
		public const string CFG_PATH = "Path";
		public const string CFG_REGEX = "Regex";
		public const string CFG_DEPTH = "Depth";
		public const string CFG_ALTERNATIVES = "Alternatives";
		#endregion

		#region fields
		private static IManagedLibraryManager _libraryManager = null;
		#endregion

		#region properties
		public abstract ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions { get; }

		#endregion

		#region methods
		public abstract void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context);

		public abstract ICollection<IMessage> ValidateConfiguration(ITestAction action);

		public abstract ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action);

		/// <summary>
		/// Builds one HTML definition-list item with both parts escaped; concatenating with ""
		/// turns a null description into an empty string, e.g. ("Name", "a &amp; b") gives
		/// &lt;dt&gt;Name&lt;/dt&gt;&lt;dd&gt;a &amp;amp; b&lt;/dd&gt;.
		/// </summary>
		protected static string DefinitionList(string term, object description) {
			return string.Concat("<dt>", Quote(term), "</dt><dd>", Quote(("" + description).ToString()), "</dd>");
		}

		protected static string DefinitionList(string term, string pattern, params object[] args) {
			// The cast to object binds the call to the two-argument overload; passing the
			// formatted string directly would resolve back to this params overload and recurse.
			return DefinitionList(term, (object)string.Format(pattern, args));
		}

		protected static string Quote(string stOriginal) {
			// SecurityElement.Escape replaces <, >, &, quote and apostrophe with XML entities; the
			// "" prefix maps null to an empty result.
			return System.Security.SecurityElement.Escape("" + stOriginal);
		}

		protected static string GetRegExPrettyPrinted(string stRegEx) {
			if (string.IsNullOrEmpty(stRegEx)) {
				return Strings.FILTER_REGEX_NONE;
			}
			return string.Format(Strings.FILTER_REGEX_PRINTED, stRegEx);
		}
		protected static IDeviceRepository DeviceRepository {
			get {
				// Looked up anew on every access and not cached; its absence is reported as a
				// failed test precondition.
				IDeviceRepository deviceRepository = ComponentManager.Singleton.InstanceFactory.TryGetSystemInstance<IDeviceRepository>();
				if (deviceRepository == null) {
					throw new TestPreconditionsException(Strings.DEVICE_REPOSITORY_NEEDED);
				}
				return deviceRepository;
			}
		}

		protected static Predicate<IDeviceIdentification> CreateIdMatcher(IDeviceObject device) {
			// Type and Id are read once here to compare them afterwards against the given values.
			int wantedType = device.DeviceIdentification.Type;
			string wantedId = device.DeviceIdentification.Id;
			// is it a Module identification too?
			if (device.DeviceIdentification is IModuleIdentification) {
				string wantedModule = (device.DeviceIdentification as IModuleIdentification).ModuleId;
				return delegate (IDeviceIdentification id) {
					// Type and Id are relatively stabile. So we check it first.
					if (id.Type == wantedType && id.Id == wantedId) {
						// This query runs on every predicate call that passes the Type and Id
						// test, and throws through DeviceRepository when no repository is
						// available.
						foreach (IDeviceDescription desc in DeviceRepository.GetAllDevices(id)) {
							if (desc.DeviceIdentification.Id == wantedId
								&& desc.DeviceIdentification.Type == wantedType
								&& desc.DeviceIdentification is IModuleIdentification
								&& (desc.DeviceIdentification as IModuleIdentification).ModuleId == wantedModule) {
								return true;
							}
						}
					}
					return false;
				};
			}
			// no
			return delegate (IDeviceIdentification id) {
				return id.Type == wantedType && id.Id == wantedId;
			};
		}
		#endregion

		#endregion

		#region properties
		protected static IManagedLibraryManager LibraryManager {
			get {
				// Created lazily and cached in a static field shared by all derived actions; a
				// failed creation leaves the field null, so the next access tries again before
				// throwing.
				if (_libraryManager == null) {
					_libraryManager = ComponentManager.Singleton.TryCreateInstance<IManagedLibraryManager>(Guids.ManagedLibraryManager);
				}
				if (_libraryManager == null) {
					throw new System.InvalidOperationException(Strings.IMANAGED_LIBRARY_MANAGER_NEEDED);
				}
				return _libraryManager;
			}
		}
		#endregion
	}
}
