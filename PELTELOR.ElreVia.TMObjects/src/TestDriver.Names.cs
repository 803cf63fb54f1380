// Written for this build: the other half of the older object driver (not shipped with 266): the names its test cases
// and errors refer to.
namespace PELTELOR.ElreVia.TMObjects
{
    public partial class TestDriver
    {
        /// <summary>The driver's name, as errors about a step's configuration name it.</summary>
        internal static string DriverName
        {
            get { return NAME; }
        }

        /// <summary>The verb of AddNewObjectTestcase.</summary>
        internal const string AddObjectVerb = "AddNewObject";
    }
}
