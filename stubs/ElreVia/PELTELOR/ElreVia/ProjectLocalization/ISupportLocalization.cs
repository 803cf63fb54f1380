// Stand-in of the host (IDE core) type ISupportLocalization: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    /// <summary>An object whose texts a project localization collects.</summary>
    public interface ISupportLocalization
    {
        IList<ILocalizableText> GetLocalizableTexts(LocalizationEventArgs args);
    }
}
