// Stand-in of the host (IDE core) type ITargetSettingsManager2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSettingsManager2 : ITargetSettingsManager
    {
        /// <summary>Registers a target setting by its path; the result reads its value from a device's settings.</summary>
        IRegisteredTargetSetting RegisterSetting(string stPath, object defaultValue, string stDescription, string stCategory, object minValue, object maxValue);
    }
}
