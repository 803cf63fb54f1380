// Stand-in of the host (IDE core) type ImagePoolSearcher: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Finds an image pool of the project by the name before the image id's last '.' (an id without one: any pool that has the image).</summary>
    [TypeGuid("{C83E6F15-2A97-4D40-B51C-9E07D4A2F683}")]
    public class ImagePoolSearcher : IImagePoolSearcher
    {
        int _nProjectHandle = -1;

        public void Initialize(int nProjectHandle, Guid objectGuid, bool bWithProjectPools)
        {
            _nProjectHandle = nProjectHandle;
        }

        public IImagePoolObject SearchForImagePool(string stImageID)
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            if (string.IsNullOrEmpty(stImageID) || !objectManager.ExistsProject(_nProjectHandle))
                return null;
            int nDot = stImageID.LastIndexOf('.');
            string stPool = nDot < 0 ? null : stImageID.Substring(0, nDot);
            string stImage = stImageID.Substring(nDot + 1);
            foreach (Guid guid in objectManager.GetAllObjects(_nProjectHandle))
            {
                IMetaObjectStub stub = objectManager.GetMetaObjectStub(_nProjectHandle, guid);
                if (!typeof(IImagePoolObject).IsAssignableFrom(stub.ObjectType) || (stPool != null && stub.Name != stPool))
                    continue;
                IImagePoolObject pool = (IImagePoolObject)objectManager.GetObjectToRead(_nProjectHandle, guid).Object;
                if (stPool != null || pool.GetImageFromID(stImage) != null)
                    return pool;
            }
            return null;
        }
    }
}
