/*
 * Undoable edit commands for a test table: each class changes one element of the instance returned
 * by the editor's GetInstanceToModify and, where shown, tells the editor to refresh its model
 * afterwards. Cell-edit actions read the element's current data through the shared
 * CellDataGenerator visitor before applying new data, then keep the old data. Redo and Undo are
 * therefore the same swap, and alternate calls toggle between the two values. Add, insert and
 * remove actions for inits, forces and invariants keep the list index and element position needed
 * to reverse themselves. Editor model calls are made only when the list touched is the table's
 * Forces or Invariants list.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
  /// <summary>
  /// Removes a variable type from the instance's VariableTypeMapping and restores it on Undo.
  /// </summary>
  internal class RemoveVariableTypeAction : VariableTypeAction
  {
    public RemoveVariableTypeAction(TestTableEditor editor, long nElementPosition)
      : base(editor)
    {
      this.ElementPosition = nElementPosition;
    }

    public override object Redo()
    {
      // If the editor yields no instance, nothing changes and VariableType keeps its previous
      // value.
      ITestTableObject instance = _editor.GetInstanceToModify();
      if (null != instance)
      {
        // The element at ElementPosition is kept in VariableType so Undo can add the same object
        // back.
        IVariableType vartype = instance.GetElement(ElementPosition) as IVariableType;
        instance.VariableTypeMapping.Remove(vartype);
        this.VariableType = vartype;
      }

      return null;
    }

    public override object Undo()
    {
      ITestTableObject instance = _editor.GetInstanceToModify();
      if (null != instance)
      {
        IVariableType vartype = VariableType;
        // Undo adds rather than inserts, so the restored type's position is read back afterwards;
        // a later Redo then removes it from wherever it now sits.
        instance.VariableTypeMapping.Add(vartype);
        this.ElementPosition = vartype.Position;
      }

      return null;
    }
  }

  /// <summary>
  /// Replaces one input assignment of a test step with new cell data; the _data field alternately
  /// holds the value to apply and the value it replaced.
  /// </summary>
  internal class ApplyAssignmentAction : ElementAction
  {
    private InputCellData _data;

    public ApplyAssignmentAction(TestTableEditor editor, long nElementPosition, InputCellData data)
      : base(editor, nElementPosition)
    {
      this._data = data;
    }

    public override object Redo()
    {
      if (null != _editor.GetInstanceToModify())
      {
        // If the element is not a test step the action does nothing, so _data stays unchanged.
        ITestStep step = _editor.GetInstanceToModify().GetElement(_elementPos) as ITestStep;
        if (null != step)
        {
          IAssignment assignment;
          // The assignment is found by the variable named in the cell data and is used without a
          // null check, so the step's inputs must contain that variable.
          step.Inputs.FindVariable(_data.Variable, out assignment);
          CellDataGenerator gen = CellDataGenerator.Singleton;
          // Visiting the assignment stores its current cell data in the shared generator; it is
          // read right away, before any other visit replaces it.
          assignment.Accept(gen);
          InputCellData oldData = gen.CellData as InputCellData;
          assignment.ApplyCellData(_data);
          // Example: an assignment showing 5 receives data 7; _data now holds 5, so the next Undo
          // or Redo restores 5 and stores 7 again.
          _data = oldData;
          _editor.UpdateElementOfModel(_elementPos);
        }
      }

      return null;
    }

    public override object Undo()
    {
      // Undo repeats the swap in Redo, which puts back the data saved by the previous call.
      return this.Redo();
    }
  }

  /// <summary>
  /// Shared base for duration edits; each subclass casts the step's duration to one kind and swaps
  /// _data the same way as the assignment action.
  /// </summary>
  internal abstract class ApplyDurationAction : ElementAction
  {
    protected DurationCellData _data;

    public ApplyDurationAction(TestTableEditor editor, long nElementPosition, DurationCellData data)
      : base(editor, nElementPosition)
    {
      this._data = data;
    }
  }

  internal class ApplyRepeatCountDurationAction : ApplyDurationAction
  {
    public ApplyRepeatCountDurationAction(TestTableEditor editor, long nElementPosition, DurationCellData data)
      : base(editor, nElementPosition, data)
    {
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ITestStep tstep = tsobj.GetElement(_elementPos) as ITestStep;
        // The element must be a test step whose duration is a repeat-count duration, since both
        // casts are used without checks.
        IRepeatCountTestStepDuration repetitions = tstep.Duration as IRepeatCountTestStepDuration;
        CellDataGenerator gen = CellDataGenerator.Singleton;
        repetitions.Accept(gen);
        DurationCellData oldData = gen.CellData as DurationCellData;
        // Only the Count from _data is applied; the full old data saved above is what the next
        // call applies.
        repetitions.Count = _data.Count;
        _data = oldData;
        _editor.UpdateElementOfModel(_elementPos);
      }

      return null;
    }

    public override object Undo()
    {
      return this.Redo();
    }
  }

  internal class ApplyTimespanDurationAction : ApplyDurationAction
  {
    public ApplyTimespanDurationAction(TestTableEditor editor, long nElementPosition, DurationCellData data)
      : base(editor, nElementPosition, data)
    {
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ITestStep tstep = tsobj.GetElement(_elementPos) as ITestStep;
        // The element must be a test step with a time-span duration; only the Timespan from _data
        // is copied onto it.
        ITimeSpanTestStepDuration timespan = tstep.Duration as ITimeSpanTestStepDuration;
        CellDataGenerator gen = CellDataGenerator.Singleton;
        timespan.Accept(gen);
        DurationCellData oldData = gen.CellData as DurationCellData;
        timespan.TimeSpan = _data.Timespan;
        _data = oldData;
        _editor.UpdateElementOfModel(_elementPos);
      }

      return null;
    }

    public override object Undo()
    {
      return this.Redo();
    }
  }

  internal class ApplyConditionDurationAction : ApplyDurationAction
  {
    public ApplyConditionDurationAction(TestTableEditor editor, long nElementPosition, DurationCellData data)
      : base(editor, nElementPosition, data)
    {
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ITestStep tstep = tsobj.GetElement(_elementPos) as ITestStep;
        // Condition durations take the whole cell data through ApplyCellData rather than a single
        // property.
        IConditionTestStepDuration duration = tstep.Duration as IConditionTestStepDuration;
        CellDataGenerator gen = CellDataGenerator.Singleton;
        duration.Accept(gen);
        DurationCellData oldData = gen.CellData as DurationCellData;
        duration.ApplyCellData(_data);
        _data = oldData;
        _editor.UpdateElementOfModel(_elementPos);
      }

      return null;
    }

    public override object Undo()
    {
      return this.Redo();
    }
  }

  /// <summary>
  /// Base for edits to check cells of a test step; the data is swapped on each Redo so Undo reuses
  /// Redo.
  /// </summary>
  internal abstract class ApplyCheckAction : ElementAction
  {
    protected CheckCellData _data;

    public ApplyCheckAction(TestTableEditor editor, long nElementPosition, CheckCellData data)
      : base(editor, nElementPosition)
    {
      this._data = data;
    }
  }

  internal class ApplyCheckVariableAction : ApplyCheckAction
  {
    public ApplyCheckVariableAction(TestTableEditor editor, long nElementPosition, CheckCellData data)
      : base(editor, nElementPosition, data)
    {
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ITestStep step = tsobj.GetElement(_elementPos) as ITestStep;
        if (null != step)
        {
          ICheckVariable check;
          // The check is looked up by variable in the step's Conditions and must exist there.
          step.Conditions.FindVariable(_data.Variable, out check);
          CellDataGenerator gen = CellDataGenerator.Singleton;
          check.Accept(gen);
          CheckCellData oldData = gen.CellData as CheckCellData;
          check.ApplyCellData(_data);
          _data = oldData;
          _editor.UpdateElementOfModel(_elementPos);
        }
      }

      return null;
    }

    public override object Undo()
    {
      return this.Redo();
    }
  }

  internal class ApplyCheckExpressionAction : ApplyCheckAction
  {
    public ApplyCheckExpressionAction(TestTableEditor editor, long nElementPosition, CheckCellData data)
      : base(editor, nElementPosition, data)
    {
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ITestStep step = tsobj.GetElement(_elementPos) as ITestStep;
        if (null != step)
        {
          ICheckExpression check;
          // Expression checks are found by ExpressionIndex instead of by variable; the rest
          // follows the variable check swap.
          step.Conditions.FindExpression(_data.ExpressionIndex, out check);
          CellDataGenerator gen = CellDataGenerator.Singleton;
          check.Accept(gen);
          CheckCellData oldData = gen.CellData as CheckCellData;
          check.ApplyCellData(_data);
          _data = oldData;
          _editor.UpdateElementOfModel(_elementPos);
        }
      }


      return null;
    }

    public override object Undo()
    {
      return this.Redo();
    }
  }

  /// <summary>
  /// Renames a test case, group or step and keeps the replaced name for the next call.
  /// </summary>
  internal class SetNameAction : ElementAction
  {
    private string _name;

    public SetNameAction(TestTableEditor editor, long nElementPosition, string stName)
      : base(editor, nElementPosition)
    {
      this._name = stName;
    }

    public override object Redo()
    {
      // Other element kinds are left unchanged and not refreshed.
      ITestTableElement element = _editor.GetInstanceToModify().GetElement(_elementPos);
      if (null != element)
      {
        if (element is ITestCaseOrGroup)
        {
          ITestCaseOrGroup tc = element as ITestCaseOrGroup;
          string oldName = tc.Name;
          tc.Name = _name;
          // Example: the element is named "A" and _name is "B"; Redo sets "B" and keeps "A", so
          // Undo sets "A" and keeps "B" again.
          _name = oldName;
          _editor.UpdateElementOfModel(_elementPos);
        }
        else if (element is ITestStep)
        {
          ITestStep step = element as ITestStep;
          string oldName = step.Name;
          step.Name = this._name;
          _name = oldName;
          _editor.UpdateElementOfModel(_elementPos);
        }
      }

      return null;
    }

    public override object Undo()
    {
      return this.Redo();
    }
  }

  /// <summary>
  /// Appends an init or force assignment to the assignment list at the parent position.
  /// </summary>
  internal class AddInitOrForceAction : AddElementAction
  {
    public AddInitOrForceAction(TestTableEditor editor, long nParentPosition, IAssignment assign)
      : base(editor, nParentPosition, assign)
    {
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        IAssignmentList list = tsobj.GetElement(_parentPos) as IAssignmentList;
        if (null != list)
        {
          IAssignment assign = Element as IAssignment;
          list.Add(assign);
          // The position of the added assignment is read after Add so Undo can find it again.
          this.ElementPosition = assign.Position;

          // Reference comparison: only additions to the table's Forces list are mirrored in the
          // editor's model; other assignment lists change in the object alone.
          if (tsobj.Forces == list)
          {
            _editor.AddForceToModel(assign);
          }
        }
      }

      return null;
    }

    public override object Undo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        IAssignmentList list = tsobj.GetElement(_parentPos) as IAssignmentList;
        if (null != list)
        {
          IAssignment assign = tsobj.GetElement(ElementPosition) as IAssignment;
          // The index is taken before removal, since afterwards the assignment is no longer in the
          // list; the model row to drop has the same index.
          int index = list.IndexOf(assign);
          list.Remove(assign);
          // The removed object is kept so a later Redo appends the same assignment again.
          this.Element = assign;

          if (tsobj.Forces == list)
          {
            _editor.RemoveForceFromModel(index);
          }
        }
      }

      return null;
    }
  }

  /// <summary>
  /// Inserts an assignment in front of the assignment at the given position, in that element's
  /// parent list.
  /// </summary>
  internal class InsertInitOrForceAction : InsertElementAction
  {
    public InsertInitOrForceAction(TestTableEditor editor, long nInsertAtElementPosition, IAssignment assign)
      : base(editor, nInsertAtElementPosition, assign)
    {
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        IAssignment assignAt = tsobj.GetElement(_insertAtElementPos) as IAssignment;
        if (null != assignAt)
        {
          IAssignmentList list = assignAt.Parent as IAssignmentList;
          // Example: if the target sits at index 2, the new assignment takes index 2 and the
          // target moves to 3; the model gets the same index.
          int index = list.IndexOf(assignAt);
          IAssignment assign = Element as IAssignment;
          list.Insert(index, assign);
          this.ElementPosition = assign.Position;

          if (tsobj.Forces == list)
          {
            _editor.InsertForceToModel(index, assign);
          }
        }
      }

      return null;
    }

    public override object Undo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        // Undo locates the inserted assignment by the position saved in Redo rather than by the
        // insert target.
        IAssignment assign = tsobj.GetElement(ElementPosition) as IAssignment;
        if (null != assign)
        {
          IAssignmentList list = assign.Parent as IAssignmentList;
          int index = list.IndexOf(assign);
          list.Remove(assign);
          this.Element = assign;

          if (tsobj.Forces == list)
          {
            _editor.RemoveForceFromModel(index);
          }
        }
      }

      return null;
    }
  }

  /// <summary>
  /// Removal is built on the add action with no parent and no element; Redo fills in both from the
  /// element it removes.
  /// </summary>
  internal class RemoveInitOrForceAction : AddElementAction
  {
    protected int _index;

    public RemoveInitOrForceAction(TestTableEditor editor, long nPosition)
      : base(editor, -1, null)
    {
      this.ElementPosition = nPosition;
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        IAssignment assign = tsobj.GetElement(ElementPosition) as IAssignment;
        if (null != assign)
        {
          IAssignmentList list = assign.Parent as IAssignmentList;
          // Parent position and index are saved so Undo can put the assignment back at its old
          // place in the same list.
          _parentPos = list.Position;
          _index = list.IndexOf(assign);
          // Element is captured before Remove so the object survives for Undo.
          this.Element = assign;
          list.Remove(assign);

          if (tsobj.Forces == list)
          {
            _editor.RemoveForceFromModel(_index);
          }
        }
      }

      return null;
    }

    public override object Undo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        IAssignmentList list = tsobj.GetElement(_parentPos) as IAssignmentList;
        if (null != list)
        {
          IAssignment assign = Element as IAssignment;
          // Undo reinserts at the saved index rather than appending, keeping the list order and
          // the model row order as they were before removal.
          list.Insert(_index, assign);
          this.ElementPosition = assign.Position;

          if (tsobj.Forces == list)
          {
            _editor.InsertForceToModel(_index, assign);
          }
        }
      }

      return null;
    }
  }

  /// <summary>
  /// Changes the cell data of an init or force assignment, swapping new and old data on each call.
  /// </summary>
  internal class UpdateInitOrForceAction : ElementAction
  {
    private InputCellData _data;

    public UpdateInitOrForceAction(TestTableEditor editor, long nPosition, InputCellData data)
      : base(editor, nPosition)
    {
      _data = data;
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        IAssignment assign = tsobj.GetElement(_elementPos) as IAssignment;
        if (null != assign)
        {
          IAssignmentList list = assign.Parent as IAssignmentList;
          // The index locates the matching row in the editor's force model.
          int index = list.IndexOf(assign);
          CellDataGenerator gen = CellDataGenerator.Singleton;
          assign.Accept(gen);
          InputCellData oldData = gen.CellData as InputCellData;
          // inputData keeps the data just applied, because _data is overwritten with the old data
          // before the model is updated.
          InputCellData inputData = _data;
          assign.ApplyCellData(inputData);
          _data = oldData;

          if (tsobj.Forces == list)
          {
            _editor.UpdateForceInModel(index, inputData);
          }
        }
      }

      return null;
    }

    public override object Undo()
    {
      return this.Redo();
    }
  }

  /// <summary>
  /// Appends a check variable to the check list at the parent position; only the Invariants list is
  /// mirrored in the editor's model.
  /// </summary>
  internal class AddInvariantAction : AddElementAction
  {
    public AddInvariantAction(TestTableEditor editor, long nParentPosition, ICheckVariable checkVar)
      : base(editor, nParentPosition, checkVar)
    {
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ICheckList list = tsobj.GetElement(_parentPos) as ICheckList;
        if (null != list)
        {
          ICheckVariable checkVar = Element as ICheckVariable;
          list.Add(checkVar);
          this.ElementPosition = checkVar.Position;

          if (tsobj.Invariants == list)
          {
            _editor.AddInvariantToModel(checkVar);
          }
        }
      }

      return null;
    }

    public override object Undo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ICheckVariable checkVar = tsobj.GetElement(ElementPosition) as ICheckVariable;
        if (null != checkVar)
        {
          ICheckList list = checkVar.Parent as ICheckList;
          // Index is read before removal so the model row removed matches the list entry.
          int index = list.IndexOf(checkVar);
          list.Remove(checkVar);
          this.Element = checkVar;

          if (tsobj.Invariants == list)
          {
            _editor.RemoveInvariantFromModel(index);
          }
        }
      }

      return null;
    }
  }

  /// <summary>
  /// Inserts a check variable in front of the one at the given position, shifting it and the
  /// following entries down by one.
  /// </summary>
  internal class InsertInvariantAction : InsertElementAction
  {
    public InsertInvariantAction(TestTableEditor editor, long nInsertAtElementPosition,
      ICheckVariable checkVar)
      : base(editor, nInsertAtElementPosition, checkVar)
    {
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ICheckVariable checkVar = tsobj.GetElement(_insertAtElementPos) as ICheckVariable;
        if (null != checkVar)
        {
          ICheckList list = checkVar.Parent as ICheckList;
          int index = list.IndexOf(checkVar);
          // checkVar is the insert target and checkVar2 the stored element being inserted.
          ICheckVariable checkVar2 = Element as ICheckVariable;
          list.Insert(index, checkVar2);
          this.ElementPosition = checkVar2.Position;

          if (tsobj.Invariants == list)
          {
            _editor.InsertInvariantToModel(index, checkVar2);
          }
        }
      }

      return null;
    }

    public override object Undo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ICheckVariable checkVar = tsobj.GetElement(ElementPosition) as ICheckVariable;
        if (null != checkVar)
        {
          ICheckList list = checkVar.Parent as ICheckList;
          int index = list.IndexOf(checkVar);
          list.Remove(checkVar);
          this.Element = checkVar;

          if (tsobj.Invariants == list)
          {
            _editor.RemoveInvariantFromModel(index);
          }
        }
      }

      return null;
    }
  }

  /// <summary>
  /// Removes a check variable; like the init or force removal it starts with no parent or element
  /// and learns both in Redo.
  /// </summary>
  internal class RemoveInvariantAction : AddElementAction
  {
    protected int _index;

    public RemoveInvariantAction(TestTableEditor editor, long nPosition)
      : base(editor, -1, null)
    {
      this.ElementPosition = nPosition;
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ICheckVariable checkVar = tsobj.GetElement(ElementPosition) as ICheckVariable;
        if (null != checkVar)
        {
          ICheckList list = checkVar.Parent as ICheckList;
          _parentPos = list.Position;
          // Saved parent position and index let Undo reinsert at the same place.
          _index = list.IndexOf(checkVar);
          this.Element = checkVar;
          list.Remove(checkVar);

          if (tsobj.Invariants == list)
          {
            _editor.RemoveInvariantFromModel(_index);
          }
        }
      }

      return null;
    }

    public override object Undo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ICheckList list = tsobj.GetElement(_parentPos) as ICheckList;
        if (null != list)
        {
          ICheckVariable checkVar = Element as ICheckVariable;
          // Reinserts at the saved index and reads the new position for the next Redo.
          list.Insert(_index, checkVar);
          this.ElementPosition = checkVar.Position;

          if (tsobj.Invariants == list)
          {
            _editor.InsertInvariantToModel(_index, checkVar);
          }
        }
      }

      return null;
    }
  }

  /// <summary>
  /// Replaces a check variable's cell data, swapping new and old data so Undo reuses Redo.
  /// </summary>
  internal class UpdateInvariantAction : ElementAction
  {
    private CheckCellData _data;

    public UpdateInvariantAction(TestTableEditor editor, long nPosition, CheckCellData data)
      : base(editor, nPosition)
    {
      _data = data;
    }

    public override object Redo()
    {
      ITestTableObject tsobj = _editor.GetInstanceToModify();
      if (null != tsobj)
      {
        ICheckVariable checkVar = tsobj.GetElement(_elementPos) as ICheckVariable;
        if (null != checkVar)
        {
          ICheckList list = checkVar.Parent as ICheckList;
          int index = list.IndexOf(checkVar);
          CellDataGenerator gen = CellDataGenerator.Singleton;
          checkVar.Accept(gen);
          CheckCellData oldData = gen.CellData as CheckCellData;
          // checkData keeps the applied value for the model update after _data has taken the old
          // value.
          CheckCellData checkData = _data;
          checkVar.ApplyCellData(checkData);
          _data = oldData;

          // Only invariants update the editor's model row at the same index; checks in other lists
          // change in the object alone.
          if (tsobj.Invariants == list)
          {
            _editor.UpdateInvariantInModel(index, checkData);
          }
        }
      }

      return null;
    }

    public override object Undo()
    {
      return this.Redo();
    }
  }
}
