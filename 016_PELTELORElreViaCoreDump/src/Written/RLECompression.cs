// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using System;
using System.IO;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// Run-length coding of zero bytes: the data is a sequence of runs, each an Int32 count n, followed by n bytes
    /// taken as they are when n is positive, or standing for -n zero bytes when n is negative. Zero runs shorter
    /// than <see cref="MinZeroRun"/> bytes are kept in the literal runs.
    /// </summary>
    internal class RLECompression : ICompression
    {
        internal const int MinZeroRun = 8;

        public void Encode(BinaryWriter binWriter, byte[] data, int nCount)
        {
            int nLiteralStart = 0;
            int i = 0;
            while (i < nCount)
            {
                int nZeros = 0;
                while (i + nZeros < nCount && data[i + nZeros] == 0)
                    nZeros++;
                if (nZeros >= MinZeroRun)
                {
                    WriteLiteral(binWriter, data, nLiteralStart, i - nLiteralStart);
                    WriteZero(binWriter, nZeros);
                    i += nZeros;
                    nLiteralStart = i;
                }
                else
                {
                    i += Math.Max(nZeros, 1);
                }
            }
            WriteLiteral(binWriter, data, nLiteralStart, nCount - nLiteralStart);
        }

        public void WriteZero(BinaryWriter binWriter, int nCount)
        {
            if (nCount > 0)
                binWriter.Write(-nCount);
        }

        public uint Decode(byte[] data, BinaryReader binReader)
        {
            int nPos = 0;
            while (nPos < data.Length)
            {
                int nRun = binReader.ReadInt32();
                int nLength = Math.Abs(nRun);
                if (nRun == 0 || nLength > data.Length - nPos)
                    throw new InvalidDataException("The area data of the core dump is damaged.");
                if (nRun > 0)
                {
                    byte[] bytes = binReader.ReadBytes(nLength);
                    if (bytes.Length < nLength)
                        throw new EndOfStreamException();
                    Array.Copy(bytes, 0, data, nPos, nLength);
                }
                else
                {
                    Array.Clear(data, nPos, nLength);
                }
                nPos += nLength;
            }
            return (uint)nPos;
        }

        static void WriteLiteral(BinaryWriter binWriter, byte[] data, int nStart, int nCount)
        {
            if (nCount <= 0)
                return;
            binWriter.Write(nCount);
            binWriter.Write(data, nStart, nCount);
        }
    }
}
