// Stand-in of the host (IDE core) type IDeviceEditor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>An editor of a device (its own pages in the device editor), made by an <see cref="IDeviceEditorFactory"/>.</summary>
    public interface IDeviceEditor : IBaseDeviceEditor
    {
        IDeviceEditorFrame DeviceEditorFrame { get; set; }

        bool HideGenericEditor { get; }

        IEditorPage[] Pages { get; }

        HideParameterDelegate GetParameterFilter();

        void Reload();

        void Save(bool bCommit);
    }
}
