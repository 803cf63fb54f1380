// Written for this build: the CNC editor's table-editor suppressor interface (119's own, not shipped), from its callers.
namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>Tells the CNC editor not to offer its table editor for an object.</summary>
    public interface ITableEditorSupressor
    {
    }
}
