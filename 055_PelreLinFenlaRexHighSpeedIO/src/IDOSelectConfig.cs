/*
 * Int-valued configurable component for DO selection, with two visible names and an IOType.
 */
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IDOSelectConfig : IConfigurableComponent<int>
    {
        string VisibleName { get; }
        string VisibleNamefromDDF { get; }

        IOType ChannelType { get; }
    }
}
