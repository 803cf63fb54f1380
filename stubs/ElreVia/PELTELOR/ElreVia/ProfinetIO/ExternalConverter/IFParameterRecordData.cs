// Stand-in of the host (IDE core) type IFParameterRecordData : a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>The F-parameters of a PROFIsafe submodule as the GSDML describes them.</summary>
    public interface IFParameterRecordData
    {
        UInt16 ParamDescCRC { get; set; }

        IEnumParameter<FCheckiParValue> CheckiPar { get; }

        IEnumParameter<FSILValue> Sil { get; }

        IEnumParameter<FCRCLengthValue> CrcLength { get; }

        IRangeParameter<UInt16> BlockID { get; }

        IRangeParameter<UInt16> SourceAdd { get; }

        IRangeParameter<UInt16> DestAdd { get; }

        IRangeParameter<UInt16> WdTime { get; }

        IRangeParameter<UInt16> ParCRC { get; }

        IRangeParameter<UInt16> ParVersion { get; }

        bool iParCRCSpecified { get; set; }

        IRangeParameter<UInt32> iParCRC { get; }
    }
}
