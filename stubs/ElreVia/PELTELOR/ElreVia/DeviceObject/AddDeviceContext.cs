// Stand-in of the host (IDE core) type AddDeviceContext: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Where the device catalogue is shown. (Members are added as parts need them.)</summary>
    public enum AddDeviceContext
    {
        AddDevice,
        RepositoryManager,
        AddModule,
        AddMultiModule,
        AddProxyModule,
        Replace,
        /// <summary>A device is added (appended) below the selected one.</summary>
        AddNormal,
        /// <summary>A device is inserted before the selected one.</summary>
        InsertNormal,
        /// <summary>A device is inserted to replace the selected one in a device update.</summary>
        InsertForUpdate,
        /// <summary>A device is added through the device repository from the device desk.</summary>
        DevDeskAddDeviceByRepository,
        /// <summary>The device editor shows the catalogue (e.g. to rebuild the current device).</summary>
        DeviceEditor,
        /// <summary>Another name of AddNormal (part 044 names both in one flow).</summary>
        AppendDevice = AddNormal,
        /// <summary>Another name of InsertNormal (part 044 names both in one flow).</summary>
        InsertDevice = InsertNormal
    }
}
