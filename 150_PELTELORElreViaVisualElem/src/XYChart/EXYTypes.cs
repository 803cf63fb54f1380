/*
 * Lists XY kinds, with None as the zero default, then Enum and Struct.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    public enum EXYTypes
    {
        None = 0,
        Enum,
        Struct
    }
}
