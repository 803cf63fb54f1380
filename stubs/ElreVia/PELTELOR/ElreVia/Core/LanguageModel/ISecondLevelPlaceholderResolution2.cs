// Stand-in of the host (IDE core) type ISecondLevelPlaceholderResolution2: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A second-level placeholder resolver that also says how it resolved (shown to the user).</summary>
    public interface ISecondLevelPlaceholderResolution2 : ISecondLevelPlaceholderResolution
    {
        string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo);
    }
}
