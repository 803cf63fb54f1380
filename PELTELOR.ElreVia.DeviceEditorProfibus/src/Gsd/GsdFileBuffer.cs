// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the buffer of the GSD files the plug-in has read).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// The buffer of GSD files the PROFIBUS utilities read from. Its callers in this fragment only make an empty one (the
    /// free station address is found without reading a file), so it holds nothing yet.
    /// </summary>
    internal class GsdFileBuffer
    {
    }
}
