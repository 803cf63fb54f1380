/*
 * Writes one PLC data area into a core dump and reads it back. The creator writes the area index,
 * size and start address, then writes the area contents RLE-encoded. Ranges that hold compiled POU
 * code are written as zeros instead of being read from the device. The section reloads that layout
 * and decodes the contents into memory. It then serves variable bytes by offset or by absolute
 * address and resolves target pointers that point into this area.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.CoreDump
{
    internal class GlobalDataSectionCreator : CoreDumpSectionCreator
    {
        private AreaDataLoader _dataLoader;
        private Guid _appGuid = Guid.Empty;
        private IArea2 _area;
        private ICompileContext12 _comcon;
        /// <summary>
        /// Code ranges in this area, sorted by offset. Ranges that touch end to end are merged, so
        /// `CreateSection` can alternate between reading data and writing zeros.
        /// </summary>
        private Utilities.LList<CodeLocation> _codeLocations = new Utilities.LList<CodeLocation>();
        /// <summary>
        /// Set only after `SetupCodeFiltering` has run with a compile context present.
        /// </summary>
        private bool _bCodeLocationsKnown = false;
        private ICompression _compression;

        public GlobalDataSectionCreator(TOC_TAGS tag, IArea2 area, Guid appGuid)
          : base(tag)
        {
            _appGuid = appGuid;
            _area = area;
            _comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_appGuid) as PELTELOR.ElreVia.Core.LanguageModel.ICompileContext12;
            // A reference compile context must be available, because its pointer size is read
            // here.
            _dataLoader = new AreaDataLoader(_appGuid, _area, _comcon.PointerSize);
            _compression = new RLECompression();
        }
       /// <summary>
       /// Writes the header and then the contents. The contents are made of data chunks, with the
       /// code ranges written as zeros in between.
       /// </summary>
       protected override bool CreateSection(BinaryWriter binWriter)
        {
            SetupCodeFiltering();
            // An encoded area is only written when its code ranges are known. Otherwise the
            // section is skipped and false is returned.
            if ((_area.Flags & DataSegmentFlags.Encoded) != DataSegmentFlags.None && !_bCodeLocationsKnown)
                return false;
            binWriter.Seek((int)Offset, SeekOrigin.Begin);
            binWriter.Write(_area.Index);
            binWriter.Write((uint)_area.Size);
            object baseAddress = 0;
            // A start address of 0 or less from the area descriptor makes the creator ask the
            // device or compute the address. The address is written as 4 or 8 bytes to match the
            // pointer size.
            if (_area.StartAddress > 0)
                baseAddress = _area.StartAddress;
            else
                baseAddress = _dataLoader.ReadAreaAddress(_area.Index);
            if (_comcon.PointerSize == 4)
                binWriter.Write(Convert.ToUInt32(baseAddress));
            else
                binWriter.Write(Convert.ToUInt64(baseAddress));
            int offset = 0;
            int readSize = 0;
            // Example: area size 100 with code at 10 (10 bytes) and 40 (5 bytes). The loop reads
            // 0–10, writes 10 zeros, reads 20–40, writes 5 zeros, then reads 45–100 after the
            // loop.
            foreach (CodeLocation location in _codeLocations)
            {
                readSize = location.OffsetCodeLocation - offset;
                if (!ReadAndStoreAreaPart(binWriter, offset, readSize))
                    return false;
                _compression.WriteZero(binWriter, location.CodeSize);
                offset = location.OffsetCodeLocation + location.CodeSize;
            }
            readSize = (int)_area.Size - offset;
            if (!ReadAndStoreAreaPart(binWriter, offset, readSize))
                return false;
            return true;
        }

        /// <summary>
        /// Reads an area and stores the raw bytes
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="offset">Offset to the area to start reading</param>
        /// <param name="size">Number of bytes to read</param>
        /// <returns></returns>
        internal bool ReadAndStoreAreaPart(BinaryWriter binWriter, int offset, int size)
        {
            int size_read = 0;
            // Each pass reads one chunk, so it may need many passes. If `AbortCreation` is set,
            // the loop stops and true is returned for the part read so far.
            while (size > 0 && !AbortCreation)
            {
                byte[] bytes = _dataLoader.ReadArea(offset, size, out size_read);
                // `ReadArea` reports every failure as size 0, so the whole section fails.
                if (size_read == 0) // error
                    return false;
                // store the bytes
                _compression.Encode(binWriter, bytes, size_read);
                // update the offset pointer
                offset += size_read;
                // update read size
                size -= size_read;
            }
            return true;
        }

        /// <summary>
        /// determines code locations in the current area
        /// </summary>
        private void SetupCodeFiltering()
        {
            // Without a compile context, no ranges are collected and `_bCodeLocationsKnown` stays
            // false.
            if (_comcon == null)
                return;
            _comcon.GetDataManager();
            foreach (ICompiledPOU pou in _comcon.GetAllCompiledPOUsEx())
            {
                // Only POUs that are not flagged `FastsPOU` or `TaskTerminate` and that have
                // compiled code with a location are considered.
                if (!pou.GetFlag(CompiledPOUFlags.FastsPOU) && !pou.GetFlag(CompiledPOUFlags.TaskTerminate) && pou.CompiledCode != null && pou.CompiledCode.Location != null)
                {
                    ICompiledCode code = pou.CompiledCode;
                    if (code.Location.Area == _area.Index)
                    {
                        CodeLocation codeLocation = new CodeLocation();
                        codeLocation.AreaCodeLocation = code.Location.Area;
                        codeLocation.OffsetCodeLocation = code.Location.Offset;
                        codeLocation.CodeSize = code.CodeSize;
                        _codeLocations.Add(codeLocation);
                    }
                }
            }
            // sort by the offset
            _codeLocations.Sort(delegate(CodeLocation x, CodeLocation y) { return x.OffsetCodeLocation.CompareTo(y.OffsetCodeLocation); });
            // normalize
            for (int i = 0; i < _codeLocations.Count - 1; i++)
            {
                CodeLocation x = _codeLocations[i];
                CodeLocation y = _codeLocations[i + 1];
                // Only blocks that touch exactly, where the next one starts where this one ends,
                // are merged. `CodeLocation` is a class, so growing `x` changes the listed entry.
                if (y.OffsetCodeLocation - (x.OffsetCodeLocation + x.CodeSize) == 0)
                {
                    _codeLocations.Remove(y);
                    x.CodeSize += y.CodeSize;
                    // Looks at the same block again so it can also absorb the next neighbour.
                    // Example: 10+10, 20+5 and 25+3 become one block of 10+18.
                    i--;
                }
            }
            _bCodeLocationsKnown = true;
        }

        /// <summary>
        /// One code range: its area, its offset within the area and its length in bytes.
        /// </summary>
        private class CodeLocation
        {
            public UInt16 usiAreaCodeLocation;
            public int udiOffsetCodeLocation;
            public int udiCodeSize;

            public UInt16 AreaCodeLocation { get { return usiAreaCodeLocation; } set { usiAreaCodeLocation = value; } }
            public int OffsetCodeLocation { get { return udiOffsetCodeLocation; } set { udiOffsetCodeLocation = value; } }
            public int CodeSize { get { return udiCodeSize; } set { udiCodeSize = value; } }
        }
    }

    /// <summary>
    /// The loaded form of a data area section. It holds the decoded area bytes and the area's start
    /// address so pointers into this area can be resolved.
    /// </summary>
    internal class GlobalDataSection : CoreDumpSection, IIECPointerDestination
    {
        private int _areaIndex = -1;
        private int _pointerSize;
        private dynamic _areaStartAddress = 0;
        private byte[] _data;
        private UInt32 _areaSize;
        private ICompression _compression;

        internal GlobalDataSection(SwappingBinaryReader binReader, TocEntryFlags flags, UInt32 offset, UInt32 size, int pointerSize)
          : base(binReader, flags, offset, size)
        {
            _pointerSize = pointerSize;
            _compression = new RLECompression();
        }

        /// <summary>
        /// Reads the header in the order the creator wrote it, then decodes the RLE contents into a
        /// buffer of the recorded size.
        /// </summary>
        public override void Load()
        {
            BinReader.Position = Offset;
            _areaIndex = BinReader.MetaReadInt32();   // 2.3.8.0
            _areaSize = BinReader.MetaReadUInt32();   // 2.3.8.0
            if (_pointerSize == 4)
                _areaStartAddress = BinReader.MetaReadUInt32(); // 3.5.4.0
            else
                _areaStartAddress = BinReader.MetaReadUInt64(); // 3.5.4.0
            _data = new byte[(int)_areaSize];
            // The count returned by `Decode` replaces the size from the header, so the later
            // bounds checks use the decoded length.
            _areaSize = _compression.Decode(_data, BinReader.BinReader);
        }


        // get the raw data of a variable from the area
        internal byte[] GetRawData(AddressInfoWrapper aiw)
        {
            byte[] rdata = null;
            IAbsoluteAddressInfo ai = aiw.AddressInfo as IAbsoluteAddressInfo;
            // A bit offset of 255 marks a whole-value access. Any other value selects one bit.
            // Example: byte 0b00000100 with bit offset 2 yields 1.
            if (ai.BitOffset != 255)
            {
                rdata = GetRawData(ai.Offset, 1);
                if (rdata.Length != 0)
                    rdata[0] = (byte)((rdata[0] >> ai.BitOffset) & 0x01);
            }
            else
                rdata = GetRawData(ai.Offset, aiw.Size);
            return rdata;
        }

        internal byte[] GetRawData(int offset, int size)
        {
            // The sums are done as long so that a large offset plus size cannot overflow int. Any
            // out-of-range request returns an empty array. Example: with 100 bytes, offset 96 and
            // size 8 give 104 > 100, so the result is empty.
            if (offset < 0 || size < 0 || (long)offset + size > _areaSize || (long)offset + size > _data.Length)
                return new byte[0];
            byte[] rdata = new byte[size];
            Array.Copy(_data, offset, rdata, 0, size);
            return rdata;
        }

        internal int AreaIndex { get { return _areaIndex; } }

        #region IIECPointerDestination Members

        public bool IsPointerInsideSection(object pointerValue)
        {
            // A start address of 0 means the address is unknown, so no pointer is matched.
            if (_areaStartAddress == 0)
                return false;
            // pointer points into another area
            if (_pointerSize == 4)
            {
                UInt32 nativePointer = Convert.ToUInt32(pointerValue);
                UInt32 baseAddress = Convert.ToUInt32(_areaStartAddress);
                // The upper bound is inclusive. With base 0x1000 and size 0x100, the pointer
                // 0x1100 is accepted.
                if (nativePointer < baseAddress || nativePointer > baseAddress + _areaSize)
                    return false;
            }
            else
            {
                UInt64 nativePointer = Convert.ToUInt64(pointerValue);
                UInt64 baseAddress = Convert.ToUInt64(_areaStartAddress);
                if (nativePointer < baseAddress || nativePointer > baseAddress + _areaSize)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Turns an absolute pointer into an area offset by subtracting the start address, then
        /// adds the member offset. Example: pointer 0x1040, base 0x1000 and offset 4 give area
        /// offset 0x44.
        /// </summary>
        public byte[] DeRefPointer(object nativePointer, int offset, int size)
        {

            int areaOffset = -1;
            if (_pointerSize == 4) // TARGET_32 
            {
                uint baseAddress = Convert.ToUInt32(_areaStartAddress);
                areaOffset = (int)(Convert.ToUInt32(nativePointer) - baseAddress);
            }
            else // TARGET_64
            {
                ulong baseAddress = Convert.ToUInt64(_areaStartAddress);
                areaOffset = (int)(Convert.ToUInt64(nativePointer) - baseAddress);
            }
            // Results outside the area, including negative offsets, are caught by the bounds check
            // in `GetRawData`, which then returns an empty array.
            areaOffset += offset;
            return GetRawData(areaOffset, size);
        }
        #endregion
    }
}
