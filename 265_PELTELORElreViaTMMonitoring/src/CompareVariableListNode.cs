/*
 * Represents one row of a comparison list as a childless tree-table node that holds a variable
 * name, a CompareType and one or two values. Edits arrive through SetValue and pass through the
 * property setters, which normalise the input and call the owning model's RaiseChanged for each
 * column that actually changed. The grid reads cells back through GetValue, and IsEditable locks
 * the second value unless the compare type needs one.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TMMonitoring
{
	class CompareVariableListNode : ITreeTableNode
	{
		internal readonly CompareVariableListModel _model;
				
		internal CompareVariableListNode(CompareVariableListModel model)
			: this(model, null, null, null, null) { }

		/// <summary>
		/// Nulls become empty strings or Equal here, but unlike the setters the constructor neither
		/// trims nor raises change notifications.
		/// </summary>
		internal CompareVariableListNode(CompareVariableListModel model, string stVariable, CompareType compareType, String stFirstValue, String stSecondValue)
		{
			Debug.Assert(model != null);
			_model = model;
			
			this._stVariable = stVariable ?? "";
			this._compareType = compareType ?? CompareType.Equal;
			this._stFirstValue = stFirstValue ?? "";
			this._stSecondValue = stSecondValue ?? "";
		}
		
		string _stVariable;
		internal string Variable
		{
			get { return _stVariable; }
			set 
			{
				// Trimming happens before the comparison, so re-entering the same text with
				// surrounding spaces is not reported as a change.
				value = (value ?? "").Trim();
				if (_stVariable != value)
				{
					_stVariable = value;
					_model.RaiseChanged(ListCompareColumnType.Variable, this);
				}
			}
		}


		CompareType _compareType;
		internal CompareType CompareType
		{
			get { return _compareType; }
			set 
			{
				value = value ?? CompareType.Equal;
				// Operators are singletons, so comparing references is enough.
				if (!ReferenceEquals(_compareType, value))
				{
					_compareType = value;
					_model.RaiseChanged(ListCompareColumnType.CompareType, this);
					// Leaving Range clears SecondValue, which raises a second change for that
					// column after the CompareType one; for example, Range with 5 and 10 switched
					// to < keeps only 5.
					if (!value.NeedsSecondValue)
					{
						SecondValue = "";
					}
				}
			}
		}

		string _stFirstValue;
		internal string FirstValue
		{
			get { return _stFirstValue; }
			set 
			{
				value = (value ?? "").Trim();
				if (_stFirstValue != value)
				{
					_stFirstValue = value;
					_model.RaiseChanged(ListCompareColumnType.FirstValue, this);
				}
			}
		}

		string _stSecondValue;
		internal string SecondValue
		{
			get { return _stSecondValue; }
			set 
			{
				value = (value ?? "").Trim();
				if (_stSecondValue != value)
				{
					_stSecondValue = value;
					_model.RaiseChanged(ListCompareColumnType.SecondValue, this);
				}
			}
		}

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch ((ListCompareColumnType)nColumnIndex)
			{
				case ListCompareColumnType.Variable:    return Variable;
				// The index is handed out instead of the instance; SetValue accepts it back
				// because ParseFrom takes ints as well as strings.
				case ListCompareColumnType.CompareType: return CompareType.Index;
				case ListCompareColumnType.FirstValue:  return FirstValue;
				case ListCompareColumnType.SecondValue: return SecondValue;
				default: throw new IndexOutOfRangeException();
			}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		/// <summary>
		/// Only the second value depends on state: it is editable just while the compare type needs
		/// one. Unknown columns return false here, whereas GetValue throws for them.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			switch ((ListCompareColumnType)nColumnIndex)
			{
				case ListCompareColumnType.Variable:
				case ListCompareColumnType.CompareType:
				case ListCompareColumnType.FirstValue:  return true;
				case ListCompareColumnType.SecondValue: return CompareType.NeedsSecondValue;
				default: return false;
			}
		}

		public ITreeTableNode Parent
		{
			// Every row hangs directly under the model's sentinel, so the list has a single level.
			get { return _model.Sentinel; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				// A value that is not a string becomes null through "as", so the setter stores it
				// as empty text.
				case 0: Variable = value as string;              break;
				// ParseFrom throws for an unknown string or an out-of-range index before the
				// assignment, so the row keeps its current operator.
				case 1: CompareType = CompareType.ParseFrom(value);    break;
				case 2: FirstValue = value as string;            break;
				case 3: SecondValue = value as string;           break;
				default: throw new IndexOutOfRangeException();
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2) { }

		#endregion
	}

}
