using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PELTELOR.ElreVia.Core.Components;
using System.Reflection;

namespace PelreLin.FenlaRex.HighSpeedIO.AX3.ParamConverter.DDFWrapper
{
    /// <summary>
    /// This source provides the wrapper configurations for Counter-Funtions on DIO.
    /// </summary>
    [TypeGuid("{BDA5DCAE-7428-4DE6-86EB-2FD248A815AE}")]
    public class DIOCounterMappingSource : IDDFWrapperSource
    {
        /// <summary>
        /// The path to the provided config xml files. The files are embedded as resources.
        /// </summary>
        const string CONFIG_PATH = "PelreLin.FenlaRex.HighSpeedIO.AX3.ParamConverter.DDFWrapper.DIO_Counter_Mapping.xml";

        /// <summary>
        /// Internal so other code can refer to this source by name; changing the value changes the
        /// name the source is registered under.
        /// </summary>
        internal const string SOURCE_NAME = "DIO_Counter_DDFWrapper";
        /// <summary>
        /// Name of source.
        /// </summary>
        public string Name { get { return SOURCE_NAME; } }

        /// <summary>
        /// Assembly containing the files.
        /// </summary>
        public Assembly SourceAssembly { get { return typeof(DIOCounterMappingSource).Assembly; } }

        /// <summary>
        /// Path to config xml.
        /// </summary>
        public string ConfigPath { get { return CONFIG_PATH; } }
    }
}
