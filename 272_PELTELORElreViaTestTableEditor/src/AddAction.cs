/*
 * Undoable actions that append a new test step, test case or test case group to the end of a
 * parent element. Each applies the change to the object returned by the editor's
 * GetInstanceToModify and then mirrors it in the editor's view model. The parent is identified by
 * its position and looked up again on every Redo and Undo rather than held as a reference. Redo
 * records the new element's position in ElementPosition once it is attached; Undo finds the
 * element by that position, detaches it, keeps it in Element so a later Redo re-adds the same
 * object, and tells the editor to drop it, so Redo must run before Undo.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Appends an ITestStep to the Teststeps list of the test case at the stored parent position.
    /// </summary>
    internal class AddTestStepAction : AddElementAction
    {
        public AddTestStepAction(TestTableEditor editor, long nParentPosition, ITestStep step)
            : base(editor, nParentPosition, step)
        {
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                // The parent must be a test case; if the position now resolves to anything else,
                // nothing changes.
                ITestCase parentElem = model.GetElement(_parentPos) as ITestCase;
                if (parentElem != null)
                {
                    ITestStep testStep = Element as ITestStep;
                    parentElem.Teststeps.Add(testStep);
                    // The position is read only after Add, once the step belongs to its parent;
                    // Undo relies on it to find the step again.
                    ElementPosition = testStep.Position;
                    _editor.AddTestStepToModel(_parentPos, testStep);
                }
            }
            return null;
        }

        public override object Undo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestCase parentElem = model.GetElement(_parentPos) as ITestCase;
                if (parentElem != null)
                {
                    ITestStep testStep = model.GetElement(ElementPosition) as ITestStep;
                    // Position is read before Remove so the editor receives the value the step had
                    // while it was still attached.
                    long nPos = testStep.Position;
                    parentElem.Teststeps.Remove(testStep);
                    // Keeping the detached instance lets a following Redo append the very same
                    // object again.
                    Element = testStep;
                    _editor.RemoveElementFromModel(nPos);
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Appends a test case to any parent that implements ITestCaseOrGroupContainer, following the
    /// same Redo and Undo pattern as the step action.
    /// </summary>
    internal class AddTestCaseAction : AddElementAction
    {
        public AddTestCaseAction(TestTableEditor editor, long nParentPosition, ITestCase testCase)
            : base(editor, nParentPosition, testCase)
        {
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestCaseOrGroupContainer parentElem = model.GetElement(_parentPos) as ITestCaseOrGroupContainer;
                if (parentElem != null)
                {
                    ITestCase testCase = Element as ITestCase;
                    parentElem.Add(testCase);
                    ElementPosition = testCase.Position;
                    _editor.AddTestCaseToModel(_parentPos, testCase);
                }
            }
            return null;
        }

        public override object Undo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestCaseOrGroupContainer parentElem = model.GetElement(_parentPos) as ITestCaseOrGroupContainer;
                if (parentElem != null)
                {
                    ITestCase testCase = model.GetElement(ElementPosition) as ITestCase;
                    long nPos = testCase.Position;
                    parentElem.Remove(testCase);
                    Element = testCase;
                    _editor.RemoveElementFromModel(nPos);
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Same pattern again for a test case group, which lands at the end of its container's list.
    /// </summary>
    internal class AddTestCaseGroupAction : AddElementAction
    {
        public AddTestCaseGroupAction(TestTableEditor editor, long nParentPosition, ITestCaseGroup group)
            : base(editor, nParentPosition, group)
        {
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestCaseOrGroupContainer parentElem = model.GetElement(_parentPos) as ITestCaseOrGroupContainer;
                if (parentElem != null)
                {
                    ITestCaseGroup testCaseGroup = Element as ITestCaseGroup;
                    parentElem.Add(testCaseGroup);
                    ElementPosition = testCaseGroup.Position;
                    _editor.AddTestCaseGroupToModel(_parentPos, testCaseGroup);
                }
            }
            return null;
        }

        public override object Undo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestCaseOrGroupContainer parentElem = model.GetElement(_parentPos) as ITestCaseOrGroupContainer;
                if (parentElem != null)
                {
                    ITestCaseGroup testCaseGroup = model.GetElement(ElementPosition) as ITestCaseGroup;
                    long nPos = testCaseGroup.Position;
                    parentElem.Remove(testCaseGroup);
                    Element = testCaseGroup;
                    _editor.RemoveElementFromModel(nPos);
                }
            }
            return null;
        }
    }
}
