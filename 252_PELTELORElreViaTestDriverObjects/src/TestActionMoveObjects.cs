/*
 * Moves a configured set of objects within the primary project. It copies them into a temporary
 * stream, removes the originals and pastes the stream under an optional parent node. Copy, removal
 * and paste all run inside one compound action on the project's undo manager, and the finally
 * block closes that action whatever the outcome. A paste conflict or skipped object fails the
 * test. ValidateParameters resolves the nodes from the configuration, and ValidateConfiguration
 * checks the count and the object path keys.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverObjects
{
	/// <summary>
	/// Action handler which implements the move objects action.
	/// </summary>
	internal static class TestActionMoveObjects
	{
		/// <summary>
		/// Verb which identifies this action.
		/// </summary>
		public const string VERB = "MoveObjects";

		/// <summary>
		/// Executes the move objects action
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
			// All lookups use this project's handle, so without a primary project the action stops
			// as a precondition failure.
			var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject == null)
				throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);

			Core.Objects.ISVNode nodeOptParent;
			Core.Objects.ISVNode[] svsNodesToCopy;
			ValidateParameters(action, inputArgs, primaryProject.Handle, out nodeOptParent, out svsNodesToCopy);

			Core.Objects.IStructuredView sv = null;
			// Without a parent the paste goes to the project's structured view; with one it goes
			// to the view holding that parent.
			if (nodeOptParent == null)
				sv = Helpers.Execution.GetStructuredView(primaryProject.Handle, false);
			else
				sv = nodeOptParent.StructuredView;

			// PasteFromStream exists only on IStructuredView2, so a view without it cannot receive
			// the moved objects.
			var sv2 = sv as Core.Objects.IStructuredView2;
			if (sv2 == null)
				throw new TestPreconditionsException(Strings.Error_StructuredView2Necessary);

			string tempFilePath = null;
			Stream outStream = null;
			// The helper's handlers record conflicts and skipped objects during the paste so they
			// can be checked once it returns.
			var pasteCallback = new PasteCallbackHelper();
			var undoManager = APEnvironment.ObjectMgr.GetUndoManager(primaryProject.Handle);
			// Grouping copy, removal and paste into one compound action lets the whole move be
			// undone as a single step.
			undoManager.BeginCompoundAction("TestDriverObjects.MoveObjects");
			try
			{
				tempFilePath = TestActionBase.GetTempFilePath();
				// FileMode.Open needs an existing file; ReadWrite lets the stream be written by
				// the copy and read back by the paste.
				outStream = new FileStream(tempFilePath, FileMode.Open, FileAccess.ReadWrite);
				// The copy must precede the removal, because once the originals are removed the
				// stream is the only remaining data for them.
				svsNodesToCopy[0].StructuredView.CopyToStream(svsNodesToCopy, outStream, true);

				// Remove the origin objects
				svsNodesToCopy[0].StructuredView.Remove(svsNodesToCopy);
				// Rewinding lets the paste read the copied data from its start instead of from the
				// end.
				outStream.Seek(0, SeekOrigin.Begin);

				sv2.PasteFromStream(nodeOptParent,
					outStream, Guids.BinaryArchiveReader,
					null, pasteCallback.StructuredViewPasteConflictEventHandler, pasteCallback.StructuredViewPasteSkipEventHandler);

				outStream.Close();

				// Unlike the copy action there is no navigator mode here, so conflicts and skipped
				// objects are always checked.
				if (pasteCallback.PasteConflicts.Count > 0 || pasteCallback.SkippedObjects.Count > 0)
				{
					string err = TestActionBase.PrepareErrorOfConflictsAndSkippeds(pasteCallback.PasteConflicts, pasteCallback.SkippedObjects);
					throw new TestFailedException(
						string.Format(Strings.Error_CopyObjects_Pattern,
						err));
				}
			}
			catch (TestFailedException)
			{
				// Just repass
				throw;
			}
			catch (Exception ex)
			{
				// Non-test exceptions are wrapped with the original kept as inner exception;
				// TestFailedException was rethrown above to keep its own message.
				throw new TestFailedException(
					string.Format(Strings.Error_TestFailed_Pattern, ex), ex);
			}
			finally
			{
				// Ending the action in finally keeps BeginCompoundAction and EndCompoundAction
				// paired even when a step above throws.
				undoManager.EndCompoundAction();

				if (outStream != null)
					outStream.Close();

				// The stream is closed first because the open file could not otherwise be deleted.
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
				for (int i = 0; i < numSources; i++)
				{
					var path = string.Format("ObjectPath_{0}", i);
					var str2 = Helpers.Configuration.GetStringParameterValue(action, path, true);
					var str3 = Helpers.Arguments.SubstitutePlaceHolders(str2, inputArgs, path);
					var svsNodeCopy = Helpers.Execution.FindSVNodeByPath(projectHandle, str3);

					// The first node fixes whether all sources lie in the devices structured view;
					// any later node in the other kind of view throws.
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
			if (!validator.ValidateIntParameterValue(action, "NumObjects", true, true, out msg))
				messages.Add(msg);
			else
			{
				// NumObjects is read only after it validated, since it sets how many ObjectPath_N
				// keys are checked.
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
			// NavigatorMode is not validated here, as this action never reads it.
			return messages;
		}

		/// <summary>
		/// Creates the descriptions for the configuration values.
		/// </summary>
		public static readonly TestManager.Execution.ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =
			new TestManager.Execution.ITestConfigurationEntryDescription[]
			{
				new TestConfigurationEntryDescription("NumObjects", Strings.Description_CFG_NUMBER_OF_OBJECT_PATH),
			};
	}
}
