/*
 * Opens a dump file read-only for one application and reads its header. It checks the header's
 * code and data IDs against that application's compiled IDs, then loads the table of contents
 * through a byte-swapping reader. After that it answers value lookups for monitoring expressions
 * and addresses, and records pointer redirections. The expected order is constructor, then
 * LoadAllSections, then queries, then Close. The header, the table of contents and this class all
 * share the one BinaryReader and its position.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CoreDump;

namespace PELTELOR.ElreVia.CoreDump
{
    internal class CoreDumpReader
    {

        private AuthFileStream _authFileStream;
        private BinaryReader _binReader;
        private Guid _appGuid = Guid.Empty;
        private string _filePath = string.Empty;
        private CoreDumpHeader _header;
        private TableOfContents _toc;
        private ICompileContext10 _comcon;
        /// <summary>
        /// Links each monitoring expression to a callstack index; entries are added and removed
        /// only through the two methods below.
        /// </summary>
        LDictionary<IMonitoringExpression, int> _monExprToCallstackIdx = new LDictionary<IMonitoringExpression, int>();

        internal CoreDumpReader(string filePath, Guid appGuid)
        {
            _filePath = filePath;
            _appGuid = appGuid;
            _authFileStream = AuthFile.Open(_filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            _binReader = new BinaryReader(_authFileStream);
            // This is null when no reference context is available; LoadAllSections rejects that
            // case, and the lookup methods rely on it having done so.
            _comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_appGuid) as ICompileContext10;
        }

        internal ICoreDumpHeader GetHeader()
        {
            // Null until LoadHeaderOnly or LoadAllSections has run.
            return _header;
        }

        internal ICoreDumpSection GetSection(TOC_TAGS tag)
        {
            // _toc is only set by LoadAllSections, so calling this earlier throws.
            return _toc.GetSection(tag);
        }

        public bool ContainsInvalidSections { get { return _toc.HasInvalidEntries; } }

        internal byte[] GetValueForMonitoringExpression(IMonitoringExpression monExp)
        {
            return GetValueForAddressInfo(monExp.VarRef.AddressInfo);
        }

        internal byte[] GetValueForAddressInfo(IAddressInfo addressInfo)
        {
            try
            {
                // The order used to interpret values comes from the compile context, not from the
                // dump header.
                ByteOrder byteOrder = _comcon.Codegenerator.MotorolaByteOrder ? ByteOrder.Motorola : ByteOrder.Intel;
                AddressInfoTranslator addrInfoTranslator = new AddressInfoTranslator(_appGuid, _comcon, addressInfo, _toc, byteOrder);
                return addrInfoTranslator.GetRawValue();
            }
            catch
            {
                // Any failure, including an address outside the dumped areas, yields an empty
                // array, so callers must treat length 0 as "no value".
                return new byte[0];
            }
        }

        public ulong GetAreaStartAddress(int area)
        {
            try
            {
                MemoryAreaSection memArea = (_toc.GetSectionForArea(area) as MemoryAreaSection);
                if (memArea == null)
                    throw new AddressNotTranslatableException(string.Format("The Core-Dump does not contain area {0}", area));

                return memArea.AreaStartAddress;
            }
            catch
            {
                // Both a missing area and any other failure return 0, which cannot be told apart
                // from an area that really starts at 0.
                return 0;
            }
        }

        internal void AddCallstackIdxForMonExp(int i, IMonitoringExpression monExp)
        {
            _monExprToCallstackIdx.Add(monExp, i);
        }

        internal void RemoveStackMonExp(IMonitoringExpression monExp)
        {
            _monExprToCallstackIdx.Remove(monExp);
        }

        internal void LoadHeaderOnly()
        {
            try
            {
                _header = new CoreDumpHeader();
                _header.Load(_binReader);
            }
            catch (Exception)
            {
                // Any read failure, such as a truncated file, becomes one "incomplete" error and
                // the original exception is dropped.
                throw new ApplicationException(Strings.CoreDumpIncomplete);
            }
        }

        internal bool LoadAllSections()
        {
            // The stub is fetched first so that its name can go into the error messages below.
            IMetaObjectStub comConStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, _appGuid);
            if (_comcon == null)
                throw new ApplicationException(string.Format(Strings.NoCompileContext, comConStub.Name)); 

            // The header is read from the current stream position, which is the start of the file
            // only on the first call after construction.
            LoadHeaderOnly();

            if (!this.DumpIsForCompileContext())
                throw new ApplicationException(string.Format(Strings.DonwloadIdMismatch, comConStub.Name));

            // The swapping reader gets both the dump's byte-order flag and the compile context's
            // byte order, and all table-of-contents reads go through it.
            SwappingBinaryReader swappingBinReader = new SwappingBinaryReader(_binReader, _header.MotorolaByteOrder, _comcon.Codegenerator.MotorolaByteOrder);
            _toc = new TableOfContents(_appGuid, swappingBinReader, (int)_comcon.PointerSize);
            _toc.Load();
            // Always returns true; every failure surfaces as an exception.
            return true;
        }

        internal bool DumpIsForCompileContext()
        {
            Guid codeId = Guid.Empty;
            Guid dataId = Guid.Empty;

            APEnvironment.LanguageModelMgr.GetCompiledIds(_appGuid, out codeId, out dataId);
            
            // Both IDs must match; if either differs, the dump is rejected.
            if ((_header.CodeId == codeId) && (_header.DataId == dataId))
                return true;

            return false;
        }

        internal bool HasCallstack()
        {
            CallstackSection callstackSec = _toc.GetSection(TOC_TAGS.CALLSTACK) as CallstackSection;

            // False when there is no callstack section, when that entry failed to load, or when
            // the list is empty.
            return callstackSec != null && callstackSec.CallStackList.Length > 0;
        }        

        internal void Close()
        {
            _binReader.Close();
            _authFileStream.Close();
        }

        internal void WriteVariable(IAbsoluteAddressInfo absAddrInfo, object preparedValue)
        {
            // The value is treated as a pointer and matched to the memory area that contains it.
            // For example, with an area starting at 0x1000 and a pointer of 0x1040, the new offset
            // is 0x40. Later reads in that area at absAddrInfo.Offset then return the bytes at
            // 0x40.
            ulong iecPointer = Convert.ToUInt64(preparedValue);
            MemoryAreaSection memArea = _toc.GetSectionFromIECPointer(iecPointer) as MemoryAreaSection;

            int areaIdx, iAddressNew;
            if (memArea != null && absAddrInfo != null && memArea.CalculateAreaOffset(iecPointer, out areaIdx, out iAddressNew))
                memArea.WriteAddressValue(absAddrInfo.Offset, iAddressNew);
        }
    }
}
