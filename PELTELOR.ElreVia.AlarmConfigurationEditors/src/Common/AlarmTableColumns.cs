// Written for this build: part of 116's own code that was not shipped: the column lookup of the alarm group's table.
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// ID, observation type, details, deactivation, class, the messages (1..m), the minimum pending time, the latch
    /// variables (1..l) and the higher priority alarm, in this order.
    /// </summary>
    internal sealed class AlarmTableColumns : IAlarmColumnLookup2
    {
        internal AlarmTableColumns(int nCountMessages, int nCountLatchVariables)
        {
            CountMessageColumns = nCountMessages < 1 ? 1 : nCountMessages;
            CountLatchVariables = nCountLatchVariables < 2 ? 2 : nCountLatchVariables;
        }

        public int CountLatchVariables { get; }

        public int CountMessageColumns { get; }

        int MinPendingTimeColumn { get { return (int)AlarmColumn.Text + CountMessageColumns; } }

        int FirstLatchVariableColumn { get { return MinPendingTimeColumn + 1; } }

        int HigherPrioAlarmColumn { get { return FirstLatchVariableColumn + CountLatchVariables; } }

        public int GetColumnIndex(AlarmProperty property)
        {
            switch (property)
            {
                case AlarmProperty.ID: return (int)AlarmColumn.ID;
                case AlarmProperty.OBSERVATIONTYPE: return (int)AlarmColumn.ObservationType;
                case AlarmProperty.OBSERVATIONVALUE: return (int)AlarmColumn.Detail;
                case AlarmProperty.DEACTIVATION: return (int)AlarmColumn.Deactivation;
                case AlarmProperty.ALARMCLASS: return (int)AlarmColumn.AlarmClass;
                case AlarmProperty.MESSAGE: return (int)AlarmColumn.Text;
                case AlarmProperty.MINPENDINGTIME: return MinPendingTimeColumn;
                case AlarmProperty.LATCHVARIABLE: return FirstLatchVariableColumn;
                case AlarmProperty.PRIORITY: return HigherPrioAlarmColumn;
                default: return -1;
            }
        }

        public AlarmProperty GetProperty(int nColumnIndex)
        {
            int nWhich;
            if (nColumnIndex < 0)
                return AlarmProperty.NullProperty;
            if (nColumnIndex < (int)AlarmColumn.Text)
                return (AlarmProperty)((int)AlarmProperty.ID + nColumnIndex);
            if (IsMessageColumn(nColumnIndex, out nWhich))
                return AlarmProperty.MESSAGE;
            if (nColumnIndex == MinPendingTimeColumn)
                return AlarmProperty.MINPENDINGTIME;
            if (IsLatchVariable(nColumnIndex, out nWhich))
                return AlarmProperty.LATCHVARIABLE;
            return nColumnIndex == HigherPrioAlarmColumn ? AlarmProperty.PRIORITY : AlarmProperty.NullProperty;
        }

        /// <summary>Which latch variable (from 1) the column shows; -1 when it shows none.</summary>
        public bool IsLatchVariable(int nColumnIndex, out int nWhichLatchVariable)
        {
            nWhichLatchVariable = -1;
            if (nColumnIndex < FirstLatchVariableColumn || nColumnIndex >= HigherPrioAlarmColumn)
                return false;
            nWhichLatchVariable = nColumnIndex - FirstLatchVariableColumn + 1;
            return true;
        }

        /// <summary>Which message (from 1) the column shows; -1 when it shows none.</summary>
        public bool IsMessageColumn(int nColumnIndex, out int nWhichMessage)
        {
            nWhichMessage = -1;
            if (nColumnIndex < (int)AlarmColumn.Text || nColumnIndex >= MinPendingTimeColumn)
                return false;
            nWhichMessage = nColumnIndex - (int)AlarmColumn.Text + 1;
            return true;
        }
    }
}
