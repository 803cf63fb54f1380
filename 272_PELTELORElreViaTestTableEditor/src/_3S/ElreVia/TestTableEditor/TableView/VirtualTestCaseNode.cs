/*
 * Supplies the placeholder row that lets the user create a test case. Only the Name column can be
 * edited; it shows a hint with the test-case icon, while the other columns show an empty string or
 * false. Typing a name that is not blank creates a new test case with that name. It is added
 * through an AddTestCaseAction at the parent position that CommandHelper works out for this node,
 * applied with Redo and recorded for undo.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	internal class VirtualTestCaseNode : VirtualAbstractNode
	{
		public VirtualTestCaseNode(TableModel model, ITreeTableNode parent)
			: base(model, parent, 0)
		{
			_placeholder = new PlaceholderCellData();
			_placeholder.Image = Images.TestCase.Value;
			_placeholder.Placeholder = Strings.TypeHereToCreateTestCase;
		}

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

		public override object GetValue(int nColumnIndex)
		{
			var column = _model.Columns[nColumnIndex];
			var columnType = column.Type;
			switch (columnType)
			{
				case ColumnType.Duration:
				case ColumnType.Input:
				case ColumnType.Condition:
				case ColumnType.Expression:
					return "";

				case ColumnType.Name:
					return _placeholder;

				case ColumnType.Call:
					return false;
			}
			// Reached for any column type the switch does not return for.
			throw new InvalidOperationException(Strings.NoColumnForThatIndex);
		}

		public override bool IsEditable(int nColumnIndex)
		{
			var column = _model.Columns[nColumnIndex];
			return (column.Type == ColumnType.Name);
		}

		public override void ReloadData()
		{ }

		public override void SetValue(int nColumnIndex, object value)
		{
			var column = _model.Columns[nColumnIndex];
			var columnType = column.Type;
			switch (columnType)
			{
				case ColumnType.Name:
					{
						var cellData = value as PlaceholderCellData;
						// Empty or whitespace-only input creates nothing, so the placeholder row
						// stays as it is.
						if (!string.IsNullOrWhiteSpace(cellData.Value))
						{
							int index;
							// The parent position returned here is what AddTestCaseAction uses to
							// place the new test case.
							var parentIndex = CommandHelper.GetParentAndIndexOfNode(this, out index);
							var testCase = APEnvironment.CreateTestCase();
							testCase.Name = cellData.Value;

							var editor = Model.Editor;
							var action = new AddTestCaseAction(editor, parentIndex, testCase);
							action.Redo();
							editor.UndoManager.AddAction(action);
						}
					}
					break;

				default:
					// Any column other than Name throws, which matches IsEditable allowing only
					// Name.
					throw new InvalidOperationException();
			}
		}

		public override void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new InvalidOperationException();
		}

		#endregion


		/// <summary>
		/// Created once in the constructor and returned for every Name request.
		/// </summary>
		private PlaceholderCellData _placeholder;
	}
}
