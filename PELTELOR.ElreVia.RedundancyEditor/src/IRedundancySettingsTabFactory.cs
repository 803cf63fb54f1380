// Written for this build: a plug-in that adds a tab to the redundancy settings page.
namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancySettingsTabFactory
    {
        IRedundancySettingsTab Create(IRedundancySettingsPage settingsPage);
    }
}
