/*
 * Represents one test step as a leaf row of the table tree. It caches the step's name, comment,
 * call flag, duration and per-column input and check cell data, all read from the step by
 * LoadData. GetValue serves cells from that cache and adds default input cells or Skip check cells
 * for columns that have no entry yet, so every variable or expression column always has an object
 * to edit. SetValue turns an edited cell into an undoable action on the writable step, applies it
 * with Redo and records it with the editor's undo manager, while ReloadData refills the cache from
 * the readable step. Mark and Unmark set or clear highlight flags on cached cells and raise a
 * change event for this row only when a flag actually changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	internal class TestStepNode : AbstractNode
	{
		/// <summary>
		/// Passes the step's Position to the base node. The name cell is created once here with the
		/// step icon and is then reused by every GetValue call for the Name column.
		/// </summary>
		public TestStepNode(TableModel model, ITreeTableNode parent, ITestStep step)
			: base(model, parent, step.Position)
		{
			_nameCell = new ImageValueCellData();
			_nameCell.Image = Images.TestStep.Value;
			LoadData(step);
		}

		/// <summary>
		/// Uses position 0 and loads no data, so every cache field stays unset; GetValue, Mark and
		/// Unmark dereference those fields.
		/// </summary>
		protected TestStepNode(TableModel model, ITreeTableNode parent)
			: base(model, parent, 0)
		{ }

		/// <summary>
		/// Copies the plain values first, then builds cell data for the duration, inputs and
		/// conditions through the shared CellDataGenerator.
		/// </summary>
		private void LoadData(ITestStep step)
		{
			_name = step.Name;
			_callTestee = step.CallTestee;
			_comment = step.Comment;

			var generator = CellDataGenerator.Singleton;
			if (step.Duration != null)
			{
				// The generator works as a visitor: Accept leaves its result in
				// generator.CellData, so that property must be read right after this call, before
				// the generator is used again.
				step.Duration.Accept(generator);
				_duration = generator.CellData as DurationCellData;
			}
			else
			{
				// A step without a duration object is shown as a Single duration. SetValue relies
				// on the same rule in reverse and removes the duration object when Single is
				// chosen.
				_duration = new DurationCellData();
				_duration.DurationType = DurationType.Single;
			}

			// Inputs and conditions become separate lists. Variable checks and expression checks
			// share _checks and are told apart by FindVariable and FindExpression.
			_inputs = generator.CreateDataList(step.Inputs);
			_checks = generator.CreateDataList(step.Conditions);
		}

		#region Node methods
		/// <summary>
		/// A step is always a leaf, so GetChild, GetIndex and SwapChildren throw instead of
		/// returning anything.
		/// </summary>
		public override int ChildCount
		{
			get { return 0; }
		}

		public override ITreeTableNode GetChild(int nIndex)
		{
			throw new InvalidOperationException();
		}

		public override int GetIndex(ITreeTableNode node)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Looks up the column by index and returns the cell object for its type. Input, Condition
		/// and Expression cells come from the cached lists. Duration and Name return the single
		/// cached objects, and Call returns the plain bool.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			TableColumn column = _model.Columns[nColumnIndex];
			ColumnType columnType = column.Type;
			switch (columnType)
			{
				case ColumnType.Input:
					{
						var variableColumn = column as VariableTableColumn;
						var data = _inputs.FindVariable(variableColumn.Variable);
						// A variable column the step has no assignment for gets a new empty input
						// cell. The cell is stored in _inputs, so later calls return the same
						// object instead of creating another one.
						if (data == null)
						{
							data = new InputCellData();
							data.Variable = variableColumn.Variable;
							data.Value = null;
							_inputs.Add(data);
						}
						return data;
					}

				case ColumnType.Condition:
					{
						var variableColumn = column as VariableTableColumn;
						var data = _checks.FindVariable(variableColumn.Variable);
						if (data == null)
						{
							data = new CheckCellData();
							// Skip marks a condition cell as holding no check, and SetValue treats
							// Skip as "nothing to add". For example, a step whose conditions do
							// not mention a newly added variable column shows that column as Skip.
							data.CheckType = CheckType.Skip;
							data.Variable = variableColumn.Variable;
							_checks.Add(data);
						}
						return data;
					}

				case ColumnType.Duration:
					return _duration;

				case ColumnType.Expression:
					{
						var expressionColumn = column as ExpressionTableColumn;
						// Expression cells are matched by the column's Index and not by a
						// variable. A missing cell is added as Skip with that index.
						var data = _checks.FindExpression(expressionColumn.Index);
						if (data == null)
						{
							data = new CheckCellData();
							data.CheckType = CheckType.Skip;
							data.ExpressionIndex = expressionColumn.Index;
							_checks.Add(data);
						}
						return data;
					}

				case ColumnType.Name:
					{
						// The step number shown is 1-based. For example, the third child of its
						// parent has index 2 and is displayed as number 3.
						var index = Parent.GetIndex(this) + 1;
						// The number goes into one of two format strings, depending on whether the
						// step has a name. The name itself stays in Value, so a text editor
						// changes only the name and leaves the numbering text alone.
						if (!string.IsNullOrEmpty(_name))
						{
							_nameCell.Format = string.Format(Strings.Step0_0, index);
							_nameCell.Value = _name;
						}
						else
						{
							_nameCell.Format = string.Format(Strings.Step0, index);
							_nameCell.Value = "";
						}
						return _nameCell;
					}

				case ColumnType.Call:
					return _callTestee;
			}
			// Reached for any column type the switch above does not return for.
			throw new InvalidOperationException(Strings.NoColumnForThatIndex);
		}

		public override bool HasChildren
		{
			get { return false; }
		}

		public override bool IsEditable(int nColumnIndex)
		{
			return true;
		}

		/// <summary>
		/// Does nothing unless WritableElement is an ITestStep. Each column case only chooses an
		/// IUndoableAction, and the shared code at the end applies and records it. Actions address
		/// the step by its Position and not by reference.
		/// </summary>
		public override void SetValue(int nColumnIndex, object value)
		{
			ITestStep step = this.WritableElement as ITestStep;
			if (step != null)
			{
				var editor = _model.Editor;
				IUndoableAction action = null;
				var column = _model.Columns[nColumnIndex];
				var columnType = column.Type;
				switch (columnType)
				{
					case ColumnType.Input:
						{
							var cellData = value as InputCellData;
							// A ListIndex of 0 or more means the cell maps to an existing entry in
							// step.Inputs. Clearing its text removes that assignment through
							// SetAssignmentAction with null, and any other text is applied to it
							// in place.
							if (cellData.ListIndex >= 0)
							{
								var assignment = step.Inputs[cellData.ListIndex];
								if (string.IsNullOrEmpty(cellData.Value))
								{
									action = new SetAssignmentAction(editor, step.Position, assignment.Variable, null);
								}
								else
								{
									action = new ApplyAssignmentAction(editor, step.Position, cellData);
								}
							}
							else if (!string.IsNullOrEmpty(cellData.Value))
							{
								var newAssignment = APEnvironment.CreateAssignment();
								newAssignment.ApplyCellData(cellData);
								action = new SetAssignmentAction(editor, step.Position, cellData.Variable, newAssignment);
							}
							break;
						}

					case ColumnType.Duration:
						{
							var cellData = value as DurationCellData;
							// Single removes any duration object. For the other types, an existing
							// duration of the same kind is changed in place, while a missing one
							// or one of another kind is replaced by a new object. For example, a
							// step with a timespan duration switched to RepeatCount fails the cast
							// on the next line, so a new repeat-count duration with cellData.Count
							// replaces it.
							switch (cellData.DurationType)
							{
								case DurationType.Single:
									if (step.Duration != null)
									{
										action = new SetDurationAction(editor, step.Position, null);
									}
									break;
								case DurationType.RepeatCount:
									{
										var repeatCountDuration = step.Duration as IRepeatCountTestStepDuration;
										if (repeatCountDuration == null)
										{
											repeatCountDuration = APEnvironment.CreateDurationRepeatCount();
											repeatCountDuration.Count = cellData.Count;
											action = new SetDurationAction(editor, step.Position, repeatCountDuration);
										}
										else
										{
											action = new ApplyRepeatCountDurationAction(editor, step.Position, cellData);
										}
									}
									break;
								case DurationType.Timespan:
									{
										var timespanDuration = step.Duration as ITimeSpanTestStepDuration;
										if (timespanDuration == null)
										{
											timespanDuration = APEnvironment.CreateDurationTimespan();
											timespanDuration.TimeSpan = cellData.Timespan;
											action = new SetDurationAction(editor, step.Position, timespanDuration);
										}
										else
										{
											action = new ApplyTimespanDurationAction(editor, step.Position, cellData);
										}
									}
									break;
								case DurationType.Condition:
									{
										var conditionDuration = step.Duration as IConditionTestStepDuration;
										if (conditionDuration == null)
										{
											conditionDuration = APEnvironment.CreateDurationCondition();
											conditionDuration.ApplyCellData(cellData);
											action = new SetDurationAction(editor, step.Position, conditionDuration);
										}
										else
										{
											action = new ApplyConditionDurationAction(editor, step.Position, cellData);
										}
									}
									break;
								default:
									{
										// Any DurationType not handled above is rejected.
										throw new InvalidOperationException();
									}
							}
							break;
						}

					case ColumnType.Condition:
						{
							var cellData = value as CheckCellData;
							// For an existing check, Skip removes it. A check of the same type is
							// updated in place, and a different type is replaced by a new check of
							// the chosen type filled from the cell.
							if (cellData.ListIndex >= 0)
							{
								//modify existing
								if (cellData.CheckType == CheckType.Skip)
								{
									action = new SetCheckVariableAction(editor, step.Position, cellData.Variable, null);
								}
								else
								{
									var check = step.Conditions[cellData.ListIndex];

									// IsSameType compares the chosen CheckType with the kind of
									// the current check object, which decides between updating in
									// place and replacing.
									if (cellData.CheckType.IsSameType(check))
									{
										action = new ApplyCheckVariableAction(editor, step.Position, cellData);
									}
									else
									{
										var newCheck = cellData.CheckType.CreateCheck();
										newCheck.ApplyCellData(cellData);
										action = new SetCheckVariableAction(editor, step.Position, cellData.Variable, (ICheckVariable)newCheck);
									}
								}
							}
							else if (cellData.CheckType != CheckType.Skip)
							{
								//only add new check if checkType is not skip, otherwise we set CheckType = empty again
								var newCheck = cellData.CheckType.CreateCheck();
								newCheck.ApplyCellData(cellData);
								action = new SetCheckVariableAction(editor, step.Position, cellData.Variable, (ICheckVariable)newCheck);
							}
							break;
						}

					// Expressions are addressed by ExpressionIndex. Unlike variable checks, an
					// existing expression that is not Skip is always updated in place, with no
					// comparison of types.
					case ColumnType.Expression:
						{
							var cellData = value as CheckCellData;
							if (cellData.ListIndex >= 0)
							{
								//modify existing
								if (cellData.CheckType == CheckType.Skip)
								{
									action = new SetCheckExpressionAction(editor, step.Position, cellData.ExpressionIndex, null);
								}
								else
								{
									action = new ApplyCheckExpressionAction(editor, step.Position, cellData);
								}
							}
							else if (cellData.CheckType != CheckType.Skip)
							{
								//only add new check if checkType is not skip, otherwise we set CheckType = empty again
								var newExpression = APEnvironment.CreateCheckExpression();
								((ICheck)newExpression).ApplyCellData(cellData);
								action = new SetCheckExpressionAction(editor, step.Position, cellData.ExpressionIndex, newExpression);
							}
							break;
						}

					case ColumnType.Name:
						{
							var cellData = value as ImageValueCellData;
							// The cell's Value becomes the new name, and an empty string is passed
							// on as is.
							action = new SetNameAction(editor, step.Position, cellData.Value);
						}
						break;

					case ColumnType.Call:
						// The Call column delivers a bool, and the cast throws if the value is
						// anything else.
						action = new SetCallAction(editor, step.Position, (bool)value);
						break;

					default:
						throw new InvalidOperationException(Strings.NoColumnForThatIndex);
				}

				// The action stays null when the edit changes nothing, for example a new input
				// cell left empty or Single chosen for a step with no duration. In that case
				// nothing is applied and no undo entry is created.
				if (action != null)
				{
					// Redo performs the change. The action is recorded only after that, so the
					// undo manager holds just actions that have already been applied.
					action.Redo();
					editor.UndoManager.AddAction(action);
				}
			}
		}

		public override void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Only the Name column can have a tooltip: a "Comment" heading line followed by the step's
		/// comment, or null when the comment is empty. Any unknown column type throws.
		/// </summary>
		public override string GetToolTipText(int nColumnIndex)
		{
			var column = _model.Columns[nColumnIndex];
			var columnType = column.Type;
			switch (columnType)
			{
				case ColumnType.Duration:
				case ColumnType.Input:
				case ColumnType.Condition:
				case ColumnType.Expression:
				case ColumnType.Call:
					return null;

				case ColumnType.Name:
					{
						if (!string.IsNullOrEmpty(_comment))
						{
							StringBuilder builder = new StringBuilder();
							builder.AppendLine(Strings.Comment);
							builder.AppendLine(_comment);
							return builder.ToString();
						}
						return null;
					}

				default:
					throw new InvalidOperationException(Strings.NoColumnForThatIndex);
			}
		}
		#endregion

		/// <summary>
		/// Reads from ReadableElement, whereas SetValue writes through WritableElement. All cached
		/// fields are assigned again, so cell objects handed out earlier are no longer the ones in
		/// the cache.
		/// </summary>
		public override void ReloadData()
		{
			var step = this.ReadableElement as ITestStep;
			LoadData(step);
		}


		/// <summary>
		/// Sets the highlight flag on the cached cell for a given step element. Assignments and
		/// variable checks are found by variable, expression checks by position, and a duration
		/// marks the duration cell. If no cell matches, or the element is of another kind, no event
		/// is raised.
		/// </summary>
		internal void Mark(ITestTableElement element)
		{
			bool markChanged = false;
			if (element is IAssignment)
			{
				var data = _inputs.FindVariable((element as IAssignment).Variable);
				if (data != null)
				{
					data.Marked = true;
					markChanged = true;
				}
			}
			else if (element is ICheckVariable)
			{
				var data = _checks.FindVariable((element as ICheckVariable).Variable);
				if (data != null)
				{
					data.Marked = true;
					markChanged = true;
				}
			}
			else if (element is ICheckExpression)
			{
				// The expression's position in the step's Conditions list is the value passed to
				// FindExpression.
				var index = (ReadableElement as ITestStep).Conditions.IndexOf(element as ICheckExpression);
				var data = _checks.FindExpression(index);
				if (data != null)
				{
					data.Marked = true;
					markChanged = true;
				}
			}
			else if (element is ITestStepDuration)
			{
				_duration.Marked = true;
				markChanged = true;
			}

			// The change event names this row by its index under the parent, so the view can
			// redraw just this row.
			if (markChanged)
				this.Model.RaiseChanged(new TreeTableModelEventArgs(this.Parent, this.Parent.GetIndex(this), this));
		}

		/// <summary>
		/// Clears every highlight flag in inputs, checks and duration, and raises one change event
		/// only when at least one flag was set.
		/// </summary>
		internal void Unmark()
		{
			bool markChanged = false;
			foreach (var data in _inputs)
			{
				if (data.Marked)
				{
					data.Marked = false;
					markChanged = true;
				}
			}
			foreach (var data in _checks)
			{
				if (data.Marked)
				{
					data.Marked = false;
					markChanged = true;
				}
			}

			if (_duration.Marked)
			{
				_duration.Marked = false;
				markChanged = true;
			}

			if (markChanged)
				this.Model.RaiseChanged(new TreeTableModelEventArgs(this.Parent, this.Parent.GetIndex(this), this));
		}

		#region Fields
		/// <summary>
		/// Shared name cell; GetValue rewrites its Format and Value on every call.
		/// </summary>
		private ImageValueCellData _nameCell;
		private string _name;
		private string _comment;
		private bool _callTestee;

		private DurationCellData _duration;
		/// <summary>
		/// Grows when GetValue adds default cells for columns the step has no data for.
		/// </summary>
		private List<InputCellData> _inputs;
		private List<CheckCellData> _checks;
		#endregion

	}
}
