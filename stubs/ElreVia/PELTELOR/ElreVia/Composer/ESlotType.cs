// Stand-in of the host (IDE core) type ESlotType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>How many instances a slot holds.</summary>
    public enum ESlotType
    {
        /// <summary>One instance.</summary>
        Single,
        /// <summary>Several instances.</summary>
        Multi,
        /// <summary>A list of child instances (004's spelling of a slot of several instances).</summary>
        eChildList = Multi,
    }
}
