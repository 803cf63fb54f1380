// Stand-in of the host (IDE core) type IParameterSetEditorFrame2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>The frame of a parameter set editor, second version: shows the pages the connector editor has now.</summary>
    public interface IParameterSetEditorFrame2
    {
        void UpdatePages(IConnectorEditor editor);
    }
}
