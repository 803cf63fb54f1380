// Missing code of part 247 (not shipped with it), written for this build: how the message check matches components
// ("ComponentMatchType"), named as the step stores it.
namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    internal enum CommandInfoTypeMatch
    {
        Components,
        ComponentIds,
    }
}
