/*
 * Localization table that can produce a merged clone with optional extension texts, and that
 * exposes its text keys.
 */
namespace PELTELOR.ElreVia.VisualStyles {
    #region using

    using System.Collections.Generic;

    #endregion

    internal interface ILocalizationTableMergeable : ILocalizationTable{

        ILocalizationTableMergeable MergedClone(ILocalizationTableMergeable optExtensionTexts);

        IEnumerable<string> TextKeys { get; }
    }
}
