/*
 * Supplies the placeholder row where editing any cell creates a new test step. GetValue hands out
 * fresh default cell objects on every call, so nothing is cached and ReloadData has nothing to do.
 * SetValue builds a step holding only the edited value, and only when that value counts as real
 * input. It adds the step to the parent test case through an AddTestStepAction, applies it with
 * Redo and records it for undo. It then raises a change event for the parent's last child index.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	internal class VirtualTestStepNode : VirtualAbstractNode
	{
		public VirtualTestStepNode(TableModel model, ITreeTableNode parent)
			: base(model, parent, 0)
		{  }

		#region Node methods
		public override int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public override bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public override ITreeTableNode GetChild(int nIndex)
		{
			throw new InvalidOperationException();
		}

		public override int GetIndex(ITreeTableNode node)
		{
			throw new InvalidOperationException();
		}

		public override string GetToolTipText(int nColumnIndex)
		{
			return null;
		}

		/// <summary>
		/// A new object is returned on each call, so edits made to one object by an editor do not
		/// show in later calls.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			var column = this._model.Columns[nColumnIndex];
			var columnType = column.Type;
			switch (columnType)
			{
				case ColumnType.Input:
					{
						var variableColumn = column as VariableTableColumn;
						return new InputCellData() { Variable = variableColumn.Variable };
					}

				case ColumnType.Condition:
					{
						var variableColumn = column as VariableTableColumn;
						return new CheckCellData() { Variable = variableColumn.Variable };
					}

				case ColumnType.Duration:
					return new DurationCellData() { DurationType = DurationType.Single};

				case ColumnType.Expression:
					{
						var expressionColumn = column as ExpressionTableColumn;
						return new CheckCellData() { ExpressionIndex = expressionColumn.Index };
					}

				case ColumnType.Name:
					return new PlaceholderCellData() { Image = Images.TestStep.Value, Placeholder = Strings.EditAnyCellToCreateTestStep };

				case ColumnType.Call:
					return false;
			}
			// Reached for any column type the switch does not return for.
			throw new InvalidOperationException(Strings.NoColumnForThatIndex);
		}

		public override bool IsEditable(int nColumnIndex)
		{
			return true;
		}

		public override void ReloadData()
		{ }

		/// <summary>
		/// A step is created only for real input: non-blank input text, a repeat count above 0,
		/// non-blank timespan text, at least one condition check, a check type other than Skip, a
		/// non-blank expression, a non-blank name, or a Call value of true. For example, entering a
		/// repeat count of 0 or choosing Single leaves step null and adds nothing.
		/// </summary>
		public override void SetValue(int nColumnIndex, object value)
		{
			var editor = this._model.Editor;
			ITestStep step = null;
			var column = _model.Columns[nColumnIndex];
			var columnType = column.Type;
			switch (columnType)
			{
				case ColumnType.Input:
					{
						var cellData = value as InputCellData;
						if (!string.IsNullOrWhiteSpace(cellData.Value))
						{
							var assignment = APEnvironment.CreateAssignment();
							assignment.ApplyCellData(cellData);
							step = APEnvironment.CreateTestStep();
							step.Inputs.Add(assignment);
						}
					}
					break;

				case ColumnType.Duration:
					{
						var cellData = value as DurationCellData;
						switch (cellData.DurationType)
						{
							case DurationType.Single:
								break;
							case DurationType.RepeatCount:
								if (cellData.Count > 0)
								{
									var repeatCountDuration = APEnvironment.CreateDurationRepeatCount();
									repeatCountDuration.Count = cellData.Count;
									step = APEnvironment.CreateTestStep();
									step.Duration = repeatCountDuration;
								}
								break;
							case DurationType.Timespan:
								if (!string.IsNullOrWhiteSpace(cellData.Timespan))
								{
									var timespanDuration = APEnvironment.CreateDurationTimespan();
									timespanDuration.TimeSpan = cellData.Timespan;
									step = APEnvironment.CreateTestStep();
									step.Duration = timespanDuration;
								}
								break;
							case DurationType.Condition:
								if (cellData.Checks != null && cellData.Checks.Count > 0)
								{
									var conditionDuration = APEnvironment.CreateDurationCondition();
									conditionDuration.ApplyCellData(cellData);
									step = APEnvironment.CreateTestStep();
									step.Duration = conditionDuration;
								}
								break;
							default:
								{
									throw new InvalidOperationException();
								}
						}
					}
					break;

				case ColumnType.Condition:
					{
						var cellData = value as CheckCellData;
						if (cellData.CheckType != CheckType.Skip)
						{
							var check = cellData.CheckType.CreateCheck();
							check.ApplyCellData(cellData);
							step = APEnvironment.CreateTestStep();
							step.Conditions.Add(check);
						}
					}
					break;

				case ColumnType.Expression:
					{
						var cellData = value as CheckCellData;
						if (!string.IsNullOrWhiteSpace(cellData.Expression))
						{
							var check = APEnvironment.CreateCheckExpression();
							((ICheck)check).ApplyCellData(cellData);
							step = APEnvironment.CreateTestStep();
							step.Conditions.Add((ICheck)check);
						}
					}
					break;

				case ColumnType.Name:
					{
						var cellData = value as PlaceholderCellData;
						if (!string.IsNullOrWhiteSpace(cellData.Value))
						{
							step = APEnvironment.CreateTestStep();
							step.Name = cellData.Value;
						}
					}
					break;

				case ColumnType.Call:
					{
						var call = (bool)value;
						if (call)
						{
							step = APEnvironment.CreateTestStep();
							step.CallTestee = call;
						}
					}
					break;

				default:
					throw new InvalidOperationException(Strings.NoColumnForThatIndex);
			}

			if (step != null)
			{
				// The parent is cast to AbstractNode to get the Position of the test case that
				// receives the new step.
				var action = new AddTestStepAction(editor, ((AbstractNode)this._parent).Position, step);
				action.Redo();
				editor.UndoManager.AddAction(action);
			}


			// This runs whether or not a step was added, and uses the parent's last child index at
			// that moment.
			var i = _parent.ChildCount - 1; //just added child
			_model.RaiseChanged(new TreeTableModelEventArgs(_parent, i, this));
		}

		public override void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new InvalidOperationException();
		}

		#endregion
	}
}
