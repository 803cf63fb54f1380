namespace PelreLin.FenlaRex.AXDeviceConfig
{
    // Proxy for CellValue in PELTELOR.ElreVia.DeviceEditor.Nodes.
    internal interface ICellValueProxy : IReflectionProxy
    {
        /// <summary>
        /// Returns false when the index cannot be read.
        /// </summary>
        bool GetIndex(object cellValueObj, out int index);
    }
}
