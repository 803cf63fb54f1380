/*
 * Adds an automation platform test element to a test script in the Test Manager editor, either
 * appended to the script's sequence or inserted at a selected element. The shared base class
 * decides availability from the active frame view, which must be a test script editor focused on
 * its script tree with exactly one element selected; each subclass then checks what kind of
 * element that is. Batch execution repeats these checks as exceptions, creates the element through
 * AddElement and registers an undo action with the editor.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvAutomationPlatform
{
    public abstract class AbstractAutomationPlatformTestCommand
    {
        public abstract string Name { get; }

        /// <summary>
        /// Called only from Enabled, after the selection is known to hold exactly one element, so
        /// implementations may read index 0 without a bounds check.
        /// </summary>
        protected abstract bool CheckEnabled(ITestScriptSelectedElement[] selecteElements);

        /// <summary>
        /// The empty argument list matches ExecuteBatch in both subclasses, which throws
        /// BatchTooManyArgumentsException for any non-empty argument array.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return Common.TESTMANAGER_EDITOR_CATEGORY; }
        }

        public string Description
        {
            get { return Name; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public virtual System.Drawing.Icon SmallIcon
        {
            get
            {
                return Common.AP_TEST_ICON;
            }
        }

        public virtual System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Returns false instead of throwing whenever the frame, an editor view, tree focus or a
        /// single selection is missing; the batch commands raise BatchInteractiveException for the
        /// same conditions.
        /// </summary>
        public bool Enabled
        {
            get
            {
                IFrame frame = APEnvironment.Engine.Frame;
                if (frame == null)
                    return false;

                ITestScriptEditor editor = frame.ActiveView as ITestScriptEditor;
                if (editor == null)
                    return false;

                if (!editor.IsFocusOnScriptTree)
                    return false;

                ITestScriptSelectedElement[] selecteElements = editor.GetSelectedElements();
                // The length check guards CheckEnabled's use of index 0; an empty selection or a
                // multiple selection both disable the command.
                if (selecteElements.Length != 1) 
                    return false;

                return CheckEnabled(selecteElements);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            IFrame frame = APEnvironment.Engine.Frame;
            if (frame == null)
                return false;

            ITestScriptEditor editor = frame.ActiveView as ITestScriptEditor;
            if (editor == null)
                return false;

            return editor.IsFocusOnScriptTree && Enabled;
        }
               
        /// <summary>
        /// Only sequences that also implement ITestScriptSequence2 can create an automation
        /// platform test element; any other sequence implementation causes an exception with a
        /// resource message.
        /// </summary>
        protected ITestScriptSequenceElement AddElement(ITestScriptSequence sequence, int nIndex)
        {
            ITestScriptSequence2 scriptSequence = sequence as ITestScriptSequence2;
            if (scriptSequence != null) 
                return scriptSequence.Add(nIndex, typeof(ITestScriptAutomationPlatformTest));

            throw new Exception(Properties.Resources.Error_TheUsedTestmanagerImplementationDoesNotSupportAPTest);
        }
    }


    [Core.Components.TypeGuid("42de6115-0f60-4a08-8916-0166a08293d9")]
    public class AddAutomationPlatformTestCmd : AbstractAutomationPlatformTestCommand, IStandardCommand
    {
        public override string Name
        {
            get { return Properties.Resources.CmdAddAutomationPlatformTest_Name; }
        }

        /// <summary>
        /// Enabled only when the single selected node is the script root itself, which is the node
        /// whose sequence receives the appended element.
        /// </summary>
        protected override bool CheckEnabled(ITestScriptSelectedElement[] selecteElements)
        {
            return selecteElements[0].IsRoot && selecteElements[0].Element is ITestScript;
        }

        #region Batch

        public string[] BatchCommand
        {
            get { return new string[] { "TestManager", "AddAutomationPlatformTest" }; }
        }

        /// <summary>
        /// Wrong node types raise BatchExecutionException, while a missing frame, editor or single
        /// selection raises BatchInteractiveException.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            IFrame frame = APEnvironment.Engine.Frame;
            if (frame == null)
                throw new BatchInteractiveException(BatchCommand);

            ITestScriptEditor editor = frame.ActiveView as ITestScriptEditor;
            if (editor == null)
                throw new BatchInteractiveException(BatchCommand);

            ITestScriptSelectedElement[] selecteElements = editor.GetSelectedElements();
            if (selecteElements.Length != 1) 
                throw new BatchInteractiveException(BatchCommand);

            ITestScript script = selecteElements[0].Element as ITestScript;
            if ((!selecteElements[0].IsRoot) || (script == null))
                throw new BatchExecutionException(BatchCommand, Properties.Resources.Error_CannotAddASequenceElementToTheSelectedNode);

            ITestScriptSequenceElement element = AddElement(script.TestScriptSequence, -1);
            // The undo index is read after the add as Count - 1, the last position; for example, a
            // sequence of 3 elements grows to 4 and the undo action records index 3.
            int nIndex = script.TestScriptSequence.Count - 1;

            IUndoableAction undoAction = new AddSequenceElementUndoAction(script.TestScriptSequence, element, nIndex);
            editor.AddUndoAction(undoAction);
        }

        #endregion
    }

    [Core.Components.TypeGuid("d6f5e71b-c29f-4050-b92d-2897da751ab9")]
    public class InsertAutomationPlatformTestCmd : AbstractAutomationPlatformTestCommand, IStandardCommand
    {
        public override string Name
        {
            get { return Properties.Resources.CmdInsertAutomationPlatformTest_Name; }
        }

        /// <summary>
        /// Only the parent is checked here, so any child of a test script enables the command;
        /// ExecuteBatch additionally requires the selected element to be a sequence element.
        /// </summary>
        protected override bool CheckEnabled(ITestScriptSelectedElement[] selectedElements)
        {
            return selectedElements[0].Parent is ITestScript;
        }

        #region Batch

        public string[] BatchCommand
        {
            get { return new string[] { "TestManager", "InsertAutomationPlatformTest" }; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            IFrame frame = APEnvironment.Engine.Frame;
            if (frame == null)
                throw new BatchInteractiveException(BatchCommand);

            ITestScriptEditor editor = frame.ActiveView as ITestScriptEditor;
            if (editor == null)
                throw new BatchInteractiveException(BatchCommand);

            ITestScriptSelectedElement[] selectedElements = editor.GetSelectedElements();
            if (selectedElements.Length != 1) 
                throw new BatchInteractiveException(BatchCommand);

            // The selected node must be a sequence element whose parent is a test script, because
            // its position in that script's sequence determines where the new element goes.
            ITestScriptSequenceElement child = selectedElements[0].Element as ITestScriptSequenceElement;
            object parent = selectedElements[0].Parent;
            if ((child == null) || (parent == null) || (!(parent is ITestScript)))
                throw new BatchExecutionException(BatchCommand, Properties.Resources.Error_CannotAddASequenceElementToTheSelectedNode);

            ITestScript script = parent as ITestScript;
            // The new element is added at the selected child's index, and the same index is stored
            // in the undo action; for example, a child at index 2 produces an add at 2 and an undo
            // entry for 2.
            int nIndex = script.TestScriptSequence.IndexOf(child);

            ITestScriptSequenceElement element = AddElement(script.TestScriptSequence, nIndex);

            IUndoableAction undoAction = new AddSequenceElementUndoAction(script.TestScriptSequence, element, nIndex);
            editor.AddUndoAction(undoAction);
        }

        #endregion
    }

}
