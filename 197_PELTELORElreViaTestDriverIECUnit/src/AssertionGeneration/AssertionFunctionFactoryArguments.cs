/*
 * Holds the settings for generating an assertion function: its name, data type, assert type,
 * implementation kind, and whether to add template code and explanatory comments. The second
 * constructor copies every property from another argument set into a new, settable instance.
 */
namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.AssertionGeneration {
    using PELTELOR.ElreVia.TestDriverIECUnitTest;

    internal class AssertionFunctionFactoryArguments : IAssertionFunctionFactoryArguments {
        public AssertionFunctionType ImplementationType { get; set; }
        /// <summary>
        /// Empty-string defaults keep these strings non-null when no value is assigned.
        /// </summary>
        public string AssertionFunctionName { get; set; } = string.Empty;
        /// <summary>
        /// Both options default to on.
        /// </summary>
        public bool AddImplementationTemplate { get; set; } = true;
        public bool AddExplanatoryComments { get; set; } = true;
        public string Datatype { get; set; } = string.Empty;
        public string AssertType { get; set; } = string.Empty;

        internal AssertionFunctionFactoryArguments() { }

        /// <summary>
        /// arguments must not be null, since each property is read from it.
        /// </summary>
        internal AssertionFunctionFactoryArguments(IAssertionFunctionFactoryArguments arguments) {
            this.ImplementationType = arguments.ImplementationType;
            this.AssertionFunctionName = arguments.AssertionFunctionName;
            this.AddImplementationTemplate = arguments.AddImplementationTemplate;
            this.AddExplanatoryComments = arguments.AddExplanatoryComments;
            this.Datatype = arguments.Datatype;
            this.AssertType = arguments.AssertType;
        }
    }
}
