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
    /// members of its own (an INavigatorControl2, e.g. 181's) is asked for them instead. Another
    /// navigator shows the primary project.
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
                get { return (navigator as INavigatorControl2)?.ProjectHandle ?? SystemInstances.EngineOrNull?.Projects.PrimaryProject?.Handle ?? -1; }
            }

            /// <summary>The selected nodes (none when nothing is selected).</summary>
            public ISVNode[] SelectedSVNodes
            {
                get
                {
                    if (navigator is INavigatorControl2 own)
                        return own.SelectedSVNodes;
                    ISVNode[] nodes;
                    return s_selection.TryGetValue(navigator, out nodes) ? nodes : new ISVNode[0];
                }
                set
                {
                    if (navigator is INavigatorControl2 own)
                    {
                        own.SelectedSVNodes = value ?? new ISVNode[0];
                        return;
                    }
                    s_selection.Remove(navigator);
                    s_selection.Add(navigator, value ?? new ISVNode[0]);
                }
            }
        }
    }
}
