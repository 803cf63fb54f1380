// Stand-in of the host (IDE core) type BaseDeviceEditors: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>
    /// The object and project of a device editor as 056's editors ask them (extension members: the editor interface has
    /// implementers without them): those of the editor when it is an IEditor, else of its frame's device; none otherwise.
    /// </summary>
    public static class BaseDeviceEditors
    {
        extension(IBaseDeviceEditor editor)
        {
            public Guid ObjectGuid
            {
                get
                {
                    if (editor is IEditor asEditor)
                        return asEditor.ObjectGuid;
                    IMetaObject device = (editor as IDeviceEditor)?.DeviceEditorFrame?.GetDeviceObject(false)?.MetaObject;
                    return device == null ? Guid.Empty : device.ObjectGuid;
                }
            }

            public int ProjectHandle
            {
                get
                {
                    if (editor is IEditor asEditor)
                        return asEditor.ProjectHandle;
                    IMetaObject device = (editor as IDeviceEditor)?.DeviceEditorFrame?.GetDeviceObject(false)?.MetaObject;
                    return device == null ? -1 : device.ProjectHandle;
                }
            }
        }
    }
}
