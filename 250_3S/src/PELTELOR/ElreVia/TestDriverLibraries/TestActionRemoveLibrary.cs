/*
 * Removes a library or placeholder reference from the primary project's library manager object as
 * a test action step. Execute reads the same name, version and company parameters as the add
 * action, finds the matching entry with TestActionBase.FindLibrary and removes it. The library
 * manager object is handed back to the object manager in a finally block. ValidateConfiguration
 * checks only the library name group and the library manager path.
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
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;

	internal static class TestActionRemoveLibrary
	{
		#region Constants
		public const string VERB = "RemoveLibrary";
		#endregion

		#region Methods
		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			// read required parameters, check types
			var library = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_LIBRARY_NAME, true, inputArgs);
			// For placeholders, version and company stay null, and FindLibrary does not read them
			// in that mode.
			bool bPlaceholder = library.Trim().StartsWith(TestActionBase.PLACEHOLDER_PREFIX);

			string version = null, company = null;
			if (!bPlaceholder)
			{
				version = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_VERSION, true, inputArgs);
				company = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_COMPANY, true, inputArgs);
			}

			string libman = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_LIBMAN_PATH, true, inputArgs);

			// search primary project
			var proj = SystemInstances.Engine.Projects.PrimaryProject;
			// A missing primary project is a precondition failure, raised before any library
			// manager object is opened.
			if (proj == null)
				throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);

			// SEARCH LIBRARY
			ILibManObject libManObject = null;
			try
			{
				// find library in library manager
				libManObject = Utilities.GetLibManObject(proj.Handle, libman, true);
				// FindLibrary throws a precondition exception when no entry matches, so Remove is
				// never reached without an item. A version of "*" or a constraint selects as
				// described in FindLibrary.
				var item = TestActionBase.FindLibrary(libManObject, company, library, version, Strings.Error_LibraryRemoveNotFound0);
				// remove
				libManObject.Remove(item);
				return;
			}
			catch (TestManagerException)
			{
				// TestManagerException instances pass through unchanged so their kind is kept, and
				// other errors become test failures carrying their message.
				throw;
			}
			catch (Exception e)
			{
				// fail test
				throw new TestFailedException(String.Format(Strings.Error_RemoveLibrary, e.Message), e);
			}
			finally
			{
				// Hands the object back marked as modified whenever it was opened for
				// modification.
				if (libManObject != null && libManObject.MetaObject != null && libManObject.MetaObject.IsToModify)
					SystemInstances.ObjectMgr.SetObject(libManObject.MetaObject, true, null);
			}
		}
		#endregion

		#region Validation
		/// <summary>
		/// Returns an empty list when the configuration is valid, and otherwise collects every
		/// problem found.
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

			// check other parameters
			if (!tHelper.ValidateStringParameterValue(action, TestActionBase.CFG_LIBMAN_PATH, true, out message))
				messages.Add(message);

			return messages;
		}
		#endregion

		#region Fields
		/// <summary>
		/// Describes each configuration entry this action reads.
		/// </summary>
		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =
		{
			Factories.ConfigEntry.CreateDescription(TestActionBase.CFG_LIBRARY_NAME, Strings.Description_CFG_LIBRARY_NAME),
			Factories.ConfigEntry.CreateDescription(TestActionBase.CFG_VERSION, Strings.Description_CFG_VERSION),
			Factories.ConfigEntry.CreateDescription(TestActionBase.CFG_COMPANY, Strings.Description_CFG_COMPANY),

			Factories.ConfigEntry.CreateDescription(TestActionBase.CFG_LIBMAN_PATH, Strings.Description_CFG_LIBMAN_PATH)
		};
		#endregion
	}
}
