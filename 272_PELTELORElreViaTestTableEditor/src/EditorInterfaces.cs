// Written for this build: the editor's own contracts that were not shipped with the part (from their callers).
using System;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>The payload of one table cell (marker of the cell data classes).</summary>
    internal interface ICellData
    {
    }

    /// <summary>A test table element dragged or copied, with where it came from and the variables it uses.</summary>
    public interface ITestTableElementDragData
    {
        ITestTableElement Element { get; set; }
        int SourceProcessHandle { get; set; }
        IVariableTypeMapping VariableMapping { get; }
        Guid SourceObject { get; set; }
    }
}
