/*
 * Copies a configured set of objects in the primary project and pastes them under an optional
 * parent node. The test fails if the paste reports conflicts or skipped objects. Execute gets the
 * parent and source nodes from ValidateParameters and writes the sources into a temporary file
 * with CopyToStream. It then rewinds that file and pastes it through
 * IStructuredView2.PasteFromStream. ValidateConfiguration checks the same keys ahead of execution
 * and returns messages instead of throwing.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverObjects
{
	/// <summary>
	/// Action handler which implements the copy objects action.
	/// </summary>
	internal static class TestActionCopyObjects
	{
		/// <summary>
		/// Verb which identifies this action.
		/// </summary>
		public const string VERB = "CopyObjects";

		/// <summary>
		/// Executes the copy objects action
		/// </summary>
		/// <param name="action">Definition of this action.</param>
		/// <param name="inputArgs">Access to input arguments of the test case.</param>
		/// <param name="outputArgs">Access to output arguments of the test case.</param>
		/// <param name="context">Access to the execution context (e.g. configuration, properties of the device description).</param>
		public static void Execute(
			TestManager.Storage.ITestAction action,
			ITestCaseInputArguments inputArgs,
			ITestCaseOutputArguments outputArgs,
			IExecutionContext context)
		{
			// Every node lookup below runs against this project's handle, so a missing primary
			// project is reported as a precondition failure rather than a test failure.
			var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject == null)
				throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);

			Core.Objects.ISVNode nodeOptParent;
			Core.Objects.ISVNode[] svsNodesToCopy;
			ValidateParameters(action, inputArgs, primaryProject.Handle, out nodeOptParent, out svsNodesToCopy);

			// When true, the paste runs without conflict and skip handlers, so conflicts and
			// skipped objects go unchecked in that mode.
			var navigatorMode = Helpers.Configuration.GetOptionalBoolParameterValue(action, "NavigatorMode", inputArgs);

			// Without a parent the paste targets the project's structured view from
			// GetStructuredView; with a parent it targets the view that holds that node.
			Core.Objects.IStructuredView sv = null;
			if (nodeOptParent == null)
				sv = Helpers.Execution.GetStructuredView(primaryProject.Handle, false);
			else
				sv = nodeOptParent.StructuredView;

			var sv2 = sv as Core.Objects.IStructuredView2;
			if (sv2 == null)
				throw new TestPreconditionsException(Strings.Error_StructuredView2Necessary);

			string tempFilePath = null;
			Stream outStream = null;
			try
			{
				tempFilePath = TestActionBase.GetTempFilePath();
				// FileMode.Open requires the file to exist already; ReadWrite lets one stream be
				// written by the copy and then read back by the paste.
				outStream = new FileStream(tempFilePath, FileMode.Open, FileAccess.ReadWrite);
				// The first source's view copies all sources, which relies on ValidateParameters
				// having checked that every source lies in the same kind of view.
				svsNodesToCopy[0].StructuredView.CopyToStream(svsNodesToCopy, outStream, true);
				// CopyToStream leaves the position at the end of the data; without rewinding, the
				// paste would read nothing.
				outStream.Seek(0, SeekOrigin.Begin);

				if (navigatorMode)
				{
					sv2.PasteFromStream(nodeOptParent,
						outStream, Guids.BinaryArchiveReader,
						null, null, null);
				}
				else
				{
					// The handlers collect every conflict and skipped object so that, after the
					// paste, any single one fails the test with one combined message.
					var pasteCallback = new PasteCallbackHelper();
					sv2.PasteFromStream(nodeOptParent,
						outStream, Guids.BinaryArchiveReader,
						null, pasteCallback.StructuredViewPasteConflictEventHandler,
						pasteCallback.StructuredViewPasteSkipEventHandler);
					outStream.Close();

					if (pasteCallback.PasteConflicts.Count > 0 || pasteCallback.SkippedObjects.Count > 0)
					{
						string err = TestActionBase.PrepareErrorOfConflictsAndSkippeds(pasteCallback.PasteConflicts, pasteCallback.SkippedObjects);
						throw new TestFailedException(string.Format(
							Strings.Error_CopyObjects_Pattern,
							err));
					}
				}
			}
			catch (TestFailedException)
			{
				// Just repass
				throw;
			}
			catch (Exception ex)
			{
				// Other exceptions, such as file access errors, are wrapped with the original as
				// inner exception; TestFailedException is rethrown above so its message is not
				// wrapped twice.
				throw new TestFailedException(
					string.Format(Strings.Error_TestFailed_Pattern, ex), ex);
			}
			finally
			{
				// The stream must be closed before the temporary file can be deleted; in navigator
				// mode this is the only place it is closed.
				if (outStream != null)
					outStream.Close();

				if (tempFilePath != null)
					File.Delete(tempFilePath);
			}
		}

		static void ValidateParameters(
			TestManager.Storage.ITestAction action,
			ITestCaseInputArguments inputArgs,
			int projectHandle,
			out Core.Objects.ISVNode nodeOptParent,
			out Core.Objects.ISVNode[] svsNodesToCopy)
		{
			var str = Helpers.Configuration.GetOptionalStringParameterValue(action, "ObjectParent");
			if (!string.IsNullOrEmpty(str))
			{
				str = Helpers.Arguments.SubstitutePlaceHolders(str, inputArgs, "ObjectParent");
				// A parent path that is whitespace only after placeholder substitution counts as
				// no parent, so Execute falls back to the project's structured view.
				if (str.Trim().Length == 0)
					str = null;
			}

			if (str != null)
				nodeOptParent = Helpers.Execution.FindSVNodeByPath(projectHandle, str);
			else
				nodeOptParent = null;

			var numSources = Helpers.Configuration.GetIntParameterValue(action, "NumObjects", true);
			if (numSources == 0)
			{
				svsNodesToCopy = null;
			}
			else
			{
				svsNodesToCopy = new Core.Objects.ISVNode[numSources];
				var structuredViewRetrieved = false;
				var classicOrNavigator = false;
				// Sources come from ObjectPath_0 up to ObjectPath_{NumObjects-1}; for NumObjects 3
				// that is ObjectPath_0, ObjectPath_1 and ObjectPath_2.
				for (int i = 0; i < numSources; i++)
				{
					var path = string.Format("ObjectPath_{0}", i);
					var str2 = Helpers.Configuration.GetStringParameterValue(action, path, true);
					var str3 = Helpers.Arguments.SubstitutePlaceHolders(str2, inputArgs, path);
					var svsNodeCopy = Helpers.Execution.FindSVNodeByPath(projectHandle, str3);

					// The first node fixes whether the set lies in the devices structured view;
					// with paths 0 and 1 in that view and path 2 elsewhere, the loop throws at i =
					// 2.
					var isNavigatorSource = svsNodeCopy.StructuredView.StructuredViewGuid == Guids.DevicesStructuredView;
					if (structuredViewRetrieved)
					{
						if (isNavigatorSource != classicOrNavigator)
							throw new TestFailedException(Strings.Error_ObjectsInDifferentStructuredViews);
					}
					else
					{
						classicOrNavigator = isNavigatorSource;
						structuredViewRetrieved = true;
					}
					svsNodesToCopy[i] = svsNodeCopy;
				}
			}
		}

		/// <summary>
		/// Validates the configuration of this action.
		/// </summary>
		/// <param name="action">Configuration data of this test action.</param>
		/// <returns>
		/// Contains messages describing found problems.
		/// </returns>
		public static System.Collections.Generic.ICollection<Core.Messages.IMessage> ValidateConfiguration(TestManager.Storage.ITestAction action)
		{
			var validator = Helpers.Configuration as TestManager.ITestConfigurationHelper2;

			var messages = new System.Collections.Generic.List<Core.Messages.IMessage>();
			TestManager.IConfigurationMessage msg;
			// Object paths are checked only when NumObjects is valid, since the count decides
			// which ObjectPath_N keys must exist.
			if (!validator.ValidateIntParameterValue(action, "NumObjects", true, true, out msg))
				messages.Add(msg);
			else
			{
				var numObjects = Helpers.CreateTestDataAccess(action).ReadInt("NumObjects");
				if (numObjects > 0)
				{
					for (int i = 0; i < numObjects; i++)
					{
						if (!validator.ValidateStringParameterValue(action, string.Format("ObjectPath_{0}", i), true, out msg))
							messages.Add(msg);
					}
				}
			}
			if (!validator.ValidateOptionalBoolParameterValue(action, "NavigatorMode", out msg))
				messages.Add(msg);

			return messages;
		}

		/// <summary>
		/// Creates the descriptions for the configuration values.
		/// </summary>
		public static readonly TestManager.Execution.ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =
			new TestManager.Execution.ITestConfigurationEntryDescription[]
			{
				new TestConfigurationEntryDescription("NumObjects", Strings.Description_CFG_NUMBER_OF_OBJECT_PATH),
				new TestConfigurationEntryDescription("NavigatorMode", Strings.Description_CFG_NAVIGATOR_MODE),
			};
	}
}
