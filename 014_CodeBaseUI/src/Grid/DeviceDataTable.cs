using System.Data;
using CodeBase.DeviceBinding;
using CodeBase.ThreeS.Utilities;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBaseUI.Grid
{
    /// <summary>
    /// DataTable to handle device specific value operations.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Usage",
        "CA2237:MarkISerializableTypesWithSerializable",
        Justification = "This class is not meant to be serialized.")]
    public class DeviceDataTable : DataTable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceDataTable()
        {
        }

        /// <summary>
        /// DeviceAdapter.
        /// </summary>
        public DeviceAdapter DeviceAdapter { get; set; }
    }
}
