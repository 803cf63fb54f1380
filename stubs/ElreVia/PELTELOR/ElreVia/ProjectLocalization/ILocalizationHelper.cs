// Stand-in of the host (IDE core) type ILocalizationHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    /// <summary>Helps objects collect their localizable texts.</summary>
    public interface ILocalizationHelper
    {
        ILocalizableText CreateText(string stText);

        /// <summary>Adds the text (found at the position of the object) to the results, unless the request leaves that position out.</summary>
        void AddToResultWithPositionCheck(LocalizationEventArgs args, Guid objectGuid, ILocalizableText text, long nPosition, IList<ILocalizableText> results);

        /// <summary>The localizable texts of a text document (by the kinds of text requested).</summary>
        IList<ILocalizableText> GetLocalizableTextsFromTextDocument(LocalizationEventArgs args, Guid objectGuid, ITextDocument textDocument);
    }
}
