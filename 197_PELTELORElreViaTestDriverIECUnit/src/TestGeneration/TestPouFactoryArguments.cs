using System;
using PELTELOR.ElreVia.TestDriverIECUnitTest;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestGeneration
{
    /// <summary>Defines the generation details for a new test POU.</summary>
    /// <threadsafety static="true" instance="false"/>
    internal class TestPouFactoryArguments : ITestPouFactoryArguments
    {
        /// <summary>Creates a fresh instance with default values.</summary>
        internal TestPouFactoryArguments()
        {
        }


        /// <summary>Creates a new instance and initializes it with values from the 
        /// <see cref="ITestPouFactoryArguments"/> implementation.</summary>
        /// <param name="arguments">An initialized argument container.</param>
        internal TestPouFactoryArguments(ITestPouFactoryArguments arguments)
        {
            ImplementationType = arguments.ImplementationType;
            TestPouName = arguments.TestPouName;
            TestCaseName = arguments.TestCaseName;
            TestCategories = arguments.TestCategories;
            TestCaseTimeout = arguments.TestCaseTimeout;
            AddDefaultMethods = arguments.AddDefaultMethods;
            AddImplementationTemplate = arguments.AddImplementationTemplate;
            AddExplanatoryComments = arguments.AddExplanatoryComments;
        }

      
        #region ITestPouFactory

        /// <summary>Gets the type of the POU which must be one of the values defined by
        /// <see cref="TestPouType"/>.</summary>
        public TestPouType ImplementationType
        {
            get;
            set;
        }


        /// <summary>Gets the name of the selected POU.</summary>
        public string TestPouName
        {
            get;
            set;
        } = string.Empty;


        /// <summary>Gets the name of the test case.</summary>
        public string TestCaseName
        {
            get;
            set;
        } = string.Empty;


        /// <summary>Gets the set of test case categories which were selected in the wizard.</summary>
        public string[] TestCategories
        {
            get;
            set;
        } = new string[0];


        /// <summary>Gets a value that describes whether default methods shall be added to the test POU.</summary>
        public Boolean AddDefaultMethods
        {
            get;
            set;
        } = true;


        /// <summary>Gets a value that indicates whether or not to insert an empty template for the test cases
        /// into the implementation.</summary>
        public Boolean AddImplementationTemplate
        {
            get;
            set;
        } = true;


        /// <summary>Gets a value that indicates whether or not to add explanatory comments to the code.</summary>
        public Boolean AddExplanatoryComments
        {
            get;
            set;
        } = true;


        /// <summary>Gets the assigned test case group.</summary>
        public string TestCaseGroup
        {
            get;
            set;
        } = string.Empty;


        /// <summary>Gets the timeout for the whole test case group.</summary>
        public string TestCaseGroupTimeout
        {
            get;
            set;
        } = string.Empty;


        /// <summary>Gets the timeout for the whole test case.</summary>
        public UInt64 TestCaseTimeout
        {
            get;
            set;
        }
        #endregion
    }
}
