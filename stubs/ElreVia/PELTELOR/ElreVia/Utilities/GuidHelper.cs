// Stand-in of the host (IDE core) type GuidHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Security.Cryptography;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Name-based guids (RFC 4122 version 3 or 5): the same namespace and name always give the same guid.</summary>
    public static class GuidHelper
    {
        public enum UUIDVersion
        {
            MD5 = 3,
            SHA1 = 5,
            // The name 039 uses (added for this build).
            V5 = SHA1,
            // The name 273 uses (added for this build).
            UUIDVersion5 = SHA1
        }

        /// <summary>A name-based guid of a name inside an object: the object's guid is first made a guid of the namespace, then the name one of it.</summary>
        public static Guid CreateNameBasedGuid(Guid namespaceGuid, Guid objectGuid, string stName, UUIDVersion version)
        {
            return CreateNameBasedGuid(CreateNameBasedGuid(namespaceGuid, objectGuid.ToString("D"), version), stName, version);
        }

        public static Guid CreateNameBasedGuid(Guid namespaceGuid, string stName, UUIDVersion version)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");
            byte[] namespaceBytes = namespaceGuid.ToByteArray();
            SwapByteOrder(namespaceBytes);
            byte[] nameBytes = Encoding.UTF8.GetBytes(stName);
            byte[] data = new byte[namespaceBytes.Length + nameBytes.Length];
            Buffer.BlockCopy(namespaceBytes, 0, data, 0, namespaceBytes.Length);
            Buffer.BlockCopy(nameBytes, 0, data, namespaceBytes.Length, nameBytes.Length);
            byte[] hash;
            using (HashAlgorithm algorithm = version == UUIDVersion.MD5 ? (HashAlgorithm)MD5.Create() : SHA1.Create())
                hash = algorithm.ComputeHash(data);
            byte[] guid = new byte[16];
            Array.Copy(hash, 0, guid, 0, 16);
            guid[6] = (byte)((guid[6] & 0x0F) | ((int)version << 4));
            guid[8] = (byte)((guid[8] & 0x3F) | 0x80);
            SwapByteOrder(guid);
            return new Guid(guid);
        }

        /// <summary>Between the network byte order of RFC 4122 and the order of Guid.ToByteArray.</summary>
        static void SwapByteOrder(byte[] guid)
        {
            Swap(guid, 0, 3);
            Swap(guid, 1, 2);
            Swap(guid, 4, 5);
            Swap(guid, 6, 7);
        }

        static void Swap(byte[] bytes, int a, int b)
        {
            byte t = bytes[a];
            bytes[a] = bytes[b];
            bytes[b] = t;
        }
    }
}
