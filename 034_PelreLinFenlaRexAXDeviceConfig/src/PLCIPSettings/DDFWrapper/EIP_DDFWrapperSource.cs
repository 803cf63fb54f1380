/*
 * Describes where the EIP parameter definitions come from. SOURCE_NAME is the key EIPDDFWrapper
 * passes to the factory, and ConfigPath, together with the executing assembly, has the form of an
 * embedded resource name.
 */
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PELTELOR.ElreVia.Core.Components;
using System.Reflection;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.DDFWrapper
{
    [TypeGuid("{C2EB9670-800A-4308-99C4-04F284EBCFA0}")]
    public class EIP_DDFWrapperSource : IDDFWrapperSource
    {
        internal const string SOURCE_NAME = "EIP_DDFWrapper";
        private const string CONFIG_PATH = @"PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.DDFWrapper.IP_Setting_Config.xml";

        public string Name => SOURCE_NAME;
        public Assembly SourceAssembly => Assembly.GetExecutingAssembly();
        public string ConfigPath => CONFIG_PATH;
    }
}
