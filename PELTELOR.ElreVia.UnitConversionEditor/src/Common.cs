// Written for this build: the helpers of the unit-conversion editor that its code uses (the part's own Common class
// was not shipped), with only those members.
namespace PELTELOR.ElreVia.UnitConversionEditor
{
    using PELTELOR.ElreVia.ProjectCompare;

    static class Common
    {
        /// <summary>The generic diff service of the project compare (part 185); throws when no loaded plug-in has it.</summary>
        public static IDiffGenericComparisonService CreateGenericDiffService()
        {
            return APEnvironment.CreateDiffGenericComparisonService();
        }
    }
}
