// Stand-in of the host (IDE core) type IConnectorEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>The editor of one connector of a device, shown in the device editor's frame.</summary>
    public interface IConnectorEditor
    {
        IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        int ConnectorId { get; set; }

        /// <summary>True when the generic parameter editor is not to be shown beside the pages.</summary>
        bool HideGenericEditor { get; }

        IEditorPage[] Pages { get; }

        HideParameterDelegate GetParameterFilter();

        void Reload();

        void Save(bool bCommit);
    }
}
