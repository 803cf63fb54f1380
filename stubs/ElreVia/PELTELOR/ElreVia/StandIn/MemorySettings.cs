// Stand-in of the host (IDE core) type MemorySettings: a plain replacement so the parts compile and run; not the real host.
using System.Globalization;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The sizes of an application's input, output and memory areas (bytes) and its bit addressing, read from the target
    /// settings of its controller ("memory-layout\input-size", "...\output-size", "...\memory-size", "...\bit-word-addressing");
    /// a size the controller does not give is 0.
    /// </summary>
    internal class MemorySettings : IMemorySettings3
    {
        internal MemorySettings(ITargetSettings targetSettings)
        {
            InputDataSize = Size(targetSettings, "memory-layout\\input-size");
            OutputDataSize = Size(targetSettings, "memory-layout\\output-size");
            MemoryDataSize = Size(targetSettings, "memory-layout\\memory-size");
            BitWordAddressing = targetSettings != null && targetSettings.GetBoolValue("memory-layout\\bit-word-addressing", false);
        }

        static long Size(ITargetSettings targetSettings, string stPath)
        {
            string stValue = targetSettings?.GetStringValue(stPath, null);
            return long.TryParse(stValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out long lSize) ? lSize : 0;
        }

        public long InputDataSize { get; }

        public long OutputDataSize { get; }

        public long MemoryDataSize { get; }

        public bool BitWordAddressing { get; }
    }
}
