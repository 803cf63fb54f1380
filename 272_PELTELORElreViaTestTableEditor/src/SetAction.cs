/*
 * Undoable edits of single properties of a test table element: its comment, whether a step calls
 * the testee, a step's input assignment or check for one variable, a check expression at an index,
 * and a step's duration. Each action holds one value and, on Redo, swaps it with the value
 * currently on the element found at the stored position, then asks the editor to refresh that
 * element's view. Because the swap stores the old value in place of the new one, Undo just calls
 * Redo again, and each pair of calls toggles between the two states.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Sets the comment of a test step or of a test case or group.
    /// </summary>
    internal class SetCommentAction : ElementAction
    {
        private string _comment;

        public SetCommentAction(TestTableEditor editor, long nElementPosition, string stComment)
            : base(editor, nElementPosition)
        {
            _comment = stComment;
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestTableElement element = model.GetElement(_elementPos);
                if (element != null)
                {
                    if (element is ITestStep)
                    {
                        ITestStep elem = element as ITestStep;
                        string stComment = elem.Comment;
                        elem.Comment = _comment;
                        // Example: the element has "old" and the action holds "new"; Redo writes
                        // "new" and keeps "old", so the next call writes "old" back and keeps
                        // "new".
                        _comment = stComment;
                        // The view is refreshed by position only after the model object has
                        // changed.
                        _editor.UpdateElementOfModel(_elementPos);
                    }
                    else if (element is ITestCaseOrGroup)
                    {
                        ITestCaseOrGroup elem = element as ITestCaseOrGroup;
                        string stComment = elem.Comment;
                        elem.Comment = _comment;
                        _comment = stComment;
                        _editor.UpdateElementOfModel(_elementPos);
                    }
                }
            }
            return null;
        }

        public override object Undo()
        {
            return Redo();
        }
    }

    /// <summary>
    /// Toggles the CallTestee flag of a test step; elements of other kinds are left unchanged.
    /// </summary>
    internal class SetCallAction : ElementAction
    {
        /// <summary>
        /// Holds the flag to write and, after each call, the flag that was replaced.
        /// </summary>
        private bool _call;

        public SetCallAction(TestTableEditor editor, long nElementPosition, bool bCallTestee)
            : base(editor, nElementPosition)
        {
            _call = bCallTestee;
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestTableElement element = model.GetElement(_elementPos);
                if (element != null && element is ITestStep)
                {
                    ITestStep elem = element as ITestStep;
                    bool bCall = elem.CallTestee;
                    elem.CallTestee = _call;
                    _call = bCall;
                    _editor.UpdateElementOfModel(_elementPos);
                }
            }
            return null;
        }

        public override object Undo()
        {
            return Redo();
        }
    }

    /// <summary>
    /// Places, replaces or removes the input assignment for one variable in a step; a null
    /// assignment means remove.
    /// </summary>
    internal class SetAssignmentAction : ElementAction
    {
        private string _variable;
        /// <summary>
        /// Assignment to place; after each Redo it holds the one that was there before, possibly
        /// null.
        /// </summary>
        private IAssignment _assign;

        public SetAssignmentAction(TestTableEditor editor, long nElementPosition, string stVariable, IAssignment assign)
            : base(editor, nElementPosition)
        {
            _variable = stVariable;
            _assign = assign;
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestStep step = model.GetElement(_elementPos) as ITestStep;
                if (step != null)
                {
                    // A pasted assignment is renamed to the target variable so that the next
                    // lookup by name finds it.
                    if (_assign != null && _assign.Variable != _variable)
                    {
                        _assign.Variable = _variable;
                    }
                    // FindVariable gives the index of the existing assignment for this variable
                    // and the assignment itself, or a null assignment if none exists.
                    int i = step.Inputs.FindVariable(_variable, out IAssignment assignment);
                    if (assignment != null)
                    {
                        if (_assign != null)
                            step.Inputs[i] = _assign;
                        else
                            step.Inputs.RemoveAt(i);
                    }
                    else if (_assign != null)
                        step.Inputs.Add(_assign);
                    // The old assignment, null when none existed, becomes the stored value.
                    // Example: with no assignment for x and a held, Redo adds a and stores null;
                    // Undo finds a, sees null held, removes it and stores a.
                    _assign = assignment;
                    _editor.UpdateElementOfModel(_elementPos);
                }
            }
            return null;
        }

        public override object Undo()
        {
            return Redo();
        }
    }

    /// <summary>
    /// Same replace, remove or add swap as the assignment action, applied to the step's variable
    /// checks.
    /// </summary>
    internal class SetCheckVariableAction : ElementAction
    {
        private string _variable;
        private ICheckVariable _pastedCheck;

        public SetCheckVariableAction(TestTableEditor editor, long nElementPosition, string stVariable, ICheckVariable check)
            : base(editor, nElementPosition)
        {
            _variable = stVariable;
            _pastedCheck = check;
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestStep step = model.GetElement(_elementPos) as ITestStep;
                if (step != null)
                {
                    if (_pastedCheck != null && _pastedCheck.Variable != _variable)
                    {
                        _pastedCheck.Variable = _variable;
                    }
                    int i = step.Conditions.FindVariable(_variable, out ICheckVariable check);
                    if (check != null)
                    {
                        if (_pastedCheck != null)
                        {
                            step.Conditions[i] = _pastedCheck;
                        }
                        else
                            step.Conditions.RemoveAt(i);
                    }
                    else if (_pastedCheck != null)
                        step.Conditions.Add(_pastedCheck);
                    _pastedCheck = check;
                    _editor.UpdateElementOfModel(_elementPos);
                }
            }
            return null;
        }

        public override object Undo()
        {
            return Redo();
        }
    }

    /// <summary>
    /// Swaps the check expression found at the given expression index, or adds one if none is found
    /// there; a null check removes it.
    /// </summary>
    internal class SetCheckExpressionAction : ElementAction
    {
        private int _exprIndex;
        private ICheckExpression _pastedCheck;

        public SetCheckExpressionAction(TestTableEditor editor, long nElementPosition, int nExpressionIndex, ICheckExpression check)
            : base(editor, nElementPosition)
        {
            _exprIndex = nExpressionIndex;
            _pastedCheck = check;
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestStep step = model.GetElement(_elementPos) as ITestStep;
                if (step != null)
                {
                    // Unlike variable checks, expressions are found by index, so the pasted check
                    // is not renamed.
                    int i = step.Conditions.FindExpression(_exprIndex, out ICheckExpression check);
                    if (check != null)
                    {
                        if (_pastedCheck != null)
                        {
                            step.Conditions[i] = _pastedCheck;
                        }
                        else
                            step.Conditions.RemoveAt(i);
                    }
                    else if (_pastedCheck != null)
                        step.Conditions.Add(_pastedCheck);
                    _pastedCheck = check;
                    _editor.UpdateElementOfModel(_elementPos);
                }
            }
            return null;
        }

        public override object Undo()
        {
            return Redo();
        }
    }

    /// <summary>
    /// Swaps a step's duration object with the stored one.
    /// </summary>
    internal class SetDurationAction : ElementAction
    {
        private ITestStepDuration _duration;

        public SetDurationAction(TestTableEditor editor, long nElementPosition, ITestStepDuration duration)
            : base(editor, nElementPosition)
        {
            _duration = duration;
        }

        public override object Redo()
        {
            ITestTableObject model = _editor.GetInstanceToModify();
            if (model != null)
            {
                ITestTableElement element = model.GetElement(_elementPos);
                if (element != null && element is ITestStep)
                {
                    ITestStep step = element as ITestStep;
                    ITestStepDuration duration = step.Duration;
                    step.Duration = _duration;
                    _duration = duration;
                    _editor.UpdateElementOfModel(_elementPos);
                }
            }
            return null;
        }

        public override object Undo()
        {
            return Redo();
        }
    }
}
