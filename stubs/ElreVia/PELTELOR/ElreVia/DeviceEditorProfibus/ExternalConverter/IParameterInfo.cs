// Stand-in of the host (IDE core) type IParameterInfo : a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    /// <summary>The parameter block of a slave: parameters by reference (named) and constant bytes.</summary>
    public interface IParameterInfo
    {
        List<IRefData> GetRefParameters();

        List<IConstData> GetConstParameters();

        /// <summary>Length of the parameter block in bytes.</summary>
        uint GetParameterLength();

        /// <summary>The CRC of the parameter descriptions that the GSD file states (F_ParamDescCRC).</summary>
        ushort GetParamDescCRC();
    }
}
