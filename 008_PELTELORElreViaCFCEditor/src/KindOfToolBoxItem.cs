/*
 * Lists the kinds of toolbox item, each with an explicit integer value from 0 to 17.
 */
namespace PELTELOR.ElreVia.CFCEditor
{
    public enum KindOfToolBoxItem
    {
        /// <summary>
        /// Because None is 0, it is what a default or uninitialized KindOfToolBoxItem holds.
        /// </summary>
        None = 0,
        Pointer = 1,
        Page = 2,
        Input = 3,
        Output = 4,
        Box = 5,
        Jump = 6,
        Label = 7,
        Return = 8,
        Composer = 9,
        Selector = 10,
        Comment = 11,
        InputPin = 12,
        OutputPin = 13,
        SourceConnectionMark = 14,
        SinkConnectionMark = 15,
        ControlpointPointer = 16,
        Custom = 17
    }
}
