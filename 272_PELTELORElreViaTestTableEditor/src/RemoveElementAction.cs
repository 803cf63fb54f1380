/*
 * Undoable removal of a test step, test case or test case group named by its position. Redo
 * detaches the element from its parent and records three things: the parent's position, the
 * element's index within the parent and the element itself. Undo uses these to put the same object
 * back at the same index and to reinsert it into the editor's view model. Redo has to run first,
 * since until then the parent position is -1 and Element is null, which makes Undo do nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Reuses AddElementAction's parent position, Element and ElementPosition as the state needed
    /// to restore the element.
    /// </summary>
    internal class RemoveElementAction : AddElementAction
    {
        /// <summary>
        /// Index of the element inside its parent's list at the moment it was removed.
        /// </summary>
        protected int _index;

        public RemoveElementAction(TestTableEditor editor, long nPosition)
            : base(editor, -1, null)
        {
            ElementPosition = nPosition;
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestTableElement element = model.GetElement(ElementPosition);
                if (element is ITestStep)
                {
                    ITestStep step = element as ITestStep;
                    ITestCase parentElem = step.Parent.Parent as ITestCase;
                    _parentPos = parentElem.Position;
                    // The index is captured before Remove, since it must reflect the step's place
                    // while it is still in the list.
                    _index = parentElem.Teststeps.IndexOf(step);
                    Element = step;
                    parentElem.Teststeps.Remove(step);
                    _editor.RemoveElementFromModel(step.Position);
                }
                else if (element is ITestCaseOrGroup)
                {
                    ITestCaseOrGroup step = element as ITestCaseOrGroup;
                    // Test cases and groups share one branch here because they sit in the same
                    // kind of container.
                    ITestCaseOrGroupContainer parentElem = step.Parent as ITestCaseOrGroupContainer;
                    _parentPos = parentElem.Position;
                    _index = parentElem.IndexOf(step);
                    Element = step;
                    parentElem.Remove(step);
                    _editor.RemoveElementFromModel(step.Position);
                }
            }
            return null;
        }

        public override object Undo()
        {
            ITestTableElement element = Element;
            if (element != null)
            {
                ITestTableObject model = _editor.GetInstanceToModify();
                if (model != null)
                {
                    // Undo branches on the concrete kind because the editor has a separate insert
                    // method for steps, cases and groups.
                    if (element is ITestStep)
                    {
                        ITestCase parentElem = model.GetElement(_parentPos) as ITestCase;
                        if (parentElem != null)
                        {
                            ITestStep step = element as ITestStep;
                            // Example: steps [s0, s1, s2] with s1 removed leaves _index = 1, so
                            // inserting at 1 restores [s0, s1, s2].
                            parentElem.Teststeps.Insert(_index, step);
                            ElementPosition = step.Position;
                            _editor.InsertTestStepFromModel(_parentPos, _index, step);
                        }
                    }
                    else if (element is ITestCase)
                    {
                        ITestCaseOrGroupContainer parentElem = model.GetElement(_parentPos) as ITestCaseOrGroupContainer;
                        if (parentElem != null)
                        {
                            ITestCase step = element as ITestCase;
                            parentElem.Insert(_index, step);
                            ElementPosition = step.Position;
                            _editor.InsertTestCaseToModel(_parentPos, _index, step);
                        }
                    }
                    else if (element is ITestCaseGroup)
                    {
                        ITestCaseOrGroupContainer parentElem = model.GetElement(_parentPos) as ITestCaseOrGroupContainer;
                        if (parentElem != null)
                        {
                            ITestCaseGroup group = element as ITestCaseGroup;
                            parentElem.Insert(_index, group);
                            ElementPosition = group.Position;
                            _editor.InsertTestCaseGroupToModel(_parentPos, _index, group);
                        }
                    }
                }
            }
            return null;
        }
    }
}
