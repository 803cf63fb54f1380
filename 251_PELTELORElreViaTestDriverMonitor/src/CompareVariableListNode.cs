using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    /// <summary>
    /// Represents a node in the compare variables list
    /// </summary>
    internal class CompareVariableListNode : ITreeTableNode
    {
        /// <summary>
        /// The containing model
        /// </summary>
        internal readonly CompareVariableListModel _model;

        /// <summary>
        /// The variable
        /// </summary>
        private string _stVariable;

        /// <summary>
        /// The compare type value
        /// </summary>
        private CompareType _compareType;

        /// <summary>
        /// The first value
        /// </summary>
        private string _stFirstValue;

        /// <summary>
        /// The second value
        /// </summary>
        private string _stSecondValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompareVariableListNode"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        internal CompareVariableListNode(CompareVariableListModel model)
            : this(model, null, null, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompareVariableListNode"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="stVariable">The variable associated with this row.</param>
        /// <param name="compareType">The compare type</param>
        /// <param name="stFirstValue">The first value to compare against</param>
        /// <param name="stSecondValue">The second value to compare against.</param>
        internal CompareVariableListNode(CompareVariableListModel model, string stVariable, CompareType compareType, string stFirstValue, string stSecondValue)
        {
            _model = model;
            // Null arguments are normalized so the getters never return null.
            _stVariable = stVariable ?? "";
            _compareType = compareType ?? CompareType.Equal;
            _stFirstValue = stFirstValue ?? "";
            _stSecondValue = stSecondValue ?? "";
        }

        /// <summary>
        /// Gets or sets the variable.
        /// </summary>
        internal string Variable
        {
            get { return _stVariable; }
            set
            {
                // Values are trimmed before comparison, so setting " x " over "x" raises no
                // change.
                value = (value ?? "").Trim();
                if (_stVariable != value)
                {
                    _stVariable = value;
                    _model.RaiseChanged(ListCompareColumnType.Variable, this);
                }
            }
        }

        /// <summary>
        /// Gets or sets the compare type.
        /// </summary>
        internal CompareType CompareType
        {
            get { return _compareType; }
            set
            {
                value = value ?? CompareType.Equal;
                if (_compareType != value)
                {
                    _compareType = value;
                    _model.RaiseChanged(ListCompareColumnType.CompareType, this);
                    // Switching to a type that needs only one value clears the second value, which
                    // raises its own change notification after the compare-type one.
                    if (!value.NeedsSecondValue)
                    {
                        SecondValue = "";
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the compare value.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the compare value.
        /// </summary>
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

        /// <summary>
        /// Always returns 0.
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        /// <summary>
        /// Always returns -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Returns the value of the given column.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch ((ListCompareColumnType)nColumnIndex)
            {
                case ListCompareColumnType.Variable: return Variable;
                // The compare type is shown by its index, while SetValue parses the incoming value
                // back through CompareType.ParseFrom.
                case ListCompareColumnType.CompareType: return (object)CompareType.Index;
                case ListCompareColumnType.FirstValue: return (object)FirstValue;
                case ListCompareColumnType.SecondValue: return (object)SecondValue;
                default: throw new System.IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Returns whether the given column is editable.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            switch ((ListCompareColumnType)nColumnIndex)
            {
                case ListCompareColumnType.Variable:
                case ListCompareColumnType.CompareType:
                case ListCompareColumnType.FirstValue:
                    return true;
                case ListCompareColumnType.SecondValue:
                    // The second value is editable only while the current compare type needs it.
                    return CompareType.NeedsSecondValue;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Always returns the sentinel.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return _model.Sentinel; }
        }

        /// <summary>
        /// Sets the value of the given column.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                // Column numbers 0 to 3 here must match the order of ListCompareColumnType used in
                // GetValue and IsEditable.
                case 0:
                    this.Variable = value as string;
                    break;
                case 1:
                    this.CompareType = CompareType.ParseFrom(value);
                    break;
                case 2:
                    this.FirstValue = value as string;
                    break;
                case 3:
                    this.SecondValue = value as string;
                    break;
                default:
                    throw new System.IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// Returns true if all cell values are blank.
        /// </summary>
        internal bool isEmpty
        {
            get
            {
                // Whitespace-only text counts as blank, and the compare type is ignored, so a row
                // with only a type chosen is still empty.
                return string.IsNullOrWhiteSpace(_stVariable) && string.IsNullOrWhiteSpace(_stFirstValue) && string.IsNullOrWhiteSpace(_stSecondValue);
            }
        }

        /// <summary>
        /// Returns true if this a valid node
        /// </summary>
        internal bool isValid
        {
            get
            {
                // A row needs a variable and a first value; only the Range type also requires a
                // second value.
                return !string.IsNullOrWhiteSpace(_stVariable) && !string.IsNullOrWhiteSpace(_stFirstValue) && (_compareType != CompareType.Range || !string.IsNullOrWhiteSpace(_stSecondValue));
            }
        }
    }

}
