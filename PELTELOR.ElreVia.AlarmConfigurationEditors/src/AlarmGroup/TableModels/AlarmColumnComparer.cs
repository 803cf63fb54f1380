// Written for this build: part of 116's own code that was not shipped: the order of the alarm table's rows by a column.
using System;
using System.Collections;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
    /// <summary>
    /// Orders the rows by the text of the column (numbers as numbers when both are), ascending or descending; the
    /// empty row stays last.
    /// </summary>
    internal sealed class AlarmColumnComparer : IComparer
    {
        readonly int _nColumn;
        readonly bool _bAscending;

        internal AlarmColumnComparer(int nColumn, bool bAscending)
        {
            _nColumn = nColumn;
            _bAscending = bAscending;
        }

        public int Compare(object x, object y)
        {
            AlarmTreeTableNode nodeX = (AlarmTreeTableNode)x, nodeY = (AlarmTreeTableNode)y;
            if (nodeX.IsEmpty || nodeY.IsEmpty)
                return nodeX.IsEmpty == nodeY.IsEmpty ? 0 : nodeX.IsEmpty ? 1 : -1;
            string stX = Text(nodeX.GetValue(_nColumn)), stY = Text(nodeY.GetValue(_nColumn));
            long nX, nY;
            int nResult = long.TryParse(stX, out nX) && long.TryParse(stY, out nY) ? nX.CompareTo(nY) : string.Compare(stX, stY, StringComparison.CurrentCultureIgnoreCase);
            return _bAscending ? nResult : -nResult;
        }

        static string Text(object value)
        {
            IAlarmClassAdapter alarmClass = value as IAlarmClassAdapter;
            if (alarmClass != null)
                return alarmClass.Name ?? string.Empty;
            IObservationType observation = value as IObservationType;
            if (observation != null)
                return observation.Name ?? string.Empty;
            return value == null ? string.Empty : value.ToString() ?? string.Empty;
        }
    }
}
