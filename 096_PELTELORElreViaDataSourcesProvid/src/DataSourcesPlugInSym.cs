/*
 * Declares the option sets for a symbolic data source connection: address kinds, PLC handler
 * interfaces, drive types, extended settings handling, and where variable information comes from,
 * with no logic of its own.
 */
using System.Xml.Schema;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesProviderSymbolic.Properties;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.IECVarAccessCommon;
using PELTELOR.ElreVia.PlcLogic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
    #region ARTI definitions and types
    internal enum Arti3AddressType
    {
        AutoNodeName,
        AutoELREVIAAddress,
        AutoIpAddress,
        NodeName,
        ELREVIAAddress,
        IpAddress
    }
    internal enum PlcHandlerItfType
    {
        Arti,
        Gateway,
        Arti3,
        Gateway3
    }

    internal enum ArtiDriveType
    {
        /// <summary>
        /// Numbers are given explicitly, so integer conversions of these members stay 0, 1 and 2
        /// even if the members are reordered.
        /// </summary>
        TcpIpL2Route=0,
        TcpIpL2=1,
        TcpIp=2
    }
    internal enum ExtendedSettingsType
    {
        DontUse,
        ExtendByIniContent,
        CompleteIniContent
    }
    #endregion

    /// <summary>
    /// Only this enum is public; the others are internal to this assembly.
    /// </summary>
    public enum VariableInformationType
    {
        FromConnectionSettings,
        FromSymbolConfig,
        FromSymbolFile
    }
}
