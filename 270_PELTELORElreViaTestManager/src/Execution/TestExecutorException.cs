using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>
    /// Will be thrown by the test manager if a test script is used that does not exist.
    /// </summary>
    [ReleasedClass]
    public class TestScriptNotInstalledException : TestExecutionException
    {
        #region attributes
        private string _stTestScriptName;
        /// <summary>
        /// Name and version together identify the missing script, so the same name with another
        /// version can still be missing.
        /// </summary>
        private Version _testScriptVersion;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of TestScriptNotInstalledException.
        /// </summary>
        public TestScriptNotInstalledException(string message, string stTestScriptName, Version testScriptVersion)
            : base(message)
        {
            _stTestScriptName = stTestScriptName;
            _testScriptVersion = testScriptVersion;
        }

        /// <summary>
        /// Constructs a new instance of TestScriptNotInstalledException.
        /// </summary>
        public TestScriptNotInstalledException(string message, Exception innerException, string stTestScriptName, Version testScriptVersion)
            : base(message, innerException)
        {
            _stTestScriptName = stTestScriptName;
            _testScriptVersion = testScriptVersion;
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns the name of the test script.
        /// </summary>
        public string TestScriptName
        {
            get
            {
                return _stTestScriptName;
            }
        }

        /// <summary>
        /// Returns the version of the test script.
        /// </summary>
        public Version TestScriptVersion
        {
            get
            {
                return _testScriptVersion;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown by the test manager if a argument is wrong.
    /// </summary>
    [ReleasedClass]
    public class TestExecutionArgumentException : TestExecutionException
    {
        #region attributes

        private string _stArgument;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of TestExecutionArgumentException.
        /// </summary>
        public TestExecutionArgumentException(string stMessage, string stArgument)
            : base(stMessage)
        {
            _stArgument = stArgument;
        }

        /// <summary>
        /// Constructs a new instance of TestExecutionArgumentException.
        /// </summary>
        public TestExecutionArgumentException(string stMessage, string stArgument, Exception innerException)
            : base(stMessage, innerException)
        {
            _stArgument = stArgument;
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns the argument.
        /// </summary>
        public string Argument
        {
            get
            {
                return _stArgument;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown by the test manager if a output argument is not defined by the declaration.
    /// </summary>
    [ReleasedClass]
    public class UnsetTestExecutionOutputArgumentsException : TestExecutionOutputArgumentException
    {
        #region attributes

        /// <summary>
        /// Held as given; no copy is made, so later changes by the thrower show through this
        /// property.
        /// </summary>
        private readonly ICollection<string> _unsetArguments;

        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of UnsetTestExecutionOutputArgumentsException.
        /// </summary>
        public UnsetTestExecutionOutputArgumentsException(string stMessage, string stAllArguments, ICollection<string> unsetArguments)
            : base(stMessage, stAllArguments)
        {
            // stAllArguments goes to the base class; only the names that were left unset are kept
            // here.
            _unsetArguments = unsetArguments;
        }

        /// <summary>
        /// Constructs a new instance of UnsetTestExecutionOutputArgumentsException.
        /// </summary>
        public UnsetTestExecutionOutputArgumentsException(string stMessage, string stAllArguments, ICollection<string> unsetArguments, Exception innerException)
            : base(stMessage, stAllArguments, innerException)
        {
            _unsetArguments = unsetArguments;
        }

        #endregion

        #region properties

        /// <summary>
        /// Returns the arguments that are not set by the execution.
        /// </summary>
      public ICollection<string> UnsetArguments
        {
            get
            {
                return _unsetArguments;
            }
        }

        #endregion
    }

    /// <summary>
    /// Will be thrown by the test manager if a failure occurs in a TestActionConfiguration entry.
    /// </summary>
    [ReleasedClass]
    public class TestActionConfigurationEntryException : TestExecutionException
    {
        #region attributes
        private string _stConfigurationEntry;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of TestActionConfigurationEntryException.
        /// </summary>
        public TestActionConfigurationEntryException(string stMessage, string stConfigurationEntry)
            : base(stMessage)
        {
            _stConfigurationEntry = stConfigurationEntry;
        }

        /// <summary>
        /// Constructs a new instance of TestActionConfigurationEntryException.
        /// </summary>
        public TestActionConfigurationEntryException(string stMessage, string stConfigurationEntry, Exception innerException)
            : base(stMessage, innerException)
        {
            _stConfigurationEntry = stConfigurationEntry;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the ConfigurationEntry.
        /// </summary>
        public string ConfigurationEntry
        {
            get
            {
                return _stConfigurationEntry;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown by the test manager if a expected TestActionConfiguration entry is missing.
    /// </summary>
    [ReleasedClass]
    public class MissingTestActionConfigurationEntryException : TestActionConfigurationEntryException
    {
        #region attributes

        private string _stTestActionName;

        /// <summary>
        /// The expected entry is not stored here; it is passed to the base class as the
        /// configuration entry and read back through ExpectedEntry.
        /// </summary>
        private string _stTestExecutor;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of MissingTestActionConfigurationEntryException.
        /// </summary>
        public MissingTestActionConfigurationEntryException(string stMessage, string stTestActionName, string stExpectedEntry, string stTestExecutor)
            : base(stMessage, stExpectedEntry)
        {
            _stTestActionName = stTestActionName;
            _stTestExecutor = stTestExecutor;
        }

        /// <summary>
        /// Constructs a new instance of MissingTestActionConfigurationEntryException.
        /// </summary>
        public MissingTestActionConfigurationEntryException(string stMessage, string stTestActionName, string stExpectedEntry, string stTestExecutor, Exception innerException)
            : base(stMessage, stExpectedEntry, innerException)
        {
            _stTestActionName = stTestActionName;
            _stTestExecutor = stTestExecutor;
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns the test action name.
        /// </summary>
        public string TestActionName
        {
            get
            {
                return _stTestActionName;
            }
        }

        /// <summary>
        /// Returns the expected entry.
        /// </summary>
        public string ExpectedEntry
        {
            get
            {
                // Returns the base ConfigurationEntry, so ExpectedEntry and ConfigurationEntry
                // always give the same value.
                return ConfigurationEntry;
            }
        }

        /// <summary>
        /// Returns the test executor.
        /// </summary>
        public string TestExecutor
        {
            get
            {
                return _stTestExecutor;
            }
        }


        #endregion
    }

    /// <summary>
    /// Exception will be thrown if test manager is asked to execute a verb that is unknown for the executor.
    /// </summary>
    [ReleasedClass]
    public class UnknownTestExecutorVerbException : TestExecutionException
    {
        #region fields
        private string _stTestCaseName;

        private string _stUnknownVerb;

        private string _stTestExecutor;
        #endregion

        #region constructors
        /// <summary>
        /// UnknownTestExecutorVerbException constructor
        /// </summary>
        public UnknownTestExecutorVerbException(string stMessage, string stTestCaseName, string stUnknownVerb, string stTestExecutor)
            : base(stMessage)
        {
            _stTestCaseName = stTestCaseName;
            _stUnknownVerb = stUnknownVerb;
            // Test case, verb and executor are kept apart so a handler can tell which executor
            // rejected which verb in which test case.
            _stTestExecutor = stTestExecutor;
        }
        /// <summary>
        /// UnknownTestExecutorVerbException constructor
        /// </summary>
        public UnknownTestExecutorVerbException(string stMessage, Exception innerException, string stTestCaseName, string stUnknownVerb, string stTestExecutor)
            : base(stMessage, innerException)
        {
            _stTestCaseName = stTestCaseName;
            _stUnknownVerb = stUnknownVerb;
            _stTestExecutor = stTestExecutor;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the name of the testcase where the error occurs.
        /// </summary>
        public string TestCaseName
        {
            get
            {
                return _stTestCaseName;
            }
        }

        /// <summary>
        /// Returns the unknown verb of the test executor.
        /// </summary>
        public string UnknownVerb
        {
            get
            {
                return _stUnknownVerb;
            }
        }

        /// <summary>
        /// Returns the test executor.
        /// </summary>
        public string TestExecutor
        {
            get
            {
                return _stTestExecutor;
            }
        }
        #endregion
    }

    /// <summary>
    /// Exception will be thrown if test manager is asked to set an unknown property.
    /// </summary>
    /// <remarks>Do not use any more</remarks>
    [Obsolete("Do not use any more")]
    [ReleasedClass]
    public class UnknownPropertyException : TestExecutionException
    {
        #region fields
        private string _stTestCaseName;

        private string _stTestCaseArgument;

        private string _stUnknownProperty;
        #endregion

        #region constructors
        /// <summary>
        /// UnknownPropertyException constructor
        /// </summary>
        public UnknownPropertyException(string stMessage, string stTestCaseName, string stTestCaseArgument, string stUnknownProperty)
            : base(stMessage)
        {
            _stTestCaseName = stTestCaseName;
            _stTestCaseArgument = stTestCaseArgument;
            _stUnknownProperty = stUnknownProperty;
        }
        /// <summary>
        /// UnknownPropertyException constructor
        /// </summary>
        public UnknownPropertyException(string stMessage, Exception innerException, string stTestCaseName, string stTestCaseArgument, string stUnknownProperty)
            : base(stMessage, innerException)
        {
            _stTestCaseName = stTestCaseName;
            _stTestCaseArgument = stTestCaseArgument;
            _stUnknownProperty = stUnknownProperty;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the name of the testcase.
        /// </summary>
        public string TestCaseName
        {
            get
            {
                return _stTestCaseName;
            }
        }
        /// <summary>
        /// Returns the argumnet the testcase.
        /// </summary>
        public string TestCaseArgument
        {
            get
            {
                return _stTestCaseArgument;
            }
        }

        /// <summary>
        /// Returns the unkown property of the test executor.
        /// </summary>
        public string UnknownProperty
        {
            get
            {
                return _stUnknownProperty;
            }
        }
        #endregion
    }


    /// <summary>
    /// Will be thrown if a test executor cannot be instantiated because it is simply not installed.
    /// </summary>
    [ReleasedClass]
    public class TestExecutorNotInstalledException : TestExecutionException
    {
        #region attributes
        private string _stName;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of TestExecutorNotInstalledException.
        /// </summary>
        public TestExecutorNotInstalledException(string stMessage, string stName)
            : base(stMessage)
        {
            _stName = stName;
        }

        /// <summary>
        /// Constructs a new instance of TestExecutorNotInstalledException.
        /// </summary>
        public TestExecutorNotInstalledException(string stMessage, Exception innerException, string stName)
            : base(stMessage, innerException)
        {
            _stName = stName;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the name of the test executor.
        /// </summary>
        public string Name
        {
            get
            {
                return _stName;
            }
        }


        #endregion
    }

    /// <summary>
    /// Will be thrown by the test manager if a failure in a conditional expression occurs.
    /// </summary>
    [ReleasedClass]
    public class InvalidConditionalExpressionException : TestExecutionException
    {
        #region attributes
        private string _stCondition;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of InvalidConditionalExpressionException.
        /// </summary>
        public InvalidConditionalExpressionException(string stMessage, string stCondition)
            : base(stMessage)
        {
            _stCondition = stCondition;
        }

        /// <summary>
        /// Constructs a new instance of InvalidConditionalExpressionException.
        /// </summary>
        public InvalidConditionalExpressionException(string stMessage, Exception innerException, string stCondition)
            : base(stMessage, innerException)
        {
            _stCondition = stCondition;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the condition.
        /// </summary>
        public string Condition
        {
            get
            {
                return _stCondition;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown by the test manager if a conditional expression cannot be evaluated.
    /// </summary>
    [ReleasedClass]
    public class ConditionalExpressionEvaluationException : TestExecutionException
    {
        #region attributes

        private string _stCondition;
        private string _stReason;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of ConditionalExpressionEvaluationException.
        /// </summary>
        public ConditionalExpressionEvaluationException(string stMessage, string stCondition, string stReason)
            : base(stMessage)
        {
            _stCondition = stCondition;
            _stReason = stReason;
        }

        /// <summary>
        /// Constructs a new instance of ConditionalExpressionEvaluationException.
        /// </summary>
        public ConditionalExpressionEvaluationException(string stMessage, Exception innerException, string stCondition, string stReason)
            : base(stMessage, innerException)
        {
            _stCondition = stCondition;
            _stReason = stReason;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the condition.
        /// </summary>
        public string Condition
        {
            get
            {
                return _stCondition;
            }
        }

        /// <summary>
        /// Returns the reason for the eveluaiton failure.
        /// </summary>
        public string Reason
        {
            get
            {
                return _stReason;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown by the test manager if a conditional expression contains an operand of a wrong type.
    /// </summary>
    [ReleasedClass]
    public class WrongOperandTypeInConditionalExpressionException : TestExecutionException
    {
        #region attributes

        private string _stCondition;
        /// <summary>
        /// The array of allowed operand types is stored and returned by reference, so callers can
        /// change its elements.
        /// </summary>
        private string[] _possibleTypes;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of WrongOperandTypeInConditionalExpressionException.
        /// </summary>
        public WrongOperandTypeInConditionalExpressionException(string stMessage, string stCondition, string[] possibleTypes)
            : base(stMessage)
        {
            _stCondition = stCondition;
            _possibleTypes = possibleTypes;
        }

        /// <summary>
        /// Constructs a new instance of WrongOperandTypeInConditionalExpressionException.
        /// </summary>
        public WrongOperandTypeInConditionalExpressionException(string stMessage, Exception innerException, string stCondition, string[] possibleTypes)
            : base(stMessage, innerException)
        {
            _stCondition = stCondition;
            _possibleTypes = possibleTypes;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the condition.
        /// </summary>
        public string Condition
        {
            get
            {
                return _stCondition;
            }
        }

        /// <summary>
        /// Returns the possible types of values.
        /// </summary>
        public string[] PossibleTypes
        {
            get
            {
                return _possibleTypes;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown if a test case fails, holding the FailureMode.
    /// </summary>
    [ReleasedClass]
    public class TestCaseFailedException : TestFailedException
    {
        #region fields
        private FailureMode _eFailureMode;
        #endregion

        #region constructors
        /// <summary>
        /// TestCaseFailedException constructor
        /// </summary>
        public TestCaseFailedException(FailureMode eFailureMode, string stMessage)
            : base(stMessage)
        {
            // The failure mode is fixed at construction and read-only afterwards.
            _eFailureMode = eFailureMode;
        }

        /// <summary>
        /// TestCaseFailedException constructor
        /// </summary>
        public TestCaseFailedException(FailureMode eFailureMode, string stMessage, Exception innerException)
            : base(stMessage, innerException)
        {
            _eFailureMode = eFailureMode;
        }

        /// <summary>
        /// TestCaseFailedException constructor
        /// </summary>
        public TestCaseFailedException(FailureMode eFailureMode, string stFormat, params object[] parameters)
            : this(eFailureMode, string.Format(stFormat, parameters))
        {
        }

        /// <summary>
        /// TestCaseFailedException constructor
        /// </summary>
        public TestCaseFailedException(FailureMode eFailureMode, string stFormat, object parameter)
            : this(eFailureMode, string.Format(stFormat, parameter))
        {
        }

        /// <summary>
        /// TestCaseFailedException constructor
        /// </summary>
        public TestCaseFailedException(FailureMode eFailureMode, string stFormat, Exception innerException, params object[] parameters)
            : this(eFailureMode, string.Format(stFormat, parameters), innerException)
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns the FailureMode
        /// </summary>
        public FailureMode FailureMode
        {
            get
            {
                return _eFailureMode;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown if a test attribute causes a failure.
    /// </summary>
    [ReleasedClass]
    public class TestAttributeException : TestFailedException
    {
        #region fields
        private string _stKey;
        #endregion

        #region constructors
        /// <summary>
        /// TestAttributeException constructor
        /// </summary>
        public TestAttributeException(string stKey, string stMessage)
            : base(stMessage)
        {
            // The key identifies which test attribute caused the failure; it is not validated.
            _stKey = stKey;
        }

        /// <summary>
        /// TestAttributeException constructor
        /// </summary>
        public TestAttributeException(string stKey, string stMessage, Exception innerException)
            : base(stMessage, innerException)
        {
            _stKey = stKey;
        }

        /// <summary>
        /// TestAttributeException constructor
        /// </summary>
        public TestAttributeException(string stKey, string stFormat, params object[] parameters)
            : this(stKey, string.Format(stFormat, parameters))
        {
        }

        /// <summary>
        /// TestAttributeException constructor
        /// </summary>
        public TestAttributeException(string stKey, string stFormat, Exception innerException, params object[] parameters)
            : this(stKey, string.Format(stFormat, parameters), innerException)
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns the attribute key
        /// </summary>
        public string AttributeKey
        {
            get
            {
                return _stKey;
            }
        }
        #endregion
    }

    /// <summary>
    /// Will be thrown by the test manageren or test executor framework if any errors occur during a non-interactive execution.
    /// </summary>
    [ReleasedClass]
    public class NonInteractiveExecutionException : TestExecutionException
    {
        #region attributes
        private int _exitCode;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of NonInteractiveExecutionException.
        /// </summary>
        public NonInteractiveExecutionException(string stMessage, ExitCode exitCode)
            : base(stMessage)
        {
            // The enum is stored as an int, so ExitCode gives the raw value that can be used
            // directly as a process exit code.
            _exitCode = (int) exitCode;
        }

        /// <summary>
        /// Constructs a new instance of NonInteractiveExecutionException.
        /// </summary>
        public NonInteractiveExecutionException(string stMessage, ExitCode exitCode, Exception innerException)
            : base(stMessage, innerException)
        {
            _exitCode = (int) exitCode;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the exit code.
        /// </summary>
        public int ExitCode
        {
            get
            {
                return _exitCode;
            }
        }
        #endregion
    }

    /// <summary>
    /// Is thrown when keywords where used for execution: that isn't allowed!
    /// </summary>
    [ReleasedClass]
    public class TestExecutionUsingKeywordsExecption : TestExecutionException
    {
        #region constructors

        /// <summary>
        /// Creates a new instance of <see cref="TestExecutionUsingKeywordsExecption"/>.
        /// </summary>
        public TestExecutionUsingKeywordsExecption(string stMessage)
            : base(stMessage)
        {
        }
        #endregion
    }
}
