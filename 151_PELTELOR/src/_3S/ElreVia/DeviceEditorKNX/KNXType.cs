/*
 * Two-value direction for a communication object: Input or Output.
 */
namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    internal enum KNXType
    {
        Input,
        Output
    };
}
