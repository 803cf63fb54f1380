/*
 * Int-valued configurable component with two visible names and an IOType direction.
 */
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IDIFuncTypeConfig : IConfigurableComponent<int>
    {
        string VisibleName { get; }

        string VisibleNamefromDDF { get; }

        IOType ChannelType { get; }
    }
}
