/*
 * Per-axis pin setting with a default and an editable int value.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IPoAxisPinSetting
    {
        string VisibleName { get; }
        int DefaultValue { get; }
        int Value { get; set; }
        int AxisId { get; }
        LogicalChannelType ChannelType { get; }
    }
}
