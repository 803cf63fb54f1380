// Written for this build: part of 116's own code that was not shipped: an order of the alarm table's rows given by the rows.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
    /// <summary>Orders the rows as in the array; rows not in it come last.</summary>
    internal sealed class AlarmSortingRestorer : IComparer
    {
        readonly AlarmTreeTableNode[] _nodes;

        internal AlarmSortingRestorer(AlarmTreeTableNode[] nodes)
        {
            _nodes = nodes ?? new AlarmTreeTableNode[0];
        }

        int Position(object node)
        {
            int nIndex = Array.IndexOf(_nodes, node);
            return nIndex < 0 ? int.MaxValue : nIndex;
        }

        public int Compare(object x, object y)
        {
            return Position(x).CompareTo(Position(y));
        }
    }
}
