/*
 * Registers the retain setting DDF wrapper source under a fixed type GUID, name, assembly and
 * configuration path. RetainSettingDDFWrapper creates its wrapper through the factory using
 * SOURCE_NAME.
 */
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;

namespace PelreLin.FenlaRex.RetainSetting.DDFWrapper
{
    /// <summary>
    /// <para>Keep typeGUID same as IDDFWrapperFactory.SOURCE_GUID_STRING</para>
    /// </summary>
    [TypeGuid("{E7ECA65F-DAFE-498F-A20B-5E0C294F5E1C}")]
    public class RetainSetting_DDFWrapperSource : IDDFWrapperSource
    {
        /// <summary>
        /// The name RetainSettingDDFWrapper passes to DDFWrapperFactory.Create.
        /// </summary>
        public static readonly string SOURCE_NAME = "RetainSetting_DDFWrapper";

        public string Name { get { return SOURCE_NAME; } }

        /// <summary>
        /// The assembly that holds this source type.
        /// </summary>
        public Assembly SourceAssembly { get { return typeof(RetainSetting_DDFWrapperSource).Assembly; } }

        /// <summary>
        /// A dotted name under this project's DDFWrapper namespace.
        /// </summary>
        private const string CONFIG_PATH = "PelreLin.FenlaRex.RetainSetting.DDFWrapper.Retain_Setting_Config.xml";

        public string ConfigPath
        {
            get { return CONFIG_PATH; }
        }
    }
}
