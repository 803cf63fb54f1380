/*
 * Pairs a source parameter and its full path with the full path of the target parameter, as one
 * entry of a device mapping.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping
{
    /// <summary>
    /// 參數映射類別
    /// </summary>
    public class ParameterMapping
    {
        /// <summary>
        /// 原始參數
        /// </summary>
        public IParameter SourceParam { get; set; }

        /// <summary>
        /// 原始參數完整路徑
        /// </summary>
        public string SourcePath { get; set; }

        /// <summary>
        /// 目標參數完整路徑
        /// </summary>
        public string TargetPath { get; set; }

        /// <summary>
        /// Stores the three arguments as given, without checks, so any may be null.
        /// </summary>
        public ParameterMapping(IParameter sourceParam, string sourcePath, string targetPath)
        {
            SourceParam = sourceParam;
            SourcePath = sourcePath;
            TargetPath = targetPath;
        }
    }
}
