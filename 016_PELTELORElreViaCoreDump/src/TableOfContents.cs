/*
 * Parses a dump's table of contents: an entry count, then descriptors of a flag byte, tag, offset
 * and size. Each descriptor creates a section chosen by its tag. The section seeks to its own
 * offset to load, and the reader is then moved back to just past the descriptor so the next one
 * can be read. Sections are grouped by tag in file order and can be looked up by tag, by memory
 * area index, or by which section contains a pointer. A memory area section holds its decompressed
 * bytes and serves raw reads, first applying any offset redirections recorded by
 * WriteAddressValue.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CoreDump
{
    class TableOfContents
    {
        /// <summary>
        /// Set once any entry was flagged invalid in the file or failed to load; such entries are
        /// still stored, with a null section.
        /// </summary>
        public bool HasInvalidEntries { get; internal set; }

        readonly SwappingBinaryReader _swappingBinReader;
        readonly int _pointerSize;
        /// <summary>
        /// One tag can hold several sections, for example one AREA_DATA section per memory area.
        /// </summary>
        readonly LDictionary<TOC_TAGS, LList<ICoreDumpSection>> _entries = new LDictionary<TOC_TAGS, LList<ICoreDumpSection>>();
        readonly Guid _appGuid = Guid.Empty;

        internal TableOfContents(Guid appGuid, SwappingBinaryReader swappingBinReader, int pointerSize)
        {
            _swappingBinReader = swappingBinReader;
            _pointerSize = pointerSize;
            _appGuid = appGuid;
        }        

        internal void Load()
        {
            // A count of zero or less reads no entries.
            int entryCount = _swappingBinReader.MetaReadInt32();            

            for (int i = 0; i < entryCount; i++)
            {
                TOCEntry tocEntry = new TOCEntry(_appGuid, _pointerSize);
                tocEntry.Load(_swappingBinReader);

                if (tocEntry.Invalid)
                    HasInvalidEntries = true;

                if (!_entries.ContainsKey(tocEntry.Tag))
                    _entries[tocEntry.Tag] = new LList<ICoreDumpSection>();
                // A null section from an invalid or unknown-tag entry is added too, so lists may
                // contain nulls.
                _entries[tocEntry.Tag].Add(tocEntry.Section);                
            }
        }

        internal ICoreDumpSection GetSection(TOC_TAGS tag)
        {
            LList<ICoreDumpSection> sectionList = null;
            _entries.TryGetValue(tag, out sectionList);
            if (sectionList != null && sectionList.Count > 0)
                return sectionList[0];
            return null;
        }

        /// <summary>
        /// Linear search of the AREA_DATA list; the type check skips null entries.
        /// </summary>
        internal ICoreDumpSection GetSectionForArea(int area)
        {
            LList<ICoreDumpSection> sectionList = null;
            _entries.TryGetValue(TOC_TAGS.AREA_DATA, out sectionList);
            if (sectionList != null)
                foreach (ICoreDumpSection memSection in sectionList)
                    if (memSection is MemoryAreaSection && (memSection as MemoryAreaSection).AreaIndex == area)
                        return memSection;

            return null;
        }        

        internal IIECPointerDestination GetSectionFromIECPointer(object pointer)
        {            
            //as local variables can got into a register they will not be dumped, 
            //so the pointer to this value will not be resolvable. In this case, return null

            foreach (KeyValuePair<TOC_TAGS, LList<ICoreDumpSection>> entry in _entries)
            {
                // The search covers every tag in dictionary order and returns the first section
                // that claims the pointer. A null result means the pointed-to memory was not
                // dumped.
                foreach (ICoreDumpSection section in entry.Value)
                {
                    if (section is IIECPointerDestination && (section as IIECPointerDestination).IsPointerInsideSection(pointer))
                        return section as IIECPointerDestination;
                }
            }
            return null;
        }
    }

    class TOCEntry
    {
        TOC_TAGS _tag;
        TocEntryFlags _flags;
        ICoreDumpSection _section;
        int _pointerSize;
        Guid _appGuid = Guid.Empty;

        internal TOCEntry(Guid appGuid, int pointerSize)
        {
            _appGuid = appGuid;
            _pointerSize = pointerSize;
        }

        internal void Load(SwappingBinaryReader binReader)
        {
            uint offset = 0;
            uint size = 0;
            // A value of -1 marks that the descriptor was not fully read, so the catch block does
            // not seek.
            long positionAfterSizeRead = -1;

            try
            {
                // The descriptor is one flag byte followed by tag, offset and size, each read with
                // MetaReadUInt32, 13 bytes in all.
                _flags = (TocEntryFlags)binReader.ReadByte();
                _tag = (TOC_TAGS)binReader.MetaReadUInt32();
                offset = binReader.MetaReadUInt32();
                size = binReader.MetaReadUInt32();

                positionAfterSizeRead = binReader.Position;

                // A tag not listed here leaves the section null, yet the entry stays valid and its
                // descriptor is skipped normally.
                switch (_tag)
                {
                    case TOC_TAGS.AREA_DATA:
                        _section = new MemoryAreaSection(binReader, _flags, offset, size, _pointerSize);
                        break;
                    case TOC_TAGS.CALLSTACK:
                        _section = new CallstackSection(binReader, _flags, offset, size, _appGuid);
                        break;
                    case TOC_TAGS.RAWSTACK:
                        _section = new RawStackSection(binReader, _flags, offset, size, _pointerSize);
                        break;
                    case TOC_TAGS.DEVICE_LOG:
                        _section = new DeviceLogSection(binReader, _flags, offset, size);
                        break;
                    case TOC_TAGS.MONITORING_CALL:
                        _section = new MonitoringCallSection(binReader, _flags, offset, size);
                        break;
                }

                if (null != _section)
                {
                    _section.Load();
                }

                // jump to the offset after the secion description
                binReader.Position = positionAfterSizeRead;
            }
            catch(Exception)
            {
                // After a failure the entry is marked invalid and its section dropped. If the
                // descriptor was fully read, the position is restored so the next descriptor is
                // parsed correctly. Otherwise the next read starts wherever the failure left the
                // stream.
                _flags = TocEntryFlags.Invalid;
                _section = null;
                if (positionAfterSizeRead >= 0)
                    binReader.Position = positionAfterSizeRead;
            }
        }

        internal TOC_TAGS Tag { get { return _tag; } }
        internal ICoreDumpSection Section { get { return _section; } }
        /// <summary>
        /// This is also true when the flag byte read from the file already had the Invalid bit set.
        /// </summary>
        internal bool Invalid { get { return (_flags & TocEntryFlags.Invalid) != 0; } }
    }

    /// <summary>
    /// Holds a section's descriptor values. Load does nothing here; subclasses must seek to Offset
    /// themselves before reading.
    /// </summary>
    class CoreDumpSection : ICoreDumpSection
    {
        uint _offset;
        uint _size;
        TocEntryFlags _flags;
        SwappingBinaryReader _binReader;

        internal CoreDumpSection(SwappingBinaryReader binReader, TocEntryFlags flags, uint offset, uint size)
        {
            _offset = offset;
            _size = size;
            _flags = flags;
            _binReader = binReader;
        }

        public virtual void Load()
        {
        }

        protected uint Size { get { return _size; } }
        protected uint Offset { get { return _offset; } set { _offset = value; } }

        protected SwappingBinaryReader BinReader { get { return _binReader; } }

        protected bool HasFlag(TocEntryFlags flag)
        {
            return (_flags & flag) != 0;
        }
    }

    class MemoryAreaSection : CoreDumpSection, IIECPointerDestination
    {
        readonly int _pointerSize;
        private byte[] _data;
        private uint _areaSize;
        readonly ICompression _compression;
        /// <summary>
        /// Maps a requested offset to a redirected offset inside this area, and is consulted on
        /// every raw read.
        /// </summary>
        readonly Dictionary<int, int> _htWrittenValues;
        /// <summary>
        /// Stays a boxed 0 until Load runs, then holds a boxed uint or ulong depending on the
        /// pointer size, hence the Convert calls wherever it is used.
        /// </summary>
        private object _areaStartAddress = (object)0;

        internal int AreaIndex { get; private set; } = -1;

        internal MemoryAreaSection(SwappingBinaryReader binReader, TocEntryFlags flags, uint offset, uint size, int pointerSize)
            : base(binReader, flags, offset, size)
        {
            _pointerSize = pointerSize;
            _compression = new RLECompression();

            _htWrittenValues = new Dictionary<int, int>();
        }

        public override void Load()
        {
            // Seeks to this section's own data; TOCEntry.Load moves the reader back afterwards.
            BinReader.Position = this.Offset;

            // The area header is an int32 index, a uint32 size, and a start address of 4 or 8
            // bytes depending on the pointer size; the compressed bytes follow.
            AreaIndex = BinReader.MetaReadInt32();
            _areaSize = BinReader.MetaReadUInt32();

            if (_pointerSize == 4)
            {
                _areaStartAddress = BinReader.MetaReadUInt32();
            }
            else
            {
                _areaStartAddress = BinReader.MetaReadUInt64();
            }

            _data = new byte[_areaSize];

            // Decoding reads through the wrapped reader rather than the Meta reads. Its return
            // value replaces the declared size, so bounds checks use the decoded length.
            _areaSize = _compression.Decode(_data, BinReader.BinReader);
        }

        public ulong AreaStartAddress { get { return Convert.ToUInt64(_areaStartAddress); } }

        internal void WriteAddressValue(int iAddressOld, int iAddressNew)
        {
            _htWrittenValues[iAddressOld] = iAddressNew;
        }

        internal byte[] GetRawData(AddressInfoWrapper aiw)
        {
            byte[] rawData = null;
            IAbsoluteAddressInfo memAddrInfo = aiw.AddressInfo as IAbsoluteAddressInfo;

            // A BitOffset of byte.MaxValue means the whole value; any other value selects one bit.
            // For byte 0x2C with BitOffset 3, (0x2C >> 3) & 1 = 5 & 1 = 1.
            if(memAddrInfo.BitOffset != byte.MaxValue)
            {
                rawData = GetRawData(memAddrInfo.Offset, 1);
                if(rawData.Length > 0)
                {
                    rawData[0] = (byte)((rawData[0]) >> memAddrInfo.BitOffset & 0x1);                    
                }
            }
            else
            {
                rawData = GetRawData(memAddrInfo.Offset, (int)aiw.Size);
            }

            return rawData;
        }

        internal byte[] GetRawData(int offset, int size)
        {
            // The redirect is applied before the bounds check, so the redirected offset is the one
            // that gets checked.
            if (_htWrittenValues.ContainsKey(offset))
                offset = _htWrittenValues[offset];

            // With a decoded size of 100, a read at offset 96 of size 8 reaches 104 and returns an
            // empty array.
            if (offset + size > _areaSize)
                return new byte[0];

            byte[] data = new byte[size];
            Array.Copy(_data, (int)offset, data, 0, size);
            return data;
        }

        /// <summary>
        /// A start address of 0 means the area was never loaded, so the pointer is rejected.
        /// Otherwise the range includes the end: start 0x2000 with size 0x100 accepts 0x2000
        /// through 0x2100.
        /// </summary>
        public bool IsPointerInsideSection(object pointerValue)
        {
            //check if pointer was initialized
            if ((dynamic)_areaStartAddress == 0)
                return false;

            if (_pointerSize == 4)
            {
                uint nativePointer = Convert.ToUInt32(pointerValue);
                uint areaStartNative = Convert.ToUInt32(_areaStartAddress);

                return nativePointer >= areaStartNative && nativePointer <= (areaStartNative + _areaSize);
            }

            ulong nativePointer64 = Convert.ToUInt64(pointerValue);
            ulong areaStartNative64 = Convert.ToUInt64(_areaStartAddress);

            return nativePointer64 >= areaStartNative64 && nativePointer64 <= (areaStartNative64 + _areaSize);
        }

        /// <summary>
        /// Converts the pointer to an offset inside the area and adds the field offset. With start
        /// 0x1000, pointer 0x1010, offset 4 and size 2, it reads area bytes 0x14 and 0x15, with any
        /// redirects applied.
        /// </summary>
        public byte[] DeRefPointer(object nativePointer, int offset, int size)
        {
            int areaOffset = -1;
            areaOffset = CalculateAreaOffset(nativePointer);
            areaOffset += offset;
            return GetRawData(areaOffset, size);
        }

        internal bool CalculateAreaOffset(object pointer, out int areaIndex, out int areaOffset)
        {
            // Always returns true; WriteVariable in CoreDumpReader checks this result.
            areaIndex = AreaIndex;
            areaOffset = this.CalculateAreaOffset(pointer);
            return true;
        }

        /// <summary>
        /// The subtraction is done in the pointer's unsigned width, and the result is then cast to
        /// int.
        /// </summary>
        private int CalculateAreaOffset(object nativePointer)
        {
            int areaOffset = -1;

            if (_pointerSize == 4)
            {
                uint areaAddr = Convert.ToUInt32(_areaStartAddress);
                areaOffset = (int)(Convert.ToUInt32(nativePointer) - areaAddr);
            }                
            else
            {
                ulong areaAddr = Convert.ToUInt64(_areaStartAddress);
                areaOffset = (int)(Convert.ToUInt64(nativePointer) - areaAddr);
            }

            return areaOffset;
        }        
    }
}
