/*
 * Inserts a new IEC unit test element into the sequence that contains the selected element, at the
 * selected element's position, and records an undo action for the insert. Enabled and IsVisible
 * look at the selection's parent, which must be a test script, When or Otherwise node, in a
 * focused script editor tree with exactly one selection. ExecuteBatch resolves the parent's
 * sequence, finds the selected element's index in it and adds the new element at that index
 * through AddElement. It then registers an AddSequenceElementUndoAction with the same index, so
 * undo and redo act on the new element's slot.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDriverIECUnitTest;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.Commands {
    /// <summary>
    /// The add iec unit test command
    /// for creating a new IEC unit test element as an Predecessor of the selected IEC unit test node.
    /// </summary>
    [TypeGuid("{2B401908-C108-46b7-B706-D2DD6615799C}")]
    [AssociatedOnlineHelpTopic( "elrevia_test_manager.chm::/_tm_cmd_insert_iec_unit_test.htm" )]
    public class InsertIecUnitTestCmd : IStandardCommand {

        #region IStandardCommand implemtation

        public string[] CreateBatchArguments() {
            return new string[0];
        }


        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return Guids.TestManagerEditorCategory;
            }
        }

        public string Name
        {
            get
            {
                return Strings.CmdInsertIecUnitTest_Name;
            }
        }

        public string Description
        {
            get
            {
                return "";
            }
        }

        public string ToolTipText
        {
            get
            {
                return Description;
            }
        }

        public virtual Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public virtual Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        /// <summary>
        /// Unlike the add command, this checks the parent of the single selected element, not the
        /// element itself. Any element directly inside a test script, When or Otherwise sequence
        /// enables the command, while a selection with no parent disables it.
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

                if (editor.IsFocusOnScriptTree == false)
                    return false;

                ITestScriptSelectedElement[] selection = editor.GetSelectedElements();
                if (selection.Length != 1)
                    return false;

                object parent = selection[0].Parent;

                if (parent == null)
                    return false;

                if (parent is ITestScript)
                    return true;

                if (parent is ITestScriptWhen)
                    return true;

                if (parent is ITestScriptOtherwise)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Repeats the frame, editor and focus checks and then defers to Enabled, so visibility
        /// equals enablement; bContextMenu is ignored.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            IFrame frame = APEnvironment.Engine.Frame;
            if (frame == null)
                return false;

            ITestScriptEditor editor = frame.ActiveView as ITestScriptEditor;
            if (editor == null)
                return false;

            if (editor.IsFocusOnScriptTree == false)
                return false;

            return Enabled;
        }

        #endregion

        #region IBatchCommand implementation

        public string[] BatchCommand
        {
            get
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Apart from tree focus, this repeats the checks of Enabled and also requires the selected
        /// element to be an ITestScriptSequenceElement, since its position in the parent's sequence
        /// is the insertion point.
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

            ITestScriptSelectedElement[] selection = editor.GetSelectedElements();
            if (selection.Length != 1)
                throw new BatchInteractiveException(BatchCommand);

            ITestScriptSequenceElement selectedObject = selection[0].Element as ITestScriptSequenceElement;

            object parent = selection[0].Parent;
            if ((selectedObject == null) || (parent == null))
            {
                throw new BatchExecutionException(BatchCommand, Strings.Error_CannotAddASequenceElementToTheSelectedNode);
            }

            ITestScriptSequence sequence = null;
            
            // No IsRoot test is made here; the parent's type alone picks which sequence receives
            // the new element.
            ITestScript topElement = parent as ITestScript;
            if (topElement != null)
            {
                sequence = (ITestScriptSequence)topElement.TestScriptSequence;
            }
            else
            {
                ITestScriptWhen whenElement = parent as ITestScriptWhen;
                if (whenElement != null)
                {
                    sequence = whenElement.Sequence;
                }
                else
                {
                    ITestScriptOtherwise otherwiseElement = parent as ITestScriptOtherwise;
                    if (otherwiseElement != null)
                    {
                        sequence = otherwiseElement.Sequence;
                    }
                    else
                    {
                        throw new BatchExecutionException(BatchCommand, Strings.Error_CannotAddASequenceElementToTheSelectedNode);
                    }
                }
            }

            // add element and track index for undo->redo
            int  nIdx = sequence.IndexOf( selectedObject );
            // The new element is requested at the selected element's index: with the selection at
            // index 2, AddElement gets 2, and the same 2 is stored for undo, so Undo removes
            // position 2.
            ITestScriptSequenceElement newElem = AddElement(sequence, nIdx );

            // insert undo
            IUndoableAction action  = new AddSequenceElementUndoAction( sequence, newElem, nIdx );
            editor.AddUndoAction(action);

        }
        #endregion


        /// <summary>
        /// Same rule as in the add command: only an ITestScriptSequence2 supports adding by type,
        /// and otherwise TestPreconditionsException is thrown before any undo action is registered.
        /// </summary>
        protected ITestScriptSequenceElement AddElement(ITestScriptSequence sequence, int nIndex)
        {
            ITestScriptSequence2 sequence2 = sequence as ITestScriptSequence2;
            if (sequence2 != null)
            {
                return sequence2.Add(nIndex, typeof(ITestScriptIecUnitTest));
            }
            throw new TestPreconditionsException(Strings.Error_TheUsedTestmanagerImplementationDoesNotSupportIecUnit);
        }
    }
}
