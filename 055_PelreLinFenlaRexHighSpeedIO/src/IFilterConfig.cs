/*
 * Uint-valued configurable component; unlike the other config components here, its VisibleName is
 * settable.
 */
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IFilterConfig : IConfigurableComponent<uint>
    {
        string VisibleName { get; set; }
        string VisibleNamefromDDF { get; }
    }
}
