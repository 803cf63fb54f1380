// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (a user parameter definition of a GSD file).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// A user parameter definition (ExtUserPrmData = n "name" ... EndExtUserPrmData): its data type (Bit(b), BitArea(f-l),
    /// Unsigned8/16/32, Signed8/16/32) and its default value, which the user parameter bytes hold unless changed.
    /// </summary>
    internal class ExtUserPrmData
    {
        public int Reference;
        public string Name;
        public string DataType;
        public int FirstBit;
        public int LastBit;
        public long DefaultValue;

        /// <summary>The number of bytes the value takes (bits take one byte).</summary>
        public int ByteLength
        {
            get
            {
                switch (DataType)
                {
                    case "UNSIGNED16":
                    case "SIGNED16":
                        return 2;
                    case "UNSIGNED32":
                    case "SIGNED32":
                        return 4;
                    default:
                        return 1;
                }
            }
        }

        /// <summary>Writes the default value into the bytes at the offset (bits into their places, numbers the most significant byte first).</summary>
        public void WriteDefault(byte[] data, int nOffset)
        {
            if (DataType == "BIT" || DataType == "BITAREA")
            {
                int nWidth = LastBit - FirstBit + 1;
                int nMask = ((1 << nWidth) - 1) << FirstBit;
                data[nOffset] = (byte)((data[nOffset] & ~nMask) | (((int)DefaultValue << FirstBit) & nMask));
                return;
            }
            byte[] value = ParameterUtil.BuildMotorolaValue(DefaultValue, ByteLength);
            System.Array.Copy(value, 0, data, nOffset, value.Length);
        }
    }
}
