// Written for this build: the diff content of two unit-conversion objects (the part's own class was not shipped).
// It holds the two compared objects; the members that build the diff trees are added with the generic diff of part
// 185, their only caller, which is not in this build.
namespace PELTELOR.ElreVia.UnitConversionEditor.UnitConversionCompare
{
    using System;
    using PELTELOR.ElreVia.ProjectCompare;

    class UnitConversionDiffContentProvider : IDiffGenericContentProvider
    {
        readonly IObjectProvider _leftProvider;
        readonly IObjectProvider _rightProvider;

        public UnitConversionDiffContentProvider(IObjectProvider leftProvider, IObjectProvider rightProvider)
        {
            if (leftProvider == null)
                throw new ArgumentNullException("leftProvider");
            if (rightProvider == null)
                throw new ArgumentNullException("rightProvider");
            _leftProvider = leftProvider;
            _rightProvider = rightProvider;
        }
    }
}
