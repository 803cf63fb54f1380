// Stand-in of the host (IDE core) type IBuilderConnector3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A connector with further interfaces, editor pages and adapters.</summary>
    public interface IBuilderConnector3 : IBuilderConnector2
    {
        void AddAdditionalInterface(string stInterface);

        /// <summary>An editor page (by its identifier) the device editor shows for the connector.</summary>
        void AddShowEditor(string stEditorPage);

        /// <summary>Another adapter of the connector (e.g. a further fixed adapter), after the one it was made with.</summary>
        void AddAdapter(object adapter);
    }
}
