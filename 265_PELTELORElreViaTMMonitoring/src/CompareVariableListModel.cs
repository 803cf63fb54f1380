/*
 * Keeps an editable table of variable comparisons (variable, compare type, first value, optional
 * second value) plus a compare delay string, and stores them as flat indexed parameters in an
 * ITestDataAccess. Load clears all rows, then reads entries by index until the first missing
 * Variable key, substituting input argument placeholders. Save writes rows back under the same
 * keys and deletes leftover higher-indexed entries. Nodes report edits through RaiseChanged, which
 * refreshes the tree table and raises PropertyChanged with the per-cell parameter name; the rows
 * are the root children of Sentinel.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TMMonitoring
{
    internal class CompareVariableListModel : AbstractTreeTableModel, INotifyPropertyChanged, IEnumerable<CompareVariableListNode>
    {
        internal const string PROP_DELAY = "CompareDelay";

        /// <summary>
        /// Kept as a string and never parsed here, so any text the user enters is stored and saved
        /// as typed, apart from trimming.
        /// </summary>
        private string _stCompareDelay = DEFAULT_DELAY;
        private const string DEFAULT_DELAY = "500";

        internal CompareVariableListModel()
        {
            // first column: Variable
            UnderlyingModel.AddColumn("Variable", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            // Renderer and editor are both built from CompareType.All, so the column shows and
            // offers the same set of choices.
            FixedChoiceTreeTableViewRenderer renderer = new FixedChoiceTreeTableViewRenderer(CompareType.All);
            FixedChoiceTreeTableViewEditor editor = new FixedChoiceTreeTableViewEditor(CompareType.All);

            // second column: type of compare (=, >, ...)
            UnderlyingModel.AddColumn("Compare type", HorizontalAlignment.Left, renderer, editor, true);

            // third column: comparison value
            UnderlyingModel.AddColumn("Compare value", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);

            // fourth column: second value for comparison
            UnderlyingModel.AddColumn("Second value", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
        }

        public string CompareDelay
        {
            get
            {
                return _stCompareDelay;
            }
            set
            {
                // Null falls back to "500" and whitespace is trimmed, so " 200 " is stored as
                // "200"; the change event fires only if the trimmed value differs.
                value = (value ?? DEFAULT_DELAY).Trim();
                if (_stCompareDelay != value)
                {
                    _stCompareDelay = value;
                    OnPropertyChanged(PROP_DELAY);
                }
            }
        }

        public void Load(ITestDataAccess data, ITestCaseInputArguments inputArgs)
        {
            // Removing index 0 until no children remain discards every existing row before
            // loading.
            while (Sentinel.ChildCount > 0)
            {
                UnderlyingModel.RemoveRootNode(0);
            }

            CompareDelay = ModelBase.ReadStringSubstituted(data, PROP_DELAY, DEFAULT_DELAY, inputArgs);
            // Reading stops at the first index without a Variable key, so stored Variable_0,
            // Variable_1 and Variable_3 load only two rows.
            for (int i = 0; i < int.MaxValue; i++)
            {
                string stVariable = ParamID(ListCompareColumnType.Variable, i);
                if (!data.Exists(stVariable))
                    break;

                // Rows are appended in index order, so the row count must equal the index being
                // read.
                System.Diagnostics.Debug.Assert(i == Sentinel.ChildCount);

                string stSubstitutedVariable = ModelBase.ReadStringSubstituted(data, stVariable, "", inputArgs);
                // The compare type is read without placeholder substitution, unlike the other
                // three fields.
                CompareType type = CompareType.ParseFrom(data.ReadString(ParamID(ListCompareColumnType.CompareType, i)));
                
                string stFirstValue = ModelBase.ReadStringSubstituted(data, ParamID(ListCompareColumnType.FirstValue, i), "", inputArgs);
                
                // if the compare operation needs a second value (e.g. range), read it
                string stSecondValue = "";
                // When the type needs no second value, any stored SecondValue is ignored and the
                // row gets an empty string.
                if (type.NeedsSecondValue)
                    stSecondValue = ModelBase.ReadStringSubstituted(data, ParamID(ListCompareColumnType.SecondValue, i), "", inputArgs);

                CompareVariableListNode node = new CompareVariableListNode(this, stSubstitutedVariable, type, stFirstValue, stSecondValue);
                UnderlyingModel.AddRootNode(node);
            }
        }


        public void Save(ITestDataAccess data)
        {
            data.UpdateString(PROP_DELAY, CompareDelay);
            int i = 0;
            for (; i < Sentinel.ChildCount; i++)
            {
                CompareVariableListNode node = (CompareVariableListNode)Sentinel.GetChild(i);
                data.UpdateString(ParamID(ListCompareColumnType.Variable, i), node.Variable);
                data.UpdateString(ParamID(ListCompareColumnType.CompareType, i), (string)node.CompareType);
                data.UpdateString(ParamID(ListCompareColumnType.FirstValue, i), node.FirstValue);

                string stSecondValueParamID = ParamID(ListCompareColumnType.SecondValue, i);
                // A stale second value is removed when the current type no longer needs one.
                if (node.CompareType.NeedsSecondValue)
                    data.UpdateString(stSecondValueParamID, node.SecondValue);
                else
                    data.Remove(stSecondValueParamID);
            }
            // Continues from the row count to delete entries beyond the current rows; saving 3
            // rows over 5 stored removes indices 3 and 4, and stops at the first missing Variable
            // key.
            for (; i < int.MaxValue; i++)
            {
                string stVariable = ParamID(ListCompareColumnType.Variable, i);
                if (!data.Exists(stVariable))
                    break;

                data.Remove(stVariable);
                data.Remove(ParamID(ListCompareColumnType.CompareType, i));
                data.Remove(ParamID(ListCompareColumnType.FirstValue, i));
                data.Remove(ParamID(ListCompareColumnType.SecondValue, i));
            }
        }

        internal void RaiseChanged(ListCompareColumnType type, CompareVariableListNode changedListNode)
        {
            // The index comes from the node's current position, so editing FirstValue of the third
            // row raises "FirstValue_2".
            int iIndex = Sentinel.GetIndex(changedListNode);
            RaiseChanged(
                new TreeTableModelEventArgs(
                    Sentinel,
                    iIndex,
                    changedListNode));
            string stPropName = ParamID(type, iIndex);
            OnPropertyChanged(stPropName);
        }

        private static string ParamID(ListCompareColumnType type, int iIndex)
        {
            System.Diagnostics.Debug.Assert(Enum.IsDefined(typeof(ListCompareColumnType), type));
            System.Diagnostics.Debug.Assert(iIndex >= 0);
            // Invariant culture keeps the index digits independent of the user's locale, so keys
            // written and read always match.
            return type.ToString() + "_" + iIndex.ToString(CultureInfo.InvariantCulture);
        }

        internal void OnPropertyChanged(string stPropertyName)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot lead to invoking null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(stPropertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal void AddNewNode()
        {
            // Appends a node with default values at the end, so it takes the next index on Save.
            UnderlyingModel.AddRootNode(new CompareVariableListNode(this));
        }

        internal void Remove(IEnumerable<CompareVariableListNode> nodes)
        {
            foreach (CompareVariableListNode node in nodes)
            {
                UnderlyingModel.RemoveRootNode(node);
            }
        }

        #region IEnumerable<CompareVariableListNode> Members

        /// <summary>
        /// Counts only the comparison rows, which are the direct children of Sentinel.
        /// </summary>
        public int Count
        {
            get
            {
                return Sentinel.ChildCount;
            }
        }

        public IEnumerator<CompareVariableListNode> GetEnumerator()
        {
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                yield return (CompareVariableListNode)Sentinel.GetChild(i);
            }
        }

        public CompareVariableListNode this[int i]
        {
            get
            {
                return (CompareVariableListNode)Sentinel.GetChild(i);
            }
        }
       
	#endregion

        #region IEnumerator Members

        /// <summary>
        /// The non-generic enumerator delegates to the generic one, so both yield rows in the same
        /// order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
