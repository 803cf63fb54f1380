/*
 * Appends a new IEC unit test element to the end of the sequence owned by the selected node in the
 * active test script editor, and records an undo action for that add. Enabled and IsVisible gate
 * the command on editor state: an active frame, a script editor view with focus on its script
 * tree, and exactly one selected element. ExecuteBatch checks the same conditions except tree
 * focus, resolves the target sequence, calls AddElement, then builds an
 * AddSequenceElementUndoAction from the new last index and hands it to the editor. The undo action
 * removes and re-adds the element at that stored index.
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
    /// for creating a new IEC unit test element as the last child of the selected node.
    /// </summary>
    [TypeGuid("{FB429A00-33EE-4d9c-BBF3-F1E34974BB94}")]
    [AssociatedOnlineHelpTopic( "elrevia_test_manager.chm::/_tm_cmd_add_iec_unit_test.htm" )]
    public class AddIecUnitTestCmd : IStandardCommand {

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
                return Strings.CmdAddIecUnitTest_Name;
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
        /// True only for a single selection in a focused script tree whose element is the root
        /// ITestScript, a When node or an Otherwise node, which are the three node kinds whose
        /// sequence ExecuteBatch can append to; a non-root ITestScript falls through to false.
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

                object selectedObject = selection[0].Element;

                if ((selection[0].IsRoot == true) && (selectedObject is ITestScript))
                    return true;

                if (selectedObject is ITestScriptWhen)
                    return true;

                if (selectedObject is ITestScriptOtherwise)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Repeats the frame, editor and focus checks of Enabled and then returns Enabled, so the
        /// command is shown exactly when it is enabled; bContextMenu is not used.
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
        /// Accepts no arguments. A missing frame, a non-editor view or a selection count other than
        /// one raises BatchInteractiveException, while a selected node that owns no usable sequence
        /// raises BatchExecutionException.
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

            object selectedObject = selection[0].Element;

            ITestScriptSequence sequence = null;

            // The root test mirrors Enabled: an ITestScript only counts when it is the root entry;
            // otherwise it falls through to the When and Otherwise tests and finally to the error.
            ITestScript topElement = selectedObject as ITestScript;
            if ((selection[0].IsRoot == true) && (topElement != null))
            {
                sequence = (ITestScriptSequence)topElement.TestScriptSequence;
            }
            else
            {
                ITestScriptWhen whenElement = selectedObject as ITestScriptWhen;
                if (whenElement != null)
                {
                    sequence = whenElement.Sequence;
                }
                else
                {
                    ITestScriptOtherwise otherwiseElement = selectedObject as ITestScriptOtherwise;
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

            // AddElement receives -1 here, and the index kept for undo is worked out afterwards
            // from Count rather than from this argument.
            ITestScriptSequenceElement newElem = AddElement(sequence, -1);

            // insert undo
            int nIdx        = sequence.Count-1;
            // The new element's index is taken as Count - 1 after the add, its last position; with
            // 3 elements before the add, Count becomes 4 and undo will remove index 3.
            IUndoableAction action = new AddSequenceElementUndoAction(sequence, newElem, nIdx );
            editor.AddUndoAction(action);

        }
        #endregion


        /// <summary>
        /// Only an ITestScriptSequence2 can create an element from a type, here
        /// ITestScriptIecUnitTest, at nIndex. Any other sequence implementation causes
        /// TestPreconditionsException, so nothing is added and ExecuteBatch registers no undo
        /// action.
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

    /// <summary>
    /// Undo action for inserting or removing a test script sequence element.
    /// </summary>
    class AddSequenceElementUndoAction : IUndoableAction
    {
        /// <summary>
        /// Sequence, element and index are fixed at construction, so every Undo and Redo acts on
        /// the same position; results stay consistent only while undo and redo alternate in the
        /// editor's order and the sequence is not otherwise changed at that slot.
        /// </summary>
        readonly ITestScriptSequence    _sequence;
        readonly ITestScriptSequenceElement _elem;
        readonly int   _nIndex;

        /// <summary>
        /// Constructor. Needs to know at which index the element to remove will be inserted.
        /// A negative index stands for the end of the sequence.
        /// </summary>
        /// <param name="sequence">the collection to add or remove the element from</param>
        /// <param name="elem">the element to add or remove</param>
        /// <param name="nIndex">at which position the element will be added or removed (intended for cases where the added element is new at this position)</param>
        internal AddSequenceElementUndoAction( ITestScriptSequence sequence, ITestScriptSequenceElement elem, int nIndex )
        {
            _sequence   = sequence;
            _elem       = elem;
            // A negative index is resolved once, here, to the Count at construction time. For
            // example, with 4 elements it becomes 4, and later changes to the sequence do not move
            // it.
            if (nIndex < 0)
                nIndex = _sequence.Count;
            _nIndex     = nIndex;
        }

        #region IUndoableAction members

        public string   Description
        {
            get
            {
                return "";
            }
        }

        // remove element in the undo->redo chain
        public object   Undo()
        {
            // Removes by position rather than by reference, so this relies on the element still
            // being at _nIndex when undo runs.
            _sequence.RemoveAt( _nIndex );
            return null;
        }

        // add element in the undo->redo chain
        public object   Redo()
        {
            // Re-inserts the same element instance the command created, not a new one, at the
            // stored index.
            _sequence.Add( _nIndex, _elem );
            return null;
        }

        // not supported
        public bool Merge(IUndoableAction action)
        {
            // Returning false keeps each add as its own separate undo step.
            return false;
        }

        #endregion
    }
}
