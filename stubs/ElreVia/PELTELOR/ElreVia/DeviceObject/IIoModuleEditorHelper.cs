// Stand-in of the host (IDE core) type IIoModuleEditorHelper: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Gives the connector of a module of the I/O tree, of its device to read or to modify.</summary>
    public interface IIoModuleEditorHelper : IDisposable
    {
        IConnector GetConnector(bool bToModify);
    }
}
