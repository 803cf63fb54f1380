// 283's own code that was not shipped, written for this build: a style opened in the style editor.
namespace PELTELOR.ElreVia.VisualStyles
{
    public class StyleModel
    {
        public StyleModel(StyleDataModel dataModel, string optionalFilePath, bool bReadOnly)
        {
            DataModel = dataModel;
            OptionalFilePath = optionalFilePath;
            ReadOnly = bReadOnly;
        }

        public StyleDataModel DataModel { get; }

        /// <summary>
        /// The file the style was loaded from; null for a style that has no file yet.
        /// </summary>
        public string OptionalFilePath { get; }

        public bool ReadOnly { get; }
    }
}
