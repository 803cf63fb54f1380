// Stand-in of the host (IDE core) type IoProviderModuleAddresses: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia
{
    using System;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// The module address of an I/O provider (a device or connector of the I/O configuration) as the controller's I/O
    /// drivers know it: its module type (its type id) and its instance (how many providers of that type come before it in
    /// the configuration of its controller, down the tree, from 0). An extension member, since IIoProvider has implementers
    /// in the repository's tests.
    /// </summary>
    public static class IoProviderModuleAddresses
    {
        extension(IIoProvider provider)
        {
            public void GetModuleAddress(out uint uiModuleType, out uint uiInstance)
            {
                uiModuleType = (uint)provider.TypeId;
                uiInstance = 0;
                IIoProvider top = provider;
                while (top.Parent != null)
                    top = top.Parent;
                uint uiCount = 0;
                if (Count(top, provider, ref uiCount))
                    uiInstance = uiCount;
            }
        }

        /// <summary>Counts the providers of the same type before the one looked for; true when it was reached.</summary>
        static bool Count(IIoProvider node, IIoProvider wanted, ref uint uiCount)
        {
            if (Same(node, wanted))
                return true;
            if (node.TypeId == wanted.TypeId)
                uiCount++;
            IIoProvider[] children = node.Children;
            if (children == null)
                return false;
            foreach (IIoProvider child in children)
            {
                if (Count(child, wanted, ref uiCount))
                    return true;
            }
            return false;
        }

        static bool Same(IIoProvider a, IIoProvider b)
        {
            if (ReferenceEquals(a, b))
                return true;
            Guid guidA = a.GetMetaObject()?.ObjectGuid ?? Guid.Empty;
            return guidA != Guid.Empty && guidA == (b.GetMetaObject()?.ObjectGuid ?? Guid.Empty) && a.TypeId == b.TypeId;
        }
    }
}
