// Stand-in of the host (IDE core) type LibH of the device editor: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>Library lookups of the device editor.</summary>
    public static class LibH
    {
        /// <summary>The library manager below the application; null when it has none. The application must exist.</summary>
        public static ILibManObject GetLibMan(int nProj, Guid gdApp)
        {
            IMetaObjectStub application = SystemInstances.ObjectMgr.GetMetaObjectStub(nProj, gdApp);
            if (application == null)
                throw new ArgumentException("There is no application " + gdApp.ToString("B") + ".", "gdApp");
            foreach (Guid child in application.SubObjectGuids)
            {
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProj, child);
                if (stub != null && typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                    return SystemInstances.ObjectMgr.GetObjectToRead(nProj, child).Object as ILibManObject;
            }
            return null;
        }
    }
}
