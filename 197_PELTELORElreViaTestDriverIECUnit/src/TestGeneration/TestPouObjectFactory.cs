using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestDriverIECUnitTest;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestGeneration
{
    /// <summary>Represents a factory that allows the creation of test POUs.</summary>
    /// <threadsafety static="true" instance="false"/>
    [TypeGuid("42548C13-8E6D-4ABE-9C5E-A69C3B87A38C")]
    internal class TestPouObjectFactory : IObjectFactory
    {
        /// <summary>Defines the syntax and semantic of arguments that are provided as batch arguments in a comma
        /// separated string with <see cref="IFactory.Create(string[])" />.</summary>
        /// <example>
        /// A valid string would be like the following:
        /// pouname=myNewTestPOU, implementationtype=FB, testcasename=testController
        /// </example>
        internal static class BatchArgumentKeys
        {
            /// <summary>Provides the name of the new test pou.</summary>
            internal const string POUNAME = "pouname";

            /// <summary>Provides the type of the new test pou.
            /// The value may be FB, PROGRAM or FUNCTION.</summary>
            internal const string IMPLEMENTATIONTYPE = "implementationtype";

            /// <summary>Provides the name of the test case.</summary>
            internal const string TESTCASENAME = "testcasename";

            /// <summary>Provides the two test categories. If you want to add more than one test category,
            /// don't use this argument taken from the batch command use the application interface instead.</summary>
            /// <remarks>
            /// It is posible that this argument is given an empty value to skip setting of test categories.
            /// </remarks>
            internal const string TESTCATEGORY = "testcategory";

            /// <summary>Provides the timeout for the test case in milliseconds as positive value.
            /// This argument is optional. If it is not given by the batch argument the timeout keeps
            /// its default value.</summary>
            internal const string TESTCASETIMEOUT = "testcasetimeout";

            /// <summary>Provides the name of the test case group. If no test case group shall be used, the
            /// parameter may be skipped.</summary>
            /// <remarks>
            /// This parameter can be used to define no tets case group. In that case an empty string is expected.
            /// </remarks>
            internal const string TESTCASEGROUP = "testcasegroup";

            /// <summary>Provides the name of timeout used by the test case group. If no timeout shall be used
            /// or no test case group is used, the parameter may be skipped.</summary>
            internal const string TESTCASEGROUPTIMEOUT = "testcasegrouptimeout";

            /// <summary>Value that determines whether or not to add default methods to the generated POU. The default
            /// value is true.</summary>
            internal const string ADDDEFAULTMETHODS = "adddefaultmethods";

            /// <summary>Value that determines whether or not to add an empty template for the test cases to the implementation.
            ///  The default value is true.</summary>
            internal const string ADDTEMPLATECODE = "addtemplatecode";

            /// <summary>Value that determines whether or not to add explanatory comments to the code. The default
            /// value is true.</summary>
            internal const string ADDEXPLANATORYCOMMENTS = "addexplanatorycomments";

            /// <summary>Provides all valid batch argument keys seperatet with commas.</summary>
            internal static readonly string ALL_CSV = BatchArgumentKeys.POUNAME
                + ", " + BatchArgumentKeys.IMPLEMENTATIONTYPE
                + ", " + BatchArgumentKeys.TESTCASENAME
                + ", " + BatchArgumentKeys.TESTCATEGORY
                + ", " + BatchArgumentKeys.TESTCASETIMEOUT
                + ", " + BatchArgumentKeys.TESTCASEGROUP
                + ", " + BatchArgumentKeys.TESTCASEGROUPTIMEOUT
                + ", " + BatchArgumentKeys.ADDDEFAULTMETHODS
                + ", " + BatchArgumentKeys.ADDTEMPLATECODE
                + ", " + BatchArgumentKeys.ADDEXPLANATORYCOMMENTS;
        }


        /// <summary>
        /// The same wizard page instance serves every wizard-based Create call of this factory.
        /// </summary>
        private readonly TestPouObjectFactoryWizard m_wizardPage;


        /// <summary>Creates a new object <see cref="TestPouObjectFactory"/>.</summary>
        public TestPouObjectFactory()
        {
            m_wizardPage = new TestPouObjectFactoryWizard();
        }


        #region IObjectFactory
        /// <summary>
        /// Gets the GUID of the namespace (<see cref="Guid"/>).
        /// </summary>
        public Guid Namespace
        {
            // Namespace, base name, types and parent rules are all delegated to the environment's
            // test POU factory.
            get
            {
                return APEnvironment.TestPouFactory.Namespace;
            }
        }


        /// <summary>
        /// Gets the name of the factory (<see cref="String"/>).
        /// </summary>
        public string Name
        {
            get
            {
                return Strings.Factory_TestPou_Name;
            }
        }


        /// <summary>
        /// Gets a description of the object which is displayed in the object repository if this object is selected (<see cref="String"/>).
        /// </summary>
        public string Description
        {
            get
            {
                return Strings.Factory_TestPou_Description;
            }
        }


        // This is used within the submenu "Insert Object", where the icon appears as the small icon and in toolbars.
        public Icon SmallIcon
        {
            get
            {
                return Resources.Icon_TestPou;
            }
        }


        public Icon LargeIcon
        {
            get
            {
                return Resources.Icon_TestPou;
            }
        }


        /// <summary>The factory wizard page containing the options to create a new <see cref="TestPouObjectFactory"/>.</summary>
        /// <remarks>Returns null if the factory does not need any additional information.</remarks>
        public Control WizardPage
        {
            get
            {
                return m_wizardPage;
            }
        }


        /// <summary>The additional user interface control which will be used to specify the name of the new object.</summary>
        /// <remarks>Returns null if no additional user interface control is needed and the name specified in
        /// WizardPage will be used.</remarks>
        public Control ObjectNameControl
        {
            get
            {
                return m_wizardPage.ObjectNameControl;
            }
        }


        public string ObjectBaseName
        {
            get
            {
                return APEnvironment.TestPouFactory.ObjectBaseName;
            }
        }


        /// <summary>Gets the type of objects that will be created by this factory.</summary>
        public Type ObjectType
        {
            get
            {
                return APEnvironment.TestPouFactory.ObjectType;
            }
        }


        public Type[] EmbeddedObjectTypes
        {
            get
            {
                return APEnvironment.TestPouFactory.EmbeddedObjectTypes;
            }
        }


        /// <summary>
        /// Determines whether or not objects of the specified type will be created by this factory with the specified parent object.
        /// </summary>
        /// <param name="parentObject">the parent object</param>
        /// <returns>true if the objects of the specified type can be created by this factory with the specified parent
        /// object</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Parent rules come from the shared POU factory so wizard and batch creation agree.
            return APEnvironment.TestPouFactory.AcceptsParentObject(parentObject);
        }


        /// <summary>Creates a new test POU from the given batch arguments.</summary>
        /// <remarks>The format of the arguments is described in <see cref="TestPouObjectFactory.BatchArgumentKeys"/>.</remarks>
        public IObject Create(String[] stBatchArguments)
        {
            // Parsing runs first, so an invalid argument throws before any object is created.
            PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestGeneration.TestPouFactoryArguments factoryArguments = ParseFactoryArguments(stBatchArguments);
            return APEnvironment.TestPouFactory.CreateTestPou(factoryArguments);
        }


        /// <summary>Converts the string batch command to a valid <see cref="TestGeneration.TestPouFactoryArguments"/>
        /// instance.</summary>
        /// <param name="stBatchArguments">Contains all batch arguments.</param>
        /// <returns>Returns a fully initialized instance of <see cref="TestGeneration.TestPouFactoryArguments"/>.</returns>
        /// <remarks>Format of the string values is described in <see cref="TestPouObjectFactory.BatchArgumentKeys"/>.</remarks>
        private TestGeneration.TestPouFactoryArguments ParseFactoryArguments(String[] stBatchArguments)
        {
            var factoryArguments = new TestGeneration.TestPouFactoryArguments();
            // Keys not given keep their defaults; a key given twice keeps its last value.
            foreach (String stBatchArgument in stBatchArguments)
            {
                // Splits on every '='; only the first two parts are used, so "pouname=a=b" sets
                // the name to "a".
                String[] kvp = stBatchArgument.Split('=');
                if (kvp == null || kvp.Length < 2)
                {
                    throw new ArgumentException("Malformatted batch argument: '" + stBatchArgument + "' does not match the format 'key=value'.", "stBatchArguments");
                }

                // Keys are case-insensitive; values keep their case.
                var pair = new KeyValuePair<String, String>(kvp[0].ToLowerInvariant(), kvp[1]);
                switch (pair.Key)
                {
                    case BatchArgumentKeys.POUNAME:
                        factoryArguments.TestPouName = pair.Value;
                        break;

                    case BatchArgumentKeys.IMPLEMENTATIONTYPE:
                        TestPouType implementationType;
                        // Enum.TryParse is case-sensitive here and also accepts numeric strings,
                        // so "1" maps to whatever member has that value.
                        if (Enum.TryParse<TestPouType>(pair.Value, out implementationType))
                        {
                            factoryArguments.ImplementationType = implementationType;
                        }
                        else
                        {
                            throw new ArgumentException("Batch argument " + stBatchArgument + " specifies an unknown implementation type.", "stBatchArguments");
                        }
                        break;

                    case BatchArgumentKeys.TESTCASENAME:
                        factoryArguments.TestCaseName = pair.Value;
                        break;

                    case BatchArgumentKeys.TESTCATEGORY:
                        // Empty entries are dropped: "testcategory=" gives no categories, and
                        // "a,,b" gives two.
                        var categories = pair.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        factoryArguments.TestCategories = categories;
                        break;

                    case BatchArgumentKeys.TESTCASETIMEOUT:
                        UInt64 testCaseTimeout;
                        if (UInt64.TryParse(pair.Value, out testCaseTimeout))
                        {
                            factoryArguments.TestCaseTimeout = testCaseTimeout;
                        }
                        else
                        {
                            throw new ArgumentException("Batch argument " + stBatchArgument + " does not specify an unsigned 64bit integer value.", "stBatchArguments");
                        }
                        break;

                    case BatchArgumentKeys.TESTCASEGROUP:
                        factoryArguments.TestCaseGroup = pair.Value;
                        break ;

                    case BatchArgumentKeys.TESTCASEGROUPTIMEOUT:
                        // The group timeout is kept as text with no check that it is numeric.
                        factoryArguments.TestCaseGroupTimeout = pair.Value;
                        break ;


                    case BatchArgumentKeys.ADDDEFAULTMETHODS:
                        Boolean addDefault;
                        // Boolean.TryParse accepts "true"/"false" in any case and nothing else, so
                        // "1" and "yes" throw.
                        if (Boolean.TryParse(pair.Value, out addDefault))
                        {
                            factoryArguments.AddDefaultMethods = addDefault;
                        }
                        else
                        {
                            throw new ArgumentException("Batch argument " + stBatchArgument + " does not specify a boolean value (true/false).", "stBatchArguments");
                        }
                        break;

                    case BatchArgumentKeys.ADDTEMPLATECODE:
                        Boolean addImpl;
                        if (Boolean.TryParse(pair.Value, out addImpl))
                        {
                            factoryArguments.AddImplementationTemplate = addImpl;
                        }
                        else
                        {
                            throw new ArgumentException("Batch argument " + stBatchArgument + " does not specify a boolean value (true/false).", "stBatchArguments");
                        }
                        break;

                    case BatchArgumentKeys.ADDEXPLANATORYCOMMENTS:
                        Boolean addComments;
                        if (Boolean.TryParse(pair.Value, out addComments))
                        {
                            factoryArguments.AddExplanatoryComments = addComments;
                        }
                        else
                        {
                            throw new ArgumentException("Batch argument " + stBatchArgument + " does not specify a boolean value (true/false).", "stBatchArguments");
                        }
                        break;

                    default:
                        // Unknown keys fail rather than being ignored, so typos do not slip
                        // through.
                        throw new ArgumentException("Batch argument " + stBatchArgument + " uses an unknown key. Valid keys are: " + BatchArgumentKeys.ALL_CSV, "stBatchArguments");
                }
            }

            return factoryArguments;
        }


        /// <summary>Creates a new test POU with the settings of the wizard page.</summary>
        /// <returns>The created object.</returns>
        public IObject Create()
        {
            return APEnvironment.TestPouFactory.CreateTestPou(m_wizardPage);
        }


        /// <summary>
        /// Adds the needed libraries and methods to the new created item.
        /// </summary>
        /// <param name="nProjectHandle">The handle of the project.</param>
        /// <param name="guidObject">The guid of the new created item.</param>
        public void ObjectCreated(Int32 nProjectHandle, Guid guidObject)
        {
            // Libraries are added before the methods, which may depend on those libraries.
            APEnvironment.TestPouFactory.AddOrUpdateRequiredLibraries(nProjectHandle, guidObject);
            APEnvironment.TestPouFactory.AddTestPouMethods(nProjectHandle, guidObject);
        }
        #endregion
    }
}
