/*
 * Undoable actions that insert a new test step, test case or group directly before an existing
 * element, which is named by its position. Redo resolves that anchor element, finds its index in
 * its parent's list and inserts the new element at that index, pushing the anchor one place down.
 * The new position is saved in ElementPosition, and the editor's view model is told to insert at
 * the same parent position and index. Undo looks the new element up by ElementPosition, detaches
 * it from whichever parent it now has and asks the editor to remove it, keeping the instance in
 * Element for a later Redo.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
    internal class InsertTestStepAction : InsertElementAction
    {
        public InsertTestStepAction(TestTableEditor editor, long nInsertAtElementPosition, ITestStep testStep)
            : base(editor, nInsertAtElementPosition, testStep)
        {
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                // If the anchor position no longer resolves to a test step, the insert is skipped
                // entirely.
                ITestStep step = model.GetElement(_insertAtElementPos) as ITestStep;
                if (step != null)
                {
                    // A step sits two Parent levels below its test case, so the test case is
                    // fetched through Parent.Parent.
                    ITestCase parentElem = step.Parent.Parent as ITestCase;
                    // Example: with steps [s0, s1, s2] and the anchor s1, the index is 1 and the
                    // list becomes [s0, new, s1, s2].
                    int nIndex = parentElem.Teststeps.IndexOf(step);
                    ITestStep testStep = Element as ITestStep;
                    parentElem.Teststeps.Insert(nIndex, testStep);
                    ElementPosition = testStep.Position;
                    // The editor gets the parent's position and the same index so its rows line up
                    // with the object tree.
                    _editor.InsertTestStepFromModel(parentElem.Position, nIndex, testStep);
                }
            }
            return null;
        }

        public override object Undo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestStep step = model.GetElement(ElementPosition) as ITestStep;
                if (step != null)
                {
                    // Undo takes the parent from the inserted step itself, not from the anchor, so
                    // it does not depend on the anchor still existing.
                    ITestCase parentElem = step.Parent.Parent as ITestCase;
                    long nPos = step.Position;
                    parentElem.Teststeps.Remove(step);
                    Element = step;
                    _editor.RemoveElementFromModel(nPos);
                }
            }
            return null;
        }
    }

    internal class InsertTestCaseAction : InsertElementAction
    {
        public InsertTestCaseAction(TestTableEditor editor, long nInsertAtElementPosition, ITestCase testCase)
            : base(editor, nInsertAtElementPosition, testCase)
        {
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                // The anchor may be a test case or a group; both live in an
                // ITestCaseOrGroupContainer, so the new case can be placed before either.
                ITestCaseOrGroup step = model.GetElement(_insertAtElementPos) as ITestCaseOrGroup;
                if (step != null)
                {
                    ITestCaseOrGroupContainer parentElem = step.Parent as ITestCaseOrGroupContainer;
                    int nIndex = parentElem.IndexOf(step);
                    ITestCase testCase = Element as ITestCase;
                    parentElem.Insert(nIndex, testCase);
                    ElementPosition = testCase.Position;
                    _editor.InsertTestCaseToModel(parentElem.Position, nIndex, testCase);
                }
            }
            return null;
        }

        public override object Undo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestCase testCase = model.GetElement(ElementPosition) as ITestCase;
                if (testCase != null)
                {
                    ITestCaseOrGroupContainer parentElem = testCase.Parent as ITestCaseOrGroupContainer;
                    // Position is read while the case is still attached, before Remove.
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
    /// Same insert-before pattern for a test case group.
    /// </summary>
    internal class InsertTestCaseGroupAction : InsertElementAction
    {
        public InsertTestCaseGroupAction(TestTableEditor editor, long nInsertAtElementPosition, ITestCaseGroup group)
            : base(editor, nInsertAtElementPosition, group)
        {
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestCaseOrGroup step = model.GetElement(_insertAtElementPos) as ITestCaseOrGroup;
                if (step != null)
                {
                    ITestCaseOrGroupContainer parentElem = step.Parent as ITestCaseOrGroupContainer;
                    int nIndex = parentElem.IndexOf(step);
                    ITestCaseGroup testCaseGroup = Element as ITestCaseGroup;
                    parentElem.Insert(nIndex, testCaseGroup);
                    ElementPosition = testCaseGroup.Position;
                    _editor.InsertTestCaseGroupToModel(parentElem.Position, nIndex, testCaseGroup);
                }
            }
            return null;
        }

        public override object Undo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestCaseGroup testCaseGroup = model.GetElement(ElementPosition) as ITestCaseGroup;
                if (testCaseGroup != null)
                {
                    ITestCaseOrGroupContainer parentElem = testCaseGroup.Parent as ITestCaseOrGroupContainer;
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
