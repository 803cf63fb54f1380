// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// Finds the raw bytes of a value of the application in a loaded core dump: an absolute address is read from
    /// the memory area section of its area. Other kinds of address (stack relative, through a pointer) name no
    /// frame here, so they are not translatable.
    /// </summary>
    internal class AddressInfoTranslator
    {
        readonly Guid _appGuid;
        readonly ICompileContext10 _comcon;
        readonly IAddressInfo _addressInfo;
        readonly TableOfContents _toc;
        readonly ByteOrder _byteOrder;

        internal AddressInfoTranslator(Guid appGuid, ICompileContext10 comcon, IAddressInfo addressInfo, TableOfContents toc, ByteOrder byteOrder)
        {
            _appGuid = appGuid;
            _comcon = comcon;
            _addressInfo = addressInfo;
            _toc = toc;
            _byteOrder = byteOrder;
        }

        internal byte[] GetRawValue()
        {
            IAbsoluteAddressInfo absAddrInfo = _addressInfo as IAbsoluteAddressInfo;
            if (absAddrInfo == null)
                throw new AddressNotTranslatableException("Only absolute addresses can be read from the Core-Dump");

            MemoryAreaSection memArea = _toc.GetSectionForArea(absAddrInfo.Area) as MemoryAreaSection;
            if (memArea == null)
                throw new AddressNotTranslatableException(string.Format("The Core-Dump does not contain area {0}", absAddrInfo.Area));

            return memArea.GetRawData(new AddressInfoWrapper(absAddrInfo, absAddrInfo.Size));
        }
    }
}
