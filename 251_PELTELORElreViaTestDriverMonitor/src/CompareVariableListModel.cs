/*
 * Keeps an editable table of variable comparisons together with a shared compare timeout. Each row
 * holds a variable, a compare type, a first value and an optional second value. Load clears the
 * rows and rebuilds them from numbered keys in the test data, stopping at the first missing
 * variable key. Save writes the non-empty rows back under consecutive indices and deletes leftover
 * higher-indexed keys. Row edits come back through RaiseChanged, which raises a tree-table change
 * and a PropertyChanged named after the edited cell's key; Validate collects configuration errors
 * for the timeout and the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	/// <summary>
	/// Rows are the root nodes under Sentinel, exposed as a list through Count, the indexer and
	/// enumeration.
	/// </summary>
	class CompareVariableListModel :
		AbstractTreeTableModel, INotifyPropertyChanged, IEnumerable<CompareVariableListNode>
	{
		const string DEFAULT_TIMEOUT = "500";
		internal const string PROP_TIMEOUT = "CompareTimeout";

		#region members

		string _stCompareTimeout = DEFAULT_TIMEOUT;

		#endregion

		#region constructor/destructor

		internal CompareVariableListModel()
		{
			// Columns are added in the order variable, compare type, compare value, second value.
			UnderlyingModel.AddColumn(
				Strings.Column_Variable, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, VariableEditor.Singleton, true);
			FixedChoiceTreeTableViewRenderer compareTypeRenderer =
				new FixedChoiceTreeTableViewRenderer(CompareType.All);
			FixedChoiceTreeTableViewEditor compareTypeEditor =
				new FixedChoiceTreeTableViewEditor(CompareType.All);
			UnderlyingModel.AddColumn(
				Strings.Column_CompareType, HorizontalAlignment.Left, compareTypeRenderer, compareTypeEditor, true);
			UnderlyingModel.AddColumn(
				Strings.Column_CompareValue, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(
				Strings.Column_SecondValue, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
		}

		#endregion

		public string CompareTimeout
		{
			get { return _stCompareTimeout; }
			set
			{
				// A null value falls back to the default timeout, and trimming turns an all-blank
				// value into an empty string, which Validate reports; PropertyChanged fires only
				// when the stored text actually changes.
				value = (value ?? DEFAULT_TIMEOUT).Trim();
				if (_stCompareTimeout != value)
				{
					_stCompareTimeout = value;
					OnPropertyChanged(PROP_TIMEOUT);
				}
			}
		}

		public void Load(ITestDataAccess data,
			ITestCaseInputArguments inputArgs)
		{
			// Removing index 0 until Sentinel has no children clears every existing row before
			// reloading.
			while (0 < Sentinel.ChildCount)
			{
				UnderlyingModel.RemoveRootNode(0);
			}

			// Assigning through the property applies trimming and raises PropertyChanged.
			CompareTimeout = Utilities.ReadStringSubstituted(data, PROP_TIMEOUT, DEFAULT_TIMEOUT, inputArgs);
			// Rows must use contiguous indices: if Variable_0 and Variable_1 exist but Variable_2
			// does not, exactly two rows are loaded and any later keys are ignored.
			for (Int32 index = 0; index < Int32.MaxValue; ++index)
			{
				string variableid = ParamID(ListCompareColumnType.Variable, index);
				if (!data.Exists(variableid))
				{
					break;
				}
				string stVariable = Utilities.ReadStringSubstituted(data, variableid, "", inputArgs);
				// The compare type is read without substitution, unlike the other cells.
				CompareType compareType = CompareType.ParseFrom(
					data.ReadString(ParamID(ListCompareColumnType.CompareType, index)));
				string firstValue = Utilities.ReadStringSubstituted(data,
					ParamID(ListCompareColumnType.FirstValue, index), "", inputArgs);
				string secondValue = "";
				// The second value is read only for compare types that need it; otherwise the row
				// keeps an empty string.
				if (compareType.NeedsSecondValue)
				{
					secondValue = Utilities.ReadStringSubstituted(data,
						ParamID(ListCompareColumnType.SecondValue, index), "", inputArgs);
				}
				CompareVariableListNode value = new CompareVariableListNode(this,
					stVariable, compareType, firstValue, secondValue);
				UnderlyingModel.AddRootNode(value);
			}
		}

		public void Save(ITestDataAccess data)
		{
			data.UpdateString(PROP_TIMEOUT, CompareTimeout);
			// iIndex counts written rows so empty rows leave no gaps: with rows 0 and 2 filled and
			// row 1 empty, they are saved as indices 0 and 1.
			int iIndex = 0;
			for (int index = 0; index < Sentinel.ChildCount; ++index)
			{
				CompareVariableListNode node = (CompareVariableListNode)Sentinel.GetChild(index);
				if (!node.isEmpty)
				{
					data.UpdateString(ParamID(ListCompareColumnType.Variable, iIndex), node.Variable);
					data.UpdateString(ParamID(ListCompareColumnType.CompareType, iIndex), (string)node.CompareType);
					data.UpdateString(ParamID(ListCompareColumnType.FirstValue, iIndex), node.FirstValue);
					string secondValue = ParamID(ListCompareColumnType.SecondValue, iIndex);
					if (node.CompareType.NeedsSecondValue)
					{
						data.UpdateString(secondValue, node.SecondValue);
					}
					else
					{
						// Removing the key drops a second value left from an earlier compare type
						// that needed one.
						data.Remove(secondValue);
					}
					++iIndex;
				}
			}
			// Deletes keys of rows beyond those just written; if five rows were stored before and
			// three are written now, indices 3 and 4 are removed.
			for (; iIndex < Int32.MaxValue; ++iIndex)
			{
				string stKey = ParamID(ListCompareColumnType.Variable, iIndex);
				if (!data.Exists(stKey))
				{
					break;
				}
				data.Remove(stKey);
				data.Remove(ParamID(ListCompareColumnType.CompareType, iIndex));
				data.Remove(ParamID(ListCompareColumnType.FirstValue, iIndex));
				data.Remove(ParamID(ListCompareColumnType.SecondValue, iIndex));
			}
		}

		internal void RaiseChanged(ListCompareColumnType type, CompareVariableListNode changedListNode)
		{
			// The property name uses the row's current position, so editing FirstValue in the
			// third row raises "FirstValue_2".
			Int32 iIndex = Sentinel.GetIndex(changedListNode);
			RaiseChanged(new TreeTableModelEventArgs(Sentinel, iIndex, changedListNode));
			String propName = ParamID(type, iIndex);
			OnPropertyChanged(propName);
		}

		private static string ParamID(ListCompareColumnType type, int iIndex)
		{
			// Invariant culture keeps key names independent of the user's locale, e.g.
			// "Variable_0".
			return type.ToString() + "_" + iIndex.ToString(CultureInfo.InvariantCulture);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		internal void OnPropertyChanged(string stPropertyName)
		{
			// Copying the delegate to a local means a handler unsubscribed after the null check
			// cannot cause a null call.
			var eventHandler = PropertyChanged;
			if (null != eventHandler)
			{
				eventHandler(this, new PropertyChangedEventArgs(stPropertyName));
			}
		}

		internal void AddNewNode()
		{
			// Appends a blank row at the end of the table.
			UnderlyingModel.AddRootNode(new CompareVariableListNode(this));
		}

		internal void Remove(IEnumerable<CompareVariableListNode> nodes)
		{
			foreach (CompareVariableListNode node in nodes)
			{
				UnderlyingModel.RemoveRootNode(node);
			}
		}

		public Int32 Count
		{
			get { return Sentinel.ChildCount; }
		}

		public IEnumerator<CompareVariableListNode> GetEnumerator()
		{
			for (int i = 0; i < Sentinel.ChildCount; ++i)
			{
				yield return (CompareVariableListNode)Sentinel.GetChild(i);
			}
		}

		public CompareVariableListNode this[Int32 i]
		{
			get { return (CompareVariableListNode)Sentinel.GetChild(i); }
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Collects all errors instead of stopping at the first, so the user sees every problem at
		/// once.
		/// </summary>
		public ICollection<IMessage> Validate()
		{
			ITestManagerMessageFactory factory = Helpers.MessageFactory;
			var result = new List<IMessage>();

			if (String.IsNullOrWhiteSpace(_stCompareTimeout))
			{
				result.Add(factory.CreateConfigurationMessage(Severity.Error, 
					Strings.Error_ConfigEntry_Empty, PROP_TIMEOUT, ""));
			}

			if (0 == Sentinel.ChildCount)
			{
				result.Add(factory.CreateConfigurationMessage(Severity.Error, 
					Strings.Error_TheTableHasNoEntry, "Table", ""));
			}
			else
			{
				int iNonEmptyRows=0;
                for (int i = 0; i < Sentinel.ChildCount; ++i)
                {
                    CompareVariableListNode node = (CompareVariableListNode)Sentinel.GetChild(i);
                    if (!node.isEmpty)
                    {
                        if (node.isValid)
                        {
                            ++iNonEmptyRows;
                        }
                        else
                        {
                            // The reported row number is 1-based, so the first row is "1".
                            result.Add(factory.CreateConfigurationMessage(Severity.Error,
                                string.Format(Strings.Error_Row0HasOneOrMoreEmptyCells, i+1), "Table", ""));
                        }
                    }
                }
				// Only valid non-empty rows count here, so this error appears when every row is
				// empty or invalid.
				if (0== iNonEmptyRows)
				{
					result.Add(factory.CreateConfigurationMessage(Severity.Error, 
						Strings.Error_TheTableContainsOnlyEmptyEntries, "Table", ""));
				}
			}
			return result;
		}
	}
}
