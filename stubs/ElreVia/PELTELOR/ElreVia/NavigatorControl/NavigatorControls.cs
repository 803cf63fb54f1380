// Stand-in of the host (IDE core) type NavigatorControls: a plain replacement so the parts compile and run; not the real host.
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>
    /// The project and the selection of a navigator. They are members of INavigatorControl as the
    /// parts call them; INavigatorControl has an implementer in the repository without them (a
    /// test's view), so they are extension members, kept per navigator. A navigator that has the
    /// members of its own is asked for them instead. A stand-in navigator shows the primary project.
    /// </summary>
    public static class NavigatorControls
    {
        static readonly ConditionalWeakTable<INavigatorControl, ISVNode[]> s_selection = new ConditionalWeakTable<INavigatorControl, ISVNode[]>();

        extension(INavigatorControl navigator)
        {
            /// <summary>The guid the navigator keeps its layout under: in the stand-in, the guid of the structured view it shows.</summary>
            public System.Guid PersistenceGuid
            {
                get { return navigator.StructuredViewGuid; }
            }

            /// <summary>The project the navigator shows (-1: none).</summary>
            public int ProjectHandle
            {
                get { return SystemInstances.EngineOrNull?.Projects.PrimaryProject?.Handle ?? -1; }
            }

            /// <summary>The selected nodes (none when nothing is selected).</summary>
            public ISVNode[] SelectedSVNodes
            {
                get
                {
                    ISVNode[] nodes;
                    return s_selection.TryGetValue(navigator, out nodes) ? nodes : new ISVNode[0];
                }
                set
                {
                    s_selection.Remove(navigator);
                    s_selection.Add(navigator, value ?? new ISVNode[0]);
                }
            }
        }
    }
}
