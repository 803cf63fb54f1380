// Stand-in of the host (IDE core) type TraceMgrPacket (of the trend recording plug-in): a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>A packet of the trace manager (archived with its trend recording).</summary>
    [TypeGuid("{4A8E2D61-F39C-4B07-85E1-7C2D9B0A3F56}")]
    public class TraceMgrPacket : GenericObject2, ITraceMgrPacket3
    {
        [DefaultSerialization("PacketName")]
        public string PacketName { get; set; } = string.Empty;

        [DefaultSerialization("TaskName")]
        public string TaskName { get; set; } = string.Empty;

        [DefaultSerialization("Condition")]
        public string Condition { get; set; } = string.Empty;

        [DefaultSerialization("Variables")]
        List<object> _variables = new List<object>();

        public ITraceMgrVariable[] Variables
        {
            get { return _variables.Cast<ITraceMgrVariable>().ToArray(); }
        }

        public void AddVariable(ITraceMgrVariable variable)
        {
            _variables.Add(variable);
        }

        /// <summary>A new packet: no name, task, condition or variables.</summary>
        public ITraceMgrPacket CreateDefaultInstance()
        {
            return new TraceMgrPacket();
        }
    }
}
