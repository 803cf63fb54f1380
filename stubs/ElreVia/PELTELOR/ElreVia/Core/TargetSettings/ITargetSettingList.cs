// Stand-in of the host (IDE core) type ITargetSettingList: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>The settings of a section, in order and by name.</summary>
    public interface ITargetSettingList : IEnumerable<ITargetSetting>
    {
        int Count { get; }

        /// <summary>The setting of that name, or null.</summary>
        ITargetSetting this[string stName] { get; }
    }
}
