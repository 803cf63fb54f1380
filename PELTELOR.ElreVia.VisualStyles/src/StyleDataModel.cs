// 283's own code that was not shipped, written for this build: the data of one visual style as the editor pages
// use it (here: its localization table).
namespace PELTELOR.ElreVia.VisualStyles
{
    public class StyleDataModel
    {
        public StyleDataModel(LocalizationTable localization)
        {
            Localization = localization ?? new LocalizationTable();
        }

        public LocalizationTable Localization { get; }

        /// <summary>
        /// True when the base style of this style could not be found, so no base texts were merged.
        /// </summary>
        public bool BaseResolutionError { get; set; }
    }
}
