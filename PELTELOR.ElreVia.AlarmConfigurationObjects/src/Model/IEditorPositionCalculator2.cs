// Written for this build: part of 101's own code that was not shipped (coding a table cell into an editor position).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Codes a cell of an editor's table (part, row or key, column) into an editor position, and back.</summary>
    public interface IEditorPositionCalculator2
    {
        EditorPosition CalculateEditorPosition(EmbeddedSubelement eSubelement, int nIndex, byte byColumn);

        /// <summary>False (the arguments stay) when the position codes no cell.</summary>
        bool DetermineEditorPosition(EditorPosition position, ref EmbeddedSubelement eSubelement, ref int nIndex, ref byte byColumn);
    }
}
