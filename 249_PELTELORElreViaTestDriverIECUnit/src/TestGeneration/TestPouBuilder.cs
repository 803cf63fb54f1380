/*
 * Shared base for test POU builders. It holds the POU and the method list that a build produces,
 * and creates empty POU and method objects with ST implementations. It also provides helpers that
 * append attribute lines for test case name, category and timeout. Attribute values are checked
 * against lists of forbidden characters before they are written, and a failed check raises
 * IecUnitTestPouFactoryException with the formatted validation message. ValidatePouName separately
 * checks a proposed name with the language model scanner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.GenerationUtilities;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestGeneration
{
    /// <summary>
    /// Raised by the attribute helpers when a test case name or category contains a forbidden
    /// character; the message is the text built by the validation step.
    /// </summary>
    public class IecUnitTestPouFactoryException : TestManagerException
    {
        public IecUnitTestPouFactoryException(string stMessage) : base(stMessage)
        {
        }
    }

    /// <summary>
    /// Template for building one test POU. Call Reset first to create an empty POU and method list,
    /// then call the Build steps. BuildPouAttributes reads the interface text already written and
    /// appends the attributes to it, so it must run after the comment step and before the
    /// declaration step, as the factory calls them.
    /// </summary>
    internal abstract class TestPouBuilder
    {
        /// <summary>
        /// Holds every user choice the build steps read: name, categories, timeouts, group and the
        /// content flags. It is set in the constructor and shared with all subclasses.
        /// </summary>
        protected ITestPouFactoryArguments m_arguments;

        /// <summary>
        /// Characters rejected in attribute values, so a value such as "a*b" fails. The
        /// group-timeout list below leaves out '*', so a group timeout value may contain it.
        /// </summary>
        protected static readonly char[] INVALID_ATTRIBUTE_CHARS = new []{'\'', '{', '}', '*', '?'};
        protected static readonly char[] INVALID_GROUP_TIMEOUT_ATTRIBUTE_CHARS = new []{'\'', '{', '}', '?'};

        protected TestPouBuilder(ITestPouFactoryArguments arguments)
        {
            m_arguments = arguments;
        }

        internal ITestPouFactoryArguments Arguments => m_arguments;

        /// <summary>
        /// Every test POU gets a fresh ST implementation and local level. Its interface object is
        /// whatever CreatePOUObject supplies, and GetTextualInterface throws NotSupportedException
        /// if that object is not textual.
        /// </summary>
        protected static IPOUObject CreateEmptyTestPou()
        {
            var testPou = APEnvironment.CreatePOUObject();
            testPou.Implementation = APEnvironment.CreateSTImplementationObject();
            testPou.Level = POULevel.Local;
            return testPou;
        }

        /// <summary>
        /// Same pattern for methods: only the implementation is replaced by a new ST object, and
        /// the interface is kept as created.
        /// </summary>
        protected static IPOUMethodObject CreateEmptyTestPouMethod()
        {
            var pouMethod = APEnvironment.CreatePOUMethodObject();
            pouMethod.Implementation = APEnvironment.CreateSTImplementationObject();
			return pouMethod;
        }

        /// <summary>
        /// Must run before any Build step. Both properties are null until it runs, so a step called
        /// earlier would throw a NullReferenceException. Calling it again discards the previous POU
        /// and methods.
        /// </summary>
        public void Reset()
        {
            BuiltTestPou = CreateEmptyTestPou();
            BuiltTestPouMethods = new List<TestPouMethodWithName>();
        }

        public IPOUObject BuiltTestPou { get; private set; }

        public IList<TestPouMethodWithName> BuiltTestPouMethods { get; private set; }

        /// <summary>
        /// Pairs a generated method object with the name it is listed under; the method object
        /// built here carries no name of its own.
        /// </summary>
        internal struct TestPouMethodWithName
        {
            internal IPOUMethodObject TestPouMethod { get; set; }

            internal string Name { get; set; }
        }

        public abstract void BuildPouComments();

        public abstract void BuildPouAttributes();

        public abstract void BuildPouDeclaration();

        public abstract void BuildPouImplementation();

        public abstract void BuildMandatoryDefaultMethods();

        public abstract void BuildOptionalDefaultMethods();

        #region Helper to build attribute statements

        /// <summary>
        /// A timeout of 0 means no attribute line. Any other value is written as its ToString text,
        /// so 5000 gives the value "5000". This value is not passed through character validation.
        /// </summary>
        protected void AppendAttributeTestCaseTimeout(StringBuilder attributes)
        {
            if (m_arguments.TestCaseTimeout != 0)
            {
                var attribute = string.Format
                                (TestPouTemplates.AttributeWithValue,
                                 "testcasetimeout",
                                 m_arguments.TestCaseTimeout.ToString());
                attributes.AppendLine(attribute);
            }
        }

        /// <summary>
        /// An empty category list adds nothing, which also keeps BuildCsv away from zero items.
        /// Otherwise each category is trimmed and joined with AttributeValueDelimiter, so [" A", "B
        /// "] with a ';' delimiter would give "A;B". The whole joined value is validated, so one
        /// bad category rejects them all.
        /// </summary>
        protected void AppendAttributeTestCaseCategory(StringBuilder attributes)
        {
            if (!m_arguments.TestCategories.Any())
            {
                return;
            }
            var categories = Utilities.BuildCsv(m_arguments.TestCategories, TestPouTemplates.AttributeValueDelimiter);

            if (ValidateAttribute(categories, "testcategory", out string errorMessage))
            {
                var attribute = string.Format
                                (TestPouTemplates.AttributeWithValue, "testcategory", categories);
                attributes.AppendLine(attribute);
                return;
            }
            throw new IecUnitTestPouFactoryException(errorMessage);
        }

        /// <summary>
        /// A null or empty name adds nothing. A name made only of whitespace is not skipped; it
        /// passes validation and is written as it is.
        /// </summary>
        protected void AppendAttributeTestCaseName(StringBuilder attributes)
        {
            if (string.IsNullOrEmpty(m_arguments.TestCaseName))
            {
                return;
            }
            if (ValidateAttribute(m_arguments.TestCaseName, "testcasename", out string errorMessage))
            {
                var attribute = string.Format(TestPouTemplates.AttributeWithValue, "testcasename", m_arguments.TestCaseName);
                attributes.AppendLine(attribute);
                return;
            }
            throw new IecUnitTestPouFactoryException(errorMessage);
        }
        #endregion

        #region Validation


        /// <summary>
        /// Chooses the character list by attribute name. Only "testcasegrouptimeout" uses the
        /// shorter list that allows '*'; every other name, including an unknown one, uses the full
        /// list. On success errorMessage stays empty.
        /// </summary>
        internal static bool ValidateAttribute(string attributeValue, string attributeName, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (attributeName == "testcasegrouptimeout")
            {
                return ValidateAttributeWithInvalidChars(attributeValue,
                                                         attributeName,
                                                         INVALID_GROUP_TIMEOUT_ATTRIBUTE_CHARS,
                                                         out errorMessage);
            }

            return ValidateAttributeWithInvalidChars(attributeValue, attributeName, INVALID_ATTRIBUTE_CHARS, out errorMessage);
        }

        /// <summary>
        /// A null or empty value is always valid. Otherwise a single occurrence of any listed
        /// character fails the check. The message then lists every forbidden character, each one
        /// quoted and followed by "; ".
        /// </summary>
        private static bool ValidateAttributeWithInvalidChars(string attributeValue,
                                                              string attributeName,
                                                              char[] invalidChars,
                                                              out string errorMessage)
        {
            errorMessage = string.Empty;

            bool isValueInvalid = !string.IsNullOrEmpty(attributeValue) &&
                                   attributeValue.IndexOfAny(invalidChars) >= 0;
            if (isValueInvalid)
            {
                var stInvalidChars = string.Concat(invalidChars.Select(c => $"\"{c}\"; "));
                errorMessage = string.Format(Strings.Error_TehValue0For1ContainsInvalidCharacters2,
                                             attributeValue,
                                             attributeName,
                                             stInvalidChars);
            }
            return !isValueInvalid;
        }

        /// <summary>Checks for all user input which is going to be used as pou or testmanager name by calling the API of the Compiler.
        ///   Parameter <paramref name="errorMessage"/> is set to a proper error message.
        ///   This message could be used for dialog boxes or error messages.
        /// </summary>
        public static bool ValidatePouName(string pouName, out string errorMessage)
        {
            // On success the message stays empty.
            errorMessage = string.Empty;

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(pouName, true, true, true, true);

            // The name is accepted when Match reports a positive result for an identifier token. A
            // zero or negative result sets the formatted error and returns false.
            if (scanner.Match(TokenType.Identifier, true, out IToken token) <= 0)
            {
                errorMessage = string.Format(Strings.Error_PouNameNoValidIdentifier, pouName);
                return false;
            }

            return true;
        }
        #endregion
    }
}
