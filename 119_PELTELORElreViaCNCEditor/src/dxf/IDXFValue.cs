/*
 * A DXF value reports which DXFType it holds: unknown, integer, float or text.
 */
namespace PELTELOR.ElreVia.CNCEditor.dxf
{
	using System;

    /// <summary>Generic DXF parsing infrastructure.</summary>
    public interface IDXFValue
    { DXFType Type { get; } }

    public enum DXFType { UNKNOWN, INT, FLOAT, TEXT }
}
