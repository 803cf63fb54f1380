/*
 * Four clipboard and tree actions on the primary project's objects share one flow: read the
 * project and the selection or clipboard, run one operation, then map errors. Missing inputs raise
 * TestPreconditionsException, so the test counts as not runnable, while failed operations raise
 * TestFailedException. Copy and cut act on project.SelectedSVNodes, which TestActionSelectObjects
 * fills. Both put the selection on the clipboard through
 * TestActionBase.CopySelectedObjectsToClipBoard, and cut then removes the selection. Delete
 * removes the selected nodes one at a time and checks that each is gone. Paste reads byte[] data
 * from the Windows Forms clipboard and pastes it under a configured parent or into the project's
 * root view.
 */
using System;
using System.Windows.Forms;

using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    /// <summary>
    /// CopySelectedObjects
    /// </summary>
    static class TestActionCopySelectedObjects
    {
        #region Execution

        /// <summary>
        /// CopySelectedObjects
        /// </summary>
        public const string VERB = "CopySelectedObjects";

        //@ copies selected objects to clipboard
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            #region Project
            // With no primary project there is nothing to act on, so this is reported as a
            // precondition failure rather than a failed test.
            IProject projectPrimary = APEnvironment.Engine.Projects.PrimaryProject;
            if (projectPrimary == null)
            {
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }
            #endregion

            #region Selected Nodes
            //Tree: select the object to copy before
            ISVNode[] treeNodes = projectPrimary.SelectedSVNodes;
            // A null selection and an empty one are both rejected, so copying nothing counts as a
            // test set up wrongly, not as a failed copy.
            if (null == treeNodes || treeNodes.Length == 0)
            {
                throw new TestPreconditionsException(Strings.Error_SelectedObjectNecessary);
            }
            #endregion

            // Every error from the copy ends up as TestFailedException, so the test manager sees
            // one failure type for this action.
            try
            {
                TestActionBase.CopySelectedObjectsToClipBoard(projectPrimary);
            }
            catch (TestFailedException)
            {
                // A TestFailedException thrown inside the helper passes through unchanged instead
                // of being wrapped again by the general handler below.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception becomes a test failure: its message goes into the pattern
                // and the original is kept as the inner exception.
                throw new TestFailedException(string.Format(Strings.Error_TestFailed_Pattern, ex.Message), ex);
            }
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Configuration entry descriptions
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions;
        #endregion
    }

    /// <summary>
    /// CutSelectedObjects
    /// </summary>
    static class TestActionCutSelectedObjects
    {
        #region Execution

        /// <summary>
        /// CutSelectedObjects
        /// </summary>
        public const string VERB = "CutSelectedObjects";

        //@ copies selected objects to clipboard
        //  deletes the selected objects afterwards
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            #region Project
            // Cut checks the same preconditions as copy: a primary project and a non-empty
            // selection.
            IProject projectPrimary = APEnvironment.Engine.Projects.PrimaryProject;
            if (projectPrimary == null)
            {
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }
            #endregion

            #region Selected Nodes
            //Tree: select the object to cut before
            ISVNode[] treeNodes = projectPrimary.SelectedSVNodes;
            // Null and empty selections are both rejected, so removing treeNodes[0]'s view below
            // always has a first node.
            if (null == treeNodes || treeNodes.Length == 0)
            {
                throw new TestPreconditionsException(Strings.Error_SelectedObjectNecessary);
            }
            #endregion

            // The copy runs first so the clipboard holds the data before anything is deleted; if
            // the copy throws, the removal below never runs and the objects stay in the tree.
            try
            {
                TestActionBase.CopySelectedObjectsToClipBoard(projectPrimary);
            }
            catch (Exception ex)
            {
                throw new TestFailedException(string.Format(Strings.Error_TestFailed_Pattern, ex.Message), ex);
            }

            try
            {
                // The whole selection is passed in a single Remove call on the structured view
                // that owns the first selected node.
                treeNodes[0].StructuredView.Remove(treeNodes);
            }
            catch (TestFailedException)
            {
                // TestFailedException passes through as is; only other exceptions are wrapped
                // below.
                throw;
            }
            catch (Exception ex)
            {
                throw new TestFailedException(string.Format(Strings.Error_TestFailed_Pattern, ex.Message), ex);
            }
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Configuration entry descriptions
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions;
        #endregion
    }

    /// <summary>
    /// DeleteSelectedObjects
    /// </summary>
    static class TestActionDeleteSelectedObjects
    {
        #region Execution

        /// <summary>
        /// DeleteSelectedObjects
        /// </summary>
        public const string VERB = "DeleteSelectedObjects";

        //@ deletes selected objects (tree view)
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            #region PrimaryProject
            // Unlike copy and cut, delete does not reject an empty selection: the loop below then
            // runs zero times and the action passes without deleting anything.
            IProject projectPrimary = APEnvironment.Engine.Projects.PrimaryProject;
            if (projectPrimary == null)
            {
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }
            #endregion

            // iterate selected objects
            foreach (ISVNode node in projectPrimary.SelectedSVNodes)
            {
                try
                {
                    // Each node is removed in its own call with a one-element array, so the first
                    // failure stops the loop and leaves the later nodes in place.
                    node.StructuredView.Remove(new ISVNode[] { node });
                }
                catch (DeleteObjectConstraintException ex)
                {
                    // Removal was refused, so the object still exists and its dotted full name can
                    // be looked up for the message.
                    string stPath = APEnvironment.ObjectMgr.GetDottedFullName(node.ProjectHandle, node.ObjectGuid);
                    throw new TestFailedException(Strings.Error_FailedToDeleteTheObject0BecauseItIsNotAllowed1, ex, stPath, ex.Message);
                }
                catch (Exception ex)
                {
                    // This overload takes the message pattern plus arguments, so ex.Message is
                    // filled into the pattern by the exception itself.
                    throw new TestFailedException(Strings.Error_TestFailed_Pattern, ex, ex.Message);
                }

                // check the deletion
                if (APEnvironment.ObjectMgr.ExistsObject(node.ProjectHandle, node.ObjectGuid))
                {
                    // Remove returned without error but the object is still there; its dotted path
                    // names it in the failure.
                    string stPath = APEnvironment.ObjectMgr.GetDottedFullName(node.ProjectHandle, node.ObjectGuid);
                    throw new TestFailedException(string.Format(Strings.Error_ObjectNotDeleted_Pattern, stPath));
                }
            }
            return;
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Configuration entry descriptions
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions;
        #endregion
    }

    /// <summary>
    /// PasteSelectedObjects
    /// </summary>
    static class TestActionPasteSelectedObjects
    {
        #region Execution

        /// <summary>
        /// PasteSelectedObjects
        /// </summary>
        public const string VERB = "PasteSelectedObjects";

        //@ pastes clipboard binary data to parent, if given
        //  else to root of structured view
        //  if object conflict occurs, overwrite mode specifies resulting error state
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs,
            ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            #region PrimaryProject
            // Paste needs a primary project to resolve the parent path and to get the root
            // structured view.
            IProject projectPrimary = APEnvironment.Engine.Projects.PrimaryProject;
            if (projectPrimary == null)
            {
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }
            #endregion

            #region Clipboard
            // The Windows Forms clipboard is read once; the same data object is used below for
            // both the presence check and the data.
            System.Windows.Forms.IDataObject ido = System.Windows.Forms.Clipboard.GetDataObject();
            // Only data that can be read as byte[] counts as pasteable, so any other clipboard
            // content is reported as a missing precondition.
            if (null == ido || !ido.GetDataPresent(typeof(byte[])))
            {
                throw new TestPreconditionsException(Strings.Error_ObjectDataInClipboardNecessary);
            }
            #endregion

            #region Parent
            ISVNode svNodeTargetObject;
            // ObjectParent is optional and is null when not configured, which selects the root of
            // the project's structured view.
            string stTargetObject = Helpers.Configuration.GetOptionalStringParameterValue(action, "ObjectParent", inputArgs);

            // in manual-mode, the action calls StructuredView.PasteFromStream() w/o event handlers provided
            // and behaves equal to the paste operation in the standard UI
            bool bManual = Helpers.Configuration.GetOptionalBoolParameterValue(action, "NavigatorMode", inputArgs);

            // object parent means path in object tree
            if (null != stTargetObject)
            {
                // The path is resolved in the primary project's object tree, and the node found
                // becomes the paste target.
                svNodeTargetObject = Helpers.Execution.FindSVNodeByPath(projectPrimary.Handle, stTargetObject);
            }
            else
            {
                // A null target is handed on to PasteFromStream as the parent, meaning paste at
                // the top of the view.
                svNodeTargetObject = null;
            }
            #endregion

            // get structured view from target object or project if no target ist set
            IStructuredView structuredView;
            // A target node brings its own structured view; without one the project's view is
            // fetched instead.
            if (null != svNodeTargetObject)
            {
                structuredView = svNodeTargetObject.StructuredView;
            }
            else
            {
                structuredView = Helpers.Execution.GetStructuredView(projectPrimary.Handle, false/*no undo*/);
            }
            // StructuredView has to implement IStructuredView2
            IStructuredView2 sv2 = structuredView as IStructuredView2;
            // PasteFromStream exists only on IStructuredView2, so a view without it makes the
            // action impossible rather than failed.
            if (null == sv2)
                throw new TestPreconditionsException(Strings.Error_StructuredView2Necessary);

            // paste
            try
            {
                // The clipboard bytes are wrapped in a stream for the paste; the using block
                // disposes it even when the paste or the conflict check throws.
                using (ChunkedMemoryStream ms = new ChunkedMemoryStream((byte[])ido.GetData(typeof(byte[]))))
                {
                    // Navigator mode passes null for both event handlers, so conflicts and skips
                    // are left to the view itself and are not collected here.
                    if (bManual)
                        sv2.PasteFromStream(svNodeTargetObject, ms, Guids.BinaryArchiveReader, null, null, null);
                    else
                    {
                        // The helper records every conflict and skipped object reported during the
                        // paste; its lists are checked only after PasteFromStream returns.
                        PasteCallbackHelper callbackHelper = new PasteCallbackHelper();
                        sv2.PasteFromStream(svNodeTargetObject, ms, Guids.BinaryArchiveReader, null,
                            new StructuredViewPasteConflictEventHandler(callbackHelper.StructuredViewPasteConflictEventHandler),
                            new StructuredViewPasteSkipEventHandler(callbackHelper.StructuredViewPasteSkipEventHandler));

                        // paste conflicts?
                        if (callbackHelper.PasteConflicts.Count > 0 || callbackHelper.SkippedObjects.Count > 0)
                        {
                            // compose final error
                            string objectsOfConflictsAndSkippeds = TestActionBase.PrepareErrorOfConflictsAndSkippeds(callbackHelper.PasteConflicts, callbackHelper.SkippedObjects); ;

                            // test failed
                            throw new TestFailedException(string.Format(Strings.Error_PastingObjects_Pattern, objectsOfConflictsAndSkippeds));
                        }
                    }
                }
            }
            catch (TestFailedException)
            {
                // Lets the conflict and skip failure built above through without a second wrapper.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception becomes a test failure and is kept as the inner exception.
                throw new TestFailedException(string.Format(Strings.Error_TestFailed_Pattern, ex), ex);
            }
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Validates the configuration of a test action.
        /// </summary>
        /// <param name="action"><see cref="ITestAction"/> to validate.</param>
        /// <returns>The messages. If there are no error-messages, the configuration is valid.</returns>
        public static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            // The cast gives access to the Validate methods of ITestConfigurationHelper2.
            ITestConfigurationHelper2 configHelper2 = Helpers.Configuration as ITestConfigurationHelper2;

            // An empty list means the configuration is valid.
            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage oMessage;
            // Only NavigatorMode is checked here; ObjectParent is optional and is not validated.
            if (!configHelper2.ValidateOptionalBoolParameterValue(action, "NavigatorMode", out oMessage))
                messages.Add(oMessage);
            return messages;
        }

        /// <summary>
        /// Descriptions of the configuration entries of a test action.
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =  
            new ITestConfigurationEntryDescription[] { 
					new TestConfigurationEntryDescription("ObjectParent", Strings.Description_CFG_PARENTOBJECT),
					new TestConfigurationEntryDescription("NavigatorMode", Strings.Description_CFG_NAVIGATOR_MODE),
                };

        #endregion
    }
}
