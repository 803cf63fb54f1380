// Written for this build: how a settings tab shows (identifier, own online mode).
namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancySettingsTabAppearance
    {
        string PageIdentifier { get; }
        bool HasOnlineMode { get; }
    }
}
