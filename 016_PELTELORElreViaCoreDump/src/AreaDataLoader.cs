/*
 * Reads a PLC memory area through the online application and works out the runtime address where
 * that area starts. The constructor takes the device's communication buffer size and keeps 90% of
 * it as the size for each read. `ReadArea` reads one chunk at a time and shrinks that size after
 * each failed read. `ReadAreaAddress` first asks the device through an online service. If that
 * fails, it computes the address from the compile context's data segment variables by reading one
 * pointer from the area itself.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// class to read the memory via the device online manager.
    /// </summary>
    internal class AreaDataLoader
    {
        private Guid _appGuid = Guid.Empty;
        private IOnlineApplication _onlApp = null;
        private int _pointerSize;
        // the PLC may be able to handle a bigger communication buffer. To be sure we reduce
        // the communication buffer by 10%
        private int _comBufferSize;
        /// <summary>
        /// Fixed step, 10% of the device buffer size. Each failed read lowers `_comBufferSize` by
        /// this amount, and the lower size stays in effect for later `ReadArea` calls on this
        /// instance.
        /// </summary>
        private int _comBufSizeReduction;
        private IArea2 _area;

        /// <summary>
        /// The application must be online and its device must implement `IOnlineDevice9`. Otherwise
        /// the `as` cast yields null and reading `CommunicationBufferSize` throws.
        /// </summary>
        internal AreaDataLoader(Guid appGuid, IArea2 area, int pointerSize)
        {
            _appGuid = appGuid;
            _onlApp = APEnvironment.OnlineMgr.GetApplication(_appGuid);
            _pointerSize = pointerSize;
            _area = area;
            _comBufferSize = (_onlApp.OnlineDevice as IOnlineDevice9).CommunicationBufferSize;
            // Example: a buffer of 1000 bytes gives a reduction step of 100 and a working read
            // size of 900.
            _comBufSizeReduction = _comBufferSize / 10;
            _comBufferSize -= _comBufSizeReduction; 
        }

        /// <summary>
        /// Reads at most `_comBufferSize` bytes starting at `offset`. The number of bytes requested
        /// is returned in `size`, so the caller can advance its offset and loop until the whole
        /// range is read. A `size` of 0 means failure.
        /// </summary>
        internal byte[] ReadArea(int offset, int remainingSize, out int size)
        {
            size = 0;
            byte[] bytes = new byte[0];
            while (_comBufferSize > 0)
            {
                try
                {
                    size = Math.Min(remainingSize, _comBufferSize);
                    bytes = RawDataLoader.LoadFromOnlineApplication(_onlApp, (UInt16)_area.Index, (int)offset, size);
                }
                catch (LoadingRawDataException error)
                {
                    // A buffer overflow ends the retries at once, so `bytes` stays empty. Any
                    // other load error lowers the chunk size by one step and tries again. With 900
                    // and a step of 100, the retries use 800, 700 and so on until the size reaches
                    // 0.
                    if (error.VarState == VarRefState.BUFFER_OVERFLOW)
                        break;
                    _comBufferSize -= _comBufSizeReduction;
                    continue;
                }
                break;
            }
            // Reports failure as size 0, both when all retries are used up and when the read
            // returned no data.
            if (_comBufferSize <= 0 || bytes.Length == 0)
                size = 0;  
            return bytes;
        }

        /// <summary>
        /// If the service route fails, the computed address is used. When that also fails, the
        /// result is 0, because `TryCalculateAreaAddress` sets its out value to 0 before any check.
        /// </summary>
        internal object ReadAreaAddress(int area)
        {
            object baseAddress = 0;
            if (!ReadAreaAddressFromService(area, out baseAddress))
                TryCalculateAreaAddress(area, out baseAddress);
            return baseAddress;
        }

        private bool ReadAreaAddressFromService(int area, out object areaStartAddress)
        {
            bool bSupported = true;
            areaStartAddress = 0;
            if (CoreDumpCommandHelper.GetRuntimeVersion(_onlApp.ApplicationGuid) < new Version(3, 5, 5, 0))
                return false;
            try
            {
                IOnlineDevice dev = _onlApp.OnlineDevice;
                ITaggedServiceWriter wr = dev.CreateService(2L, 56);
                wr.AddDataTag(17, ContentAlignment.Align40).Write(_onlApp.ApplicationSessionId);  // appsessionid
                wr.AddDataTag(19, ContentAlignment.Align40).Write(area); // area
                foreach (IServiceTagReader reply in dev.ExecuteService(wr))
                {
                    if (reply.TagId == 20) // area base address
                    {
                        // The address width in the reply follows the pointer size given to the
                        // constructor: 4 bytes gives a uint, otherwise a ulong.
                        if (_pointerSize == 4)
                            areaStartAddress = reply.ReadUInt();
                        else
                            areaStartAddress = reply.ReadULong();
                    }
                    else if (reply.TagId == 65407) // error
                    {
                        bSupported = false;
                    }
                }
            }
            catch
            {
                // Any exception while building or running the service counts as "not supported",
                // so the caller falls back instead of failing.
                bSupported = false;
            }
            return bSupported;
        }

        /// <summary>
        /// Finds where `arrdataSegments` sits in the area. It then reads a pointer stored at
        /// `dataSegments` plus `pDataSegments` and treats that pointer as the absolute address of
        /// `arrdataSegments`. Subtracting the variable's offset gives the area's start address.
        /// </summary>
        private bool TryCalculateAreaAddress(int area, out object areaStartAddress)
        {
            dynamic baseAddress = 0;
            int arrDataSegmentsOffset = 0;
            int dataSegmentsOffset = 0;
            PELTELOR.ElreVia.Core.LanguageModel.IVariable[] vars = null;
            areaStartAddress = 0;
            PELTELOR.ElreVia.Core.LanguageModel.ICompileContext10 comCon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_appGuid) as PELTELOR.ElreVia.Core.LanguageModel.ICompileContext10;
            if (comCon == null)
                return false;
            PELTELOR.ElreVia.Core.LanguageModel.IType baseAddrType = (APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder5).CreateSimpleType(PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Pointer);

            PELTELOR.ElreVia.Core.LanguageModel.ISignature infoSignature = comCon.GetSignature("__DataSegmentInfoVariables");
            if (infoSignature == null)
                return false;
            PELTELOR.ElreVia.Core.LanguageModel.IScope dataSegInfoVars = comCon.CreateIScope(infoSignature.Id);
            // __DataSegmentInfoVariables.arrdataSegments
            vars = dataSegInfoVars.FindVariable("arrdataSegments");
            if (vars.Length < 1)
                return false;
            // The computation only works when `arrdataSegments` lies in the requested area,
            // because its offset is measured within that area.
            if (vars[0].DataLocation.Area != area)
                return false;
            arrDataSegmentsOffset = vars[0].DataLocation.Offset;

            // __DataSegmentInfoVariables.dataSegments
            vars = dataSegInfoVars.FindVariable("dataSegments");
            if (vars.Length < 1)
                return false;
            dataSegmentsOffset = vars[0].DataLocation.Offset;

            // __DataSegments.pDataSegments
            PELTELOR.ElreVia.Core.LanguageModel.ISignature sgn = comCon.GetSignature("__DataSegments");
            if (sgn == null)
                return false;
            IScope dataSegmentsVars = comCon.CreateIScope(sgn.Id);
            vars = dataSegmentsVars.FindVariable("pDataSegments");
            if (vars.Length < 1)
                return false;
            dataSegmentsOffset += vars[0].DataLocation.Offset;
            byte[] raw = RawDataLoader.LoadFromOnlineApplication(_onlApp, (UInt16)area, dataSegmentsOffset, comCon.PointerSize);
            // The raw pointer bytes are decoded in the target's byte order, as reported by the
            // code generator.
            baseAddress = APEnvironment.LanguageModelMgr.ConvertRaw(raw, baseAddrType, _appGuid, comCon.Codegenerator.MotorolaByteOrder 
                ? PELTELOR.ElreVia.Core.LanguageModel.ByteOrder.MotorolaByteOrder 
                : PELTELOR.ElreVia.Core.LanguageModel.ByteOrder.IntelByteOrder);
            // Example: a loaded pointer of 0x10000200 with `arrdataSegments` at offset 0x200 gives
            // a start address of 0x10000000.
            areaStartAddress = baseAddress - arrDataSegmentsOffset;
            return true;
        }
    }
}
