// Stand-in of the host (IDE core) type ISecondLevelPlaceholderResolution: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// A plug-in that maps a library placeholder to a library ("Title, Version (Company)"), asked when the
    /// first-level resolver leaves the placeholder open; null when it does not know the placeholder.
    /// </summary>
    public interface ISecondLevelPlaceholderResolution
    {
        string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace);
    }
}
