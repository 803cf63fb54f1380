// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using System.IO;
using System.Runtime.Serialization;
using Fdt.Dtm;
using Fdt.Frame.ImportExport;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The (de)serialization of exported DTM data (the node types it may hold are known types).</summary>
    public static class ImportExportFunctions
    {
        public static readonly Type[] KnownTypes = new Type[]
        {
            typeof(Fdt1DtmNode), typeof(Fdt2DtmNode), typeof(DeviceTypeInfo), typeof(ModuleTypeInfo), typeof(BlockTypeInfo)
        };

        public static byte[] Serialize(DtmNode node)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(DtmNode), KnownTypes);
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.WriteObject(stream, node);
                return stream.ToArray();
            }
        }

        public static DtmNode Deserialize(byte[] data)
        {
            DataContractSerializer serializer = new DataContractSerializer(typeof(DtmNode), KnownTypes);
            using (MemoryStream stream = new MemoryStream(data))
                return (DtmNode)serializer.ReadObject(stream);
        }

        /// <summary>A copy of the node (so the exported data does not change with the DTM).</summary>
        public static DtmNode Copy(DtmNode node)
        {
            return Deserialize(Serialize(node));
        }
    }
}
