// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>Find and replace in an axis group's kinematic.</summary>
    public interface IDiaKinematicSearchReplace
    {
        bool Match(int projectHandle, Guid objectGuid);
        SearchableTextBlock[] GetSearchableTextBlocks(IDiaAxisGroupObject ag);
        void Replace(IDiaAxisGroupObject ag, long nPosition, int nLength, string stReplacement);
    }
}
