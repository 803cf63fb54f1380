// Missing code of part 029 (written for this build, compiled into 029): a further value of a device in the extended scan dialog,
// with the comparison result or the alias write result it shows.
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.ControlLib.Utility;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    public class DeviceScanAdditionalParametersEx : DeviceScanAdditionalParameters
    {
        WriteAliasResult _writeAliasResult;

        /// <summary>The comparison result the value stands for (the result column).</summary>
        public Result Result { get; set; }

        /// <summary>The result of writing the alias (the write result column): setting it shows its text.</summary>
        public WriteAliasResult WriteAliasResult
        {
            get { return _writeAliasResult; }
            set
            {
                _writeAliasResult = value;
                stValue = value.GetEnumDescription();
            }
        }
    }
}
