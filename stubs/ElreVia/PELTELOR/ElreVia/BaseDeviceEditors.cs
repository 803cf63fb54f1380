// Stand-in of the host (IDE core) type BaseDeviceEditors: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// The object of a device editor as parts read it on the editor of a connector editor frame (typed
    /// <see cref="IBaseDeviceEditor"/>): the host's device editor is also an <see cref="IEditor"/>. Extension members, since
    /// the parts' own editors implement IBaseDeviceEditor without these: the guid and project of the editor's object,
    /// or none (empty guid, -1) for an editor that is no IEditor. In the root namespace, so that every caller below it sees them.
    /// </summary>
    public static class BaseDeviceEditors
    {
        extension(IBaseDeviceEditor editor)
        {
            public Guid ObjectGuid
            {
                get { return (editor as IEditor)?.ObjectGuid ?? Guid.Empty; }
            }

            public int ProjectHandle
            {
                get { return (editor as IEditor)?.ProjectHandle ?? -1; }
            }
        }
    }
}
