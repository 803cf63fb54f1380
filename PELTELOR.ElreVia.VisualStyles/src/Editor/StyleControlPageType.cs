// 283's own code that was not shipped, written for this build: the pages of the style editor.
namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    public enum StyleControlPageType
    {
        Strings
    }
}
