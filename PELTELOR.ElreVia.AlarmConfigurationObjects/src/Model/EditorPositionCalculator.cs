// Written for this build: part of 101's own code that was not shipped (the editor position calculator).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Codes a table cell above the lowest byte of an editor position: the column in bits 8-15, the part in bits
    /// 16-23 and the row (or key, e.g. the hash of an alarm's id) in bits 24-55. The lowest byte stays free for the
    /// place inside the cell's details.
    /// </summary>
    [TypeGuid("{5B8C31E2-7A44-4F0B-9D61-2C0E8A1F7B34}")]
    public class EditorPositionCalculator : IEditorPositionCalculator2
    {
        const long SUBELEMENT_MASK = 0xFF;

        public EditorPosition CalculateEditorPosition(EmbeddedSubelement eSubelement, int nIndex, byte byColumn)
        {
            long value = ((long)(uint)nIndex << 24) | (((long)eSubelement & SUBELEMENT_MASK) << 16) | ((long)byColumn << 8);
            return (EditorPosition)value;
        }

        public bool DetermineEditorPosition(EditorPosition position, ref EmbeddedSubelement eSubelement, ref int nIndex, ref byte byColumn)
        {
            long value = (long)position;
            long subelement = (value >> 16) & SUBELEMENT_MASK;
            if (subelement == 0)
                return false;
            eSubelement = (EmbeddedSubelement)subelement;
            nIndex = (int)(uint)((value >> 24) & 0xFFFFFFFFL);
            byColumn = (byte)((value >> 8) & 0xFF);
            return true;
        }
    }
}
