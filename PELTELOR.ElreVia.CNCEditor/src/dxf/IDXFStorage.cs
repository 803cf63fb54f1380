// Written for this build: the DXF reader's storage interface (119's own, not shipped), from its callers.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCEditor.dxf
{
    /// <summary>A DXF file read as a sequence of group code/value pairs.</summary>
    public interface IDXFStorage : IEnumerable<DXFGroup>, IDisposable
    {
    }
}
