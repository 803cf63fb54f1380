// Written for this build: the command category the redundancy commands are listed under.
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{5C2B0E57-3F0A-4C43-9A61-2D8E1B7A4F20}")]
    public class RedundancyCommandCategory : ICommandCategory
    {
        public string Text => Properties.Resources.RedundancyCommandCategoryName;

        public string Description => Properties.Resources.RedundancyCommandCategoryDescription;

        public static Guid TypeGuid =>
            ((TypeGuidAttribute)typeof(RedundancyCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
    }
}
