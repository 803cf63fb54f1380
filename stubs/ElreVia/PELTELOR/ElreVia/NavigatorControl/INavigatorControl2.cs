// Stand-in of the host (IDE core) type INavigatorControl2: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>
    /// A later version of the navigator interface, with the members of the host's navigator that the parts call on
    /// INavigatorControl. (They are not on INavigatorControl because test doubles of several parts implement that one;
    /// there they are extension members that ask a navigator of this interface.)
    /// </summary>
    public interface INavigatorControl2 : INavigatorControl
    {
        /// <summary>Builds the tree anew (e.g. after device descriptions were installed).</summary>
        void Refill();

        /// <summary>The project the navigator shows (-1: none).</summary>
        int ProjectHandle { get; }

        /// <summary>The nodes selected in the navigator; set, the navigator selects the rows of those nodes.</summary>
        ISVNode[] SelectedSVNodes { get; set; }

        /// <summary>Shows the objects anew (a row for an object its filters now let through, none for one they now hide).</summary>
        void UpdateNodes(Guid[] objectGuids);
    }
}
