// Stand-in of the host (IDE core) type ITargetSettings: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>The target settings of a device description: values by their path of section names ("section\sub\name").</summary>
    public interface ITargetSettings
    {
        /// <summary>The value at the path, or <paramref name="stDefault"/> when there is none.</summary>
        string GetStringValue(string stPath, string stDefault);

        /// <summary>The top-level sections, by name.</summary>
        ITargetSectionList Sections { get; }

        /// <summary>The value at the path read as a boolean, or <paramref name="bDefault"/> when none (or no boolean) is set.</summary>
        bool GetBoolValue(string stPath, bool bDefault);
    }
}
