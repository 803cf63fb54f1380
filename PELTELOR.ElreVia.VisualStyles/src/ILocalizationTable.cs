// 283's own code that was not shipped, written for this build: the localization table that styles hand out.
namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// Texts of one language by key. An unknown key comes back as the key itself, unlocalized.
    /// </summary>
    public interface ILocalizationTable
    {
        string GetLocalizedText(string stKey, out bool bLocalized);

        string GetLocalizedText(string stKey);
    }
}
