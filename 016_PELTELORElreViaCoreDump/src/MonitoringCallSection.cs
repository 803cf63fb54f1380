/*
 * Reads the section as back-to-back records, each made of four ints and a length-prefixed byte
 * blob, and stores each blob under a tuple of those four ints. Load must run before GetRawData,
 * which answers a lookup by the same four values.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
    internal class MonitoringCallSection : CoreDumpSection
    {
        public MonitoringCallSection(SwappingBinaryReader binReader, TocEntryFlags flags, uint offset, uint size)
            : base(binReader, flags, offset, size)
        {
        }

        public override void Load()
        {
            BinReader.Position = Offset;

            while (BinReader.Position < (Offset + Size))
            {
                int areaInstance = BinReader.MetaReadInt32();
                int offsetInstance = BinReader.MetaReadInt32();
                int areaProperty = BinReader.MetaReadInt32();
                int offsetGet = BinReader.MetaReadInt32();


                int accessDataLength = BinReader.MetaReadInt32();
                // A negative length or one that runs past the section end stops loading, and
                // records read so far are kept.
                if (accessDataLength < 0 || accessDataLength > ((long)Offset + Size) - BinReader.Position)
                {
                    break;
                }
                byte[] data = BinReader.ReadBytes(accessDataLength);
                // Tuple compares by value, so the equal tuple built in GetRawData can match this
                // key.
                Tuple<int, int, int, int> tpAccess = new Tuple<int, int, int, int>(areaInstance, offsetInstance, areaProperty, offsetGet);
                _data[tpAccess] = data;
            }
        }

        internal byte[] GetRawData(int areaInstance, int offsetInstance, int areaProperty, int offsetGet)
        {
            Tuple<int, int, int, int> tpAccess = new Tuple<int, int, int, int>(areaInstance, offsetInstance, areaProperty, offsetGet);
            byte[] data;
            if (_data.TryGetValue(tpAccess, out data))
            {
                return data;
            }
            // An unknown key gives an empty array rather than null.
            return new byte[0];
        }

        private readonly LDictionary<Tuple<int, int, int, int>, byte[]> _data = new LDictionary<Tuple<int, int, int, int>, byte[]>();
    }
}
