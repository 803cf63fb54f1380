/*
 * Adds a library or placeholder reference to the library manager object of the primary project as
 * one test action step, and checks that step's configuration beforehand. Execute reads the
 * parameters and treats a name with a leading '#' as a placeholder. It then checks through the
 * managed library manager that the library exists in a repository, and creates and adds a new
 * item. The library manager object is handed back to the object manager in a finally block, with a
 * flag saying whether Add succeeded. ValidateConfiguration collects configuration messages without
 * running anything and relies on TestActionBase for the library name checks.
 */
namespace PELTELOR.ElreVia.TestDriverLibraries
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;
	using PELTELOR.ElreVia.TestManager;

	internal static class TestActionAddLibrary
	{
		#region Constants
		public const string VERB = "AddLibrary";

		public const string CFG_HIDE_REFERENCE = "HideReference";
		public const string CFG_PUBLISH_ALL_IEC_SYMBOLS = "PublishAllIECSymbols";
		public const string CFG_NAMESPACE = "Namespace";
		#endregion

		#region Methods
		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context) 
		{
			// The library name is mandatory, and a leading '#' after trimming marks a placeholder:
			// " #Foo" is a placeholder, while "Foo" is a managed library.
			var library = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_LIBRARY_NAME, true, inputArgs);
			bool bPlaceholder = library.Trim().StartsWith(TestActionBase.PLACEHOLDER_PREFIX);

			string version = null, company = null;
			// Version and company are read only for managed libraries. For placeholders they stay
			// null and the default resolution is read instead.
			if (!bPlaceholder)
			{
				// read required parameters, check types
				version = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_VERSION, true, inputArgs);
				company = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_COMPANY, true, inputArgs);
			}

			string resolution = null;
			if(bPlaceholder)
				resolution = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_DEFAULT_RESOLUTION, true, inputArgs);

			string libman = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_LIBMAN_PATH, true, inputArgs);
			string repositoryName = Helpers.Configuration.GetOptionalStringParameterValue(action, TestActionBase.CFG_REPOSITORY_NAME, inputArgs);

			bool bHide = Helpers.Configuration.GetBoolParameterValue(action, CFG_HIDE_REFERENCE, inputArgs);
			bool bPublish = Helpers.Configuration.GetBoolParameterValue(action, CFG_PUBLISH_ALL_IEC_SYMBOLS, inputArgs);
			string @namespace = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_NAMESPACE, inputArgs);

			// group company, title and version to display name
			string displayName = bPlaceholder ? resolution : Utilities.CreateDisplayName(company, library, version);

			// search primary project
			var proj = SystemInstances.Engine.Projects.PrimaryProject;
			// Without a primary project there is nothing to add to, so the action fails as a
			// precondition and not as a test failure.
			if (proj == null)
				throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);

			// check if library is installed
			var loader = ComponentManager.Singleton.TryCreateInstance<IManagedLibraryManager>(Guids.ManagedLibraryManager);
			if (loader == null)
				throw new TestPreconditionsException(Strings.Error_NoManagedLibraryManager);

			IManagedLibraryRepository repository = null;
			// With no repository name, FindLibrary searches all repositories and returns the one
			// holding the library through its out parameter. With a name, FindRepository throws if
			// that repository is missing, and GetLibrary looks only there. For placeholders,
			// displayName is the resolution, so it is the resolving library that must exist.
			if (String.IsNullOrWhiteSpace(repositoryName))
			{
				var foundLibrary = loader.FindLibrary(displayName, out repository);
				if (foundLibrary == null)
					throw new TestPreconditionsException(String.Format(Strings.Error_LibraryNotFound0, displayName));
			}
			else // check library is in library repository
			{
				repository = TestActionBase.FindRepository(loader, repositoryName);

				var foundLibrary = loader.GetLibrary(repository, displayName);
				if (foundLibrary == null)
					throw new TestPreconditionsException(String.Format(Strings.Error_Library0NotFoundInRepository1, displayName, repositoryName));
			}

			// The placeholder item is created under the name without its prefix, for example
			// "#Foo" becomes "Foo".
			if (bPlaceholder)
				library = library.Substring(1); // strip # prefix

			// LIB MANAGER
			ILibManObject libManObject = null;
			// Stays false unless Add returns normally, so the finally block reports the object as
			// unchanged after any failure.
			bool bModified = false;
			try
			{
				// Assigned before any check that can throw, so the finally block can still hand
				// the object back when the interface checks below fail.
				libManObject = Utilities.GetLibManObject(proj.Handle, libman, true);
				// Insert library into library manager
				var libManObject2 = libManObject as ILibManObject2;
				if (libManObject2 == null)
					throw new TestPreconditionsException(Strings.Error_NoILibManObject2);

				// ILibManObject3 is demanded only for placeholders, because managed libraries need
				// only ILibManObject2.
				var libManObject3 = libManObject as ILibManObject3;
				if (bPlaceholder && libManObject3 == null)
					throw new TestPreconditionsException(Strings.Error_LibraryManagerIsNotAnILibManObject3Instance);

				try
				{
					ILibManItem newItem;
					// Placeholder items take the stripped name and the resolution. Managed items
					// take the full display name built from company, title and version.
					if (bPlaceholder)
						newItem = libManObject3.CreatePlaceholderLibManItem(library, resolution, -1L);
					else
						newItem = libManObject2.CreateManagedLibManItem(displayName, -1L);

					// A null or empty namespace leaves the item's own namespace untouched.
					if(!String.IsNullOrEmpty(@namespace))
						newItem.Namespace = @namespace;

					// The extended attribute interface is required only when at least one flag is
					// set, so items lacking it still work when both are false. When one flag is
					// set, both properties are written and the other one gets false.
					if (bPublish || bHide)
					{
						var extItem = newItem as IExtendedLibManItemAttributes;
						if (extItem != null)
						{
							extItem.PublishSymbolsInContainer = bPublish;
							extItem.HideWhenReferencedAsDependency = bHide;
						}
						else
						{
							throw new TestFailedException(Strings.Error_AddLibrary_MissingInterface);
						}
					}

					// add
					libManObject2.Add(newItem);
					bModified = true;
				}
				catch (TestExecutionException)
				{
					// Exceptions of the test framework's own execution type pass through
					// unchanged. Any other exception from creating or adding the item is wrapped
					// as a test failure that carries its message.
					throw;
				}
				catch (Exception e)
				{
					throw new TestFailedException(String.Format(Strings.Error_AddLibrary, e.Message), e);
				}
			}
			finally
			{
				// The object is handed back only when it was opened for modification, and
				// bModified tells SetObject whether the addition took place.
				if (libManObject != null && libManObject.MetaObject != null && libManObject.MetaObject.IsToModify)
					SystemInstances.ObjectMgr.SetObject(libManObject.MetaObject, bModified, null);
			}
		}
		#endregion

		#region Validation
		/// <summary>
		/// Collects every problem instead of stopping at the first, so an empty list means the
		/// configuration is valid. DefaultResolution is required only when the library name is a
		/// placeholder.
		/// </summary>
		internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			var tHelper = Helpers.Configuration as ITestConfigurationHelper2;
			var messages = new List<IMessage>();
			IConfigurationMessage message;

			bool bPlaceholder;
			var coll = TestActionBase.ValidateLibraryFromConfig(action, out bPlaceholder);
			if (coll != null && coll.Count > 0)
				messages.AddRange(coll);

			// determine placeholder-specific parameters
			if (bPlaceholder)
			{
				if(!tHelper.ValidateStringParameterValue(action, TestActionBase.CFG_DEFAULT_RESOLUTION, true, out message))
					messages.Add(message);
			}

			// check other parameters
			if (!tHelper.ValidateStringParameterValue(action, TestActionBase.CFG_LIBMAN_PATH, true, out message))
				messages.Add(message);

			// Repository is validated with false, where required entries pass true, which matches
			// its optional read in Execute.
			if (!tHelper.ValidateStringParameterValue(action, TestActionBase.CFG_REPOSITORY_NAME, false, out message))
				messages.Add(message);

			if (!tHelper.ValidateBoolParameterValue(action, CFG_HIDE_REFERENCE, out message))
				messages.Add(message);

			if (!tHelper.ValidateBoolParameterValue(action, CFG_PUBLISH_ALL_IEC_SYMBOLS, out message))
				messages.Add(message);

			if (!tHelper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_NAMESPACE, out message))
				messages.Add(message);

			return messages;
		}
		#endregion

		#region Fields
		/// <summary>
		/// Describes each configuration entry this action reads, pairing each key with its
		/// localized description text.
		/// </summary>
		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =
		{
			Factories.ConfigEntry.CreateDescription(TestActionBase.CFG_LIBRARY_NAME, Strings.Description_CFG_LIBRARY_NAME),
			Factories.ConfigEntry.CreateDescription(TestActionBase.CFG_VERSION, Strings.Description_CFG_VERSION),
			Factories.ConfigEntry.CreateDescription(TestActionBase.CFG_COMPANY, Strings.Description_CFG_COMPANY),
			Factories.ConfigEntry.CreateDescription(TestActionBase.CFG_DEFAULT_RESOLUTION, Strings.Description_CFG_DEFAULT_RESOLUTION),
			
			Factories.ConfigEntry.CreateDescription(TestActionBase.CFG_LIBMAN_PATH, Strings.Description_CFG_LIBMAN_PATH),
			Factories.ConfigEntry.CreateDescription(TestActionBase.CFG_REPOSITORY_NAME, Strings.Description_CFG_REPOSITORY_NAME),
			Factories.ConfigEntry.CreateDescription(CFG_HIDE_REFERENCE, Strings.Description_CFG_HIDE_REFERENCE),
			Factories.ConfigEntry.CreateDescription(CFG_PUBLISH_ALL_IEC_SYMBOLS, Strings.Description_CFG_PUBLISH_ALL_IEC_SYMBOLS),
			Factories.ConfigEntry.CreateDescription(CFG_NAMESPACE, Strings.Description_CFG_NAMESPACE)
		};
		#endregion
	}
}
