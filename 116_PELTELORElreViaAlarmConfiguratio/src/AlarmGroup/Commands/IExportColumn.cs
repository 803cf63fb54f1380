/*
 * Describes one exported column of an alarm group: its kind, its header text and its cell data.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
    /// <summary>
    /// Members get implicit values from 0 in declaration order, so inserting one shifts every later
    /// value. HigherPrioAlarm sits between Latch2 and Latch3.
    /// </summary>
    internal enum EExportColumns
    {
        Undefined,
        ID,
        ObservationType,
        Details,
        Deactivation,
        Class,
        Message,
        MinPendingTime,
        Latch1,
        Latch2,
        HigherPrioAlarm,
        Latch3,
        Latch4,
        Latch5,
        Latch6,
        Latch7,
        Latch8,
        Latch9,
        Latch10,
        Message2,
        Message3,
        Message4,
        Message5,
        Message6,
        Message7,
        Message8,
        Message9,
        Message10,
        Unknown,
        Text1,
        Text2,
        Text3,
        Text4,
        Text5,
        Text6,
        Text7,
        Text8,
        Text9
    }

    internal interface IExportColumn
    {
        EExportColumns ColumnType { get; }
        string ColumnHeader { get; }
        object Data { get; }
    }
}
