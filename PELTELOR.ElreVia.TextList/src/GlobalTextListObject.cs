// Written for this build: the global text list object (the plug-in's class was not shipped with 274).
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>The project's global text list: its rows are found by their default text.</summary>
    public class GlobalTextListObject : TextListObject, IGlobalTextListObject
    {
    }
}
