// Stand-in of the host (IDE core) type IFeatureSettingProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>One switch of a feature settings group, with hooks around reading and writing its value.</summary>
    public interface IFeatureSettingProvider
    {
        string Id { get; }

        /// <summary>Type guid of the group provider.</summary>
        Guid GroupProvider { get; }

        string Name { get; }

        string Description { get; }

        bool DefaultValue { get; }

        FeatureSettingAccess Access { get; }

        bool HookBeforeSet(bool bValue);

        void HookAfterSet(bool bValue);

        bool HookGet(bool bValue);
    }
}
