// Stand-in of the host (IDE core) type IConnectorEditorFrame2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>The frame of a connector editor page, in the version the CoE parameter editor (038) asks for.</summary>
    public interface IConnectorEditorFrame2 : IConnectorEditorFrame
    {
    }
}
