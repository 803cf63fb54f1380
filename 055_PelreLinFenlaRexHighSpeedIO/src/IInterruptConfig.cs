/*
 * Int-valued configurable component for an interrupt, with one visible name.
 */
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IInterruptConfig : IConfigurableComponent<int>
    {
        string VisibleName { get; }
    }
}
