// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (values of byte parameters).
using System.Globalization;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>Byte values as the device description writes them.</summary>
    internal static class ParameterUtil
    {
        /// <summary>The bytes as an IEC array value, e.g. [16#12, 16#34] (an empty array for none).</summary>
        public static string ByteArrayToByteString(byte[] data)
        {
            StringBuilder sb = new StringBuilder("[");
            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    if (i > 0)
                        sb.Append(", ");
                    sb.Append("16#").Append(data[i].ToString("X2", CultureInfo.InvariantCulture));
                }
            }
            return sb.Append("]").ToString();
        }

        /// <summary>The value in <paramref name="nBytes"/> bytes, the most significant first (PROFIBUS byte order).</summary>
        public static byte[] BuildMotorolaValue(long lValue, int nBytes)
        {
            byte[] data = new byte[nBytes];
            for (int i = nBytes - 1; i >= 0; i--)
            {
                data[i] = (byte)(lValue & 0xFF);
                lValue >>= 8;
            }
            return data;
        }
    }
}
