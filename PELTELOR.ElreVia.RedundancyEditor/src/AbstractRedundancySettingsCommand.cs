// Written for this build: base of the commands that read/write the redundancy settings of the two controllers.
namespace PELTELOR.ElreVia.Redundancy
{
    public abstract class AbstractRedundancySettingsCommand : AbstractRedundancyCommand
    {
    }
}
