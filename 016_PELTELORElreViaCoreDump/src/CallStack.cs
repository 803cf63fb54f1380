using System;
using System.Linq;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// base class for callstack sections
    /// a callstack section has a own unique format of callstack informaiton
    /// </summary>
    internal class CallstackSection : CoreDumpSection
    {

        internal CallstackSection(SwappingBinaryReader binReader, TocEntryFlags flags, uint offset, uint size, Guid appGuid)
            :base(binReader, flags, offset, size)
        {
            _appGuid = appGuid;
        }

        public override void Load()
        {
            ILanguageModelUtilities2 lmu = APEnvironment.LanguageModelUtilitiesOrNull;

            this.BinReader.Position = this.Offset;
            // The loop ends at the section end; an entry running past it is still read whole, so a
            // truncated section can yield one entry built from bytes that follow.
            uint end = this.Offset + this.Size;
            while (this.BinReader.Position < end)
            {
                // Each entry is two handle/offset locations (program IP then caller IP) followed
                // by a native 64-bit IP address value.
                ushort handle = this.BinReader.MetaReadUInt16();
                int offset = this.BinReader.MetaReadInt32();
                DataLocation programIpLocation = new DataLocation(handle, offset);
                handle = this.BinReader.MetaReadUInt16();
                offset = this.BinReader.MetaReadInt32();
                DataLocation callerIpLocation = new DataLocation(handle, offset);
                UInt64 ipAddrValue = this.BinReader.NativeReadUInt64();
                IDataLocationInformation targetPrgInfo = null;
                // Without the language model utilities, or with an older compile utility, the
                // entry keeps null location information.
                if (lmu != null && lmu.CompileUtils is ICompileUtilities2)
                {
                    targetPrgInfo = (lmu.CompileUtils as ICompileUtilities2).GetInformationForDataLocation(_appGuid, programIpLocation, callerIpLocation, true);
                }
                _callStackList.Add(new CallStackEntry(programIpLocation, callerIpLocation, ipAddrValue, targetPrgInfo));
            }
        }

        /// <summary>
        /// access to the loaded properties of the callstack section
        /// for callstacks with UpdatLocations the values can be null
        /// </summary>
        public CallStackEntry[] CallStackList { get { return _callStackList.ToArray(); } }

        private Guid _appGuid = Guid.Empty;
        private LList<CallStackEntry> _callStackList = new LList<CallStackEntry>();
    }

    /// <summary>
    /// Contains the raw data for the field "__stack" of a local variable struct
    /// 
    /// The content is a mapping from an anchor value (e.g. framepointer) to the actual value in the coredump.
    /// </summary>
    internal class RawStackSection : CoreDumpSection, IIECPointerDestination
    {
        internal RawStackSection(SwappingBinaryReader binReader, TocEntryFlags flags, uint offset, uint size, int pointerSize)
            : base(binReader, flags, offset, size)
        {
            _pointerSize = pointerSize;
        }

        public override void Load()
        {
            this.BinReader.Position = this.Offset;
            long sectionEnd = (long)this.Offset + this.Size;
            // Layout: an entry count, then count pairs of (relative offset, pointer), then the raw
            // byte blob the relative offsets index into.
            int rawStackEntryCount = this.BinReader.MetaReadInt32();
            // calume the stack frame sizes by subtracting the last relative address from the new one
            int lastRelativeAddress = 0;
            // the position of the data starting after the relative pointer list
            uint restPosition;
            for (int i = 0; i < rawStackEntryCount; i++)
            {
                // Stops early when a full pair no longer fits, so a count larger than the section
                // only yields the pairs actually present.
                if (this.BinReader.Position + sizeof(int) + _pointerSize > sectionEnd)
                {
                    break;
                }
                StackFrame stackFrame = new StackFrame();
                stackFrame.RelativeOffset = this.BinReader.MetaReadInt32();

                if (_pointerSize == 4)
                {
                    stackFrame.Pointer = this.BinReader.NativeReadUInt32();
                }
                else
                {
                    stackFrame.Pointer = this.BinReader.NativeReadUInt64();
                }
                // A frame's size is the distance from the previous relative offset; e.g. offsets
                // 16, 48 give sizes 16 and 32, the first measured from 0.
                stackFrame.Size = stackFrame.RelativeOffset - lastRelativeAddress;

                _stackFrames.Add(stackFrame);

                lastRelativeAddress = stackFrame.RelativeOffset;
            }

            // Number of header bytes consumed, used below to shrink Size to the blob length.
            restPosition = (uint)this.BinReader.Position - this.Offset;
            // move the section start to the first byte of the raw byte blob
            this.Offset = (uint)this.BinReader.Position;
            // One past the blob for complete sections; for incomplete ones it is the first offset
            // without data.
            _lastValidAbsoluteOffset = this.Offset + (this.Size - restPosition);
        }

        /// <summary>
        /// determines the position inside the byte array for a frame/region defined by an address info object
        /// this takes pointer dereferencing and "stack relative" into account
        /// </summary>
        internal byte[] GetRawData(int frameIdx, AddressInfoWrapper aiw)
        {
            byte[] retVal = new byte[0];

            // Check if the provided frame idx is valid
            if (frameIdx >= _stackFrames.Count)
            {
                return retVal;
            }

            // even at incomplete stacks the __stack object for POUs on stack level 0 may be complete
            if (HasFlag(TocEntryFlags.Incomplete) && frameIdx > 0)
            {
                return retVal;
            }

            IStackRelativeAddressInfo2 sai = aiw.AddressInfo as IStackRelativeAddressInfo2;
            StackFrame frame = _stackFrames[frameIdx];
            // Stack-relative addresses are shifted by the frame's relative offset into the
            // blob.
            Int64 varPosition = sai.Offset;
            if (sai.StackRelative)
            {
                varPosition += frame.RelativeOffset;
            }

            return this.GetRawData(varPosition, aiw.Size);
        }

        private byte[] GetRawData(Int64 varPosition, int size)
        {
            varPosition += this.Offset;
            // Rejects positions before the blob or past the last valid offset; only the start is
            // checked, so ReadBytes may return fewer than size bytes near the end.
            if ((varPosition < (Int64)this.Offset) || (varPosition > (Int64)_lastValidAbsoluteOffset))
            {
                return new byte[0];
            }
            this.BinReader.Position = varPosition;
            return this.BinReader.ReadBytes(size);
        }

        /// <summary>
        /// Incomplete sections never claim a pointer, even if it lies in a known frame.
        /// </summary>
        public bool IsPointerInsideSection(object pointerValue)
        {
            if (HasFlag(TocEntryFlags.Incomplete))
            {
                return false;
            }

            return FindSectionForIECPointer(pointerValue) >= 0;
        }

        public byte[] DeRefPointer(object pointerValue, int offset, int size)
        {
            int frameIdx = FindSectionForIECPointer(pointerValue);
            if (frameIdx >= 0)
            {
                StackFrame frame = _stackFrames[frameIdx];

                int pointerOffset = -1;
                if (_pointerSize == 4)
                {
                    UInt32 frameBase = Convert.ToUInt32(frame.Pointer);
                    pointerOffset = (Int32)(Convert.ToUInt32(pointerValue) - frameBase);
                }
                else
                {
                    UInt64 frameBase = Convert.ToUInt64(frame.Pointer);
                    pointerOffset = (Int32)(Convert.ToUInt64(pointerValue) - frameBase);
                }

                int accOffset = 0;
                // A frame's data begins at the previous frame's relative offset (0 for the first),
                // matching how Size was derived.
                if (frameIdx > 0)
                {
                    frame = _stackFrames[frameIdx - 1];
                    accOffset = frame.RelativeOffset;
                }
                accOffset += (int)(pointerOffset + offset);

                return this.GetRawData(accOffset, size);
            }

            return new byte[0];
        }

        /// <summary>
        /// Returns the first frame whose range contains the pointer, or -1; frames with a null
        /// pointer are skipped.
        /// </summary>
        private int FindSectionForIECPointer(object iecPointer)
        {

            for (int i = 0; i < _stackFrames.Count; i++)
            {
                StackFrame frame = _stackFrames[i];
 
                if (Convert.ToUInt64(frame.Pointer) != 0)
                {
                    if (_pointerSize == 4)
                    {
                        UInt32 iecPtr = Convert.ToUInt32(iecPointer);
                        UInt32 frameBase = Convert.ToUInt32(frame.Pointer);
                        // Upper bound is inclusive, so a pointer exactly at base + size matches
                        // this frame before the next one is checked.
                        if ((iecPtr >= frameBase) && (iecPtr <= (frameBase + frame.Size)))
                        {
                            return i;
                        }
                    }
                    else
                    {
                        UInt64 iecPtr = Convert.ToUInt64(iecPointer);
                        UInt64 frameBase = Convert.ToUInt64(frame.Pointer);
                        if ((iecPtr >= frameBase) && (iecPtr <= (frameBase + (ulong)frame.Size)))
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        private int _pointerSize = 4;
        private LList<StackFrame> _stackFrames = new LList<StackFrame>();

        /// <summary>
        /// This is the last Valid Offset that is containing coredump-data
        /// this offset is calculated while loading as "(Offset + size of raw data)" 
        /// which is valid for all non incomplete raw stack sections
        /// for incomplete raw stack sections the offset is the * first* invalid offset
        /// </summary>
        private uint _lastValidAbsoluteOffset;
    }

    internal class StackFrame
    {
        internal StackFrame()
        {
        }

        internal int RelativeOffset
        {
            get { return _relativeOffset; }
            set { _relativeOffset = value; }
        }

        internal int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        internal object Pointer
        {
            get { return _pointer; }
            set { _pointer = value; }
        }

        /// <summary>
        /// -1 marks a frame not filled from the dump.
        /// </summary>
        private int _relativeOffset = -1;
        private int _size = -1;
        private object _pointer = 0;
    }
}
