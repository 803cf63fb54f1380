// Written for this build: the family's utility interface (not shipped), with the members its callers use.

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Also compares two parameter addresses.</summary>
    public interface IDataElementHelper2 : IDataElementHelper
    {
        bool IsSameParameter(int srcConnId, long srcParamId, string srcCmpPath, int destConnId, long destParamId, string destCmpPath);
    }
}
