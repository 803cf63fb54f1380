// Stand-in of the host's Subversion integration plug-in (type SvnMessageCategory): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>The category of the messages of repository operations, by the name the caller gave its reporter; categories of one name are one.</summary>
    [TypeGuid("{9E9E1852-1032-4283-A2DB-3F574B7A1A17}")]
    public class SvnMessageCategory : IMessageCategory
    {
        public SvnMessageCategory(string stName)
        {
            Text = stName ?? "SVN";
        }

        public string Text { get; }

        public System.Drawing.Icon Icon => null;

        public override bool Equals(object obj) => (obj as SvnMessageCategory)?.Text == Text;

        public override int GetHashCode() => Text.GetHashCode();
    }
}
