using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PELTELOR.ElreVia.Core.Components;
using System.Reflection;

namespace PelreLin.FenlaRex.HighSpeedIO.AX3.ParamConverter
{
    /// <summary>
    /// This source provides the wrapper configurations for HSIO of type DIO.
    /// </summary>
    [TypeGuid("{F95311F6-94B6-4E05-953C-611081D23662}")]
    public class DIO_DDFWrapperSource : IDDFWrapperSource
    {
        /// <summary>
        /// The path to the provided config xml files. The files are embedded as resources.
        /// </summary>
        const string CONFIG_PATH = "PelreLin.FenlaRex.HighSpeedIO.AX3.ParamConverter.DDFWrapper.DIO_DDF_Wrapper_Config.xml";

        /// <summary>
        /// Name of source.
        /// </summary>
        public string Name { get { return @"HSIO_DIO_DDFWrapper"; } }

        /// <summary>
        /// Assembly containing the files.
        /// </summary>
        public Assembly SourceAssembly { get { return typeof(DIO_DDFWrapperSource).Assembly; } }

        /// <summary>
        /// Path to config xml.
        /// </summary>
        public string ConfigPath { get { return CONFIG_PATH; } }
    }
}
