// Stand-in half of the host's SFC object plug-in (type SFCProperty): compiled into part 240 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>The SFC settings of one POU (a property of its object): for each flag whether it is used and declared.</summary>
    [TypeGuid("{6F5D1C2A-8E43-4B7A-9D26-3C0E7B1F5A84}")]
    public class SFCProperty : IObjectProperty
    {
        public static readonly Guid Guid = new Guid("{6F5D1C2A-8E43-4B7A-9D26-3C0E7B1F5A84}");

        readonly Dictionary<Flags, PropertyFlagDefinition> _flags = new Dictionary<Flags, PropertyFlagDefinition>();

        /// <summary>The settings of the flag in this POU (not used, not declared until set).</summary>
        public FlagDefinition GetFlagData(Flags flag)
        {
            PropertyFlagDefinition data;
            if (!_flags.TryGetValue(flag, out data))
            {
                data = new PropertyFlagDefinition(flag);
                _flags.Add(flag, data);
            }
            return data;
        }

        class PropertyFlagDefinition : FlagDefinition
        {
            public PropertyFlagDefinition(Flags flag)
                : base(flag)
            {
            }

            public override bool Use { get; set; }

            public override bool Declare { get; set; }
        }
    }
}
