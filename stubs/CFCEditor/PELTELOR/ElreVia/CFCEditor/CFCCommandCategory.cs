// Stand-in half of the host's CFC editor plug-in (type CFCCommandCategory): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>The menu of the CFC editor's commands.</summary>
    [TypeGuid("{2D9F4A18-6C3B-4E75-A1D0-8B5E3F7C9A64}")]
    public class CFCCommandCategory : ICommandCategory
    {
        public static readonly Guid TypeGuid = new Guid("{2D9F4A18-6C3B-4E75-A1D0-8B5E3F7C9A64}");

        public string Text
        {
            get { return "CFC"; }
        }

        public string Description
        {
            get { return "Commands of the CFC editor"; }
        }
    }
}
