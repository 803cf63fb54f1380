// Stand-in of the host (IDE core) type DeviceInitStatus: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>
    /// Whether the editor of a fieldbus device has set its device up once (its parameter page saved): a device not yet
    /// initialised still shows the values it was made with. The stand-in keeps the marks of the running program in memory
    /// (by project and object).
    /// </summary>
    public static class DeviceInitStatus
    {
        static readonly HashSet<KeyValuePair<int, Guid>> s_initialized = new HashSet<KeyValuePair<int, Guid>>();

        public static bool CheckInitialized(IMetaObject metaObject)
        {
            if (metaObject == null)
                throw new ArgumentNullException("metaObject");
            lock (s_initialized)
                return s_initialized.Contains(new KeyValuePair<int, Guid>(metaObject.ProjectHandle, metaObject.ObjectGuid));
        }

        public static void MarkInitialized(IMetaObject metaObject)
        {
            if (metaObject == null)
                throw new ArgumentNullException("metaObject");
            lock (s_initialized)
                s_initialized.Add(new KeyValuePair<int, Guid>(metaObject.ProjectHandle, metaObject.ObjectGuid));
        }
    }
}
