/*
 * Builds the list of test attributes this component offers by reading, through reflection, five
 * static holder classes and collecting their static IAttribute fields. The holders only declare
 * fields. Their static initializers build the attribute objects, each pairing a lower-case
 * attribute name with a localized description and a checker subclass that decides which values,
 * scopes or variable types are accepted. The constructor fills the list once, and
 * ProvidedAttributes returns that same list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.Attributes;
using PELTELOR.ElreVia.Core.Components;

// ReSharper disable CheckNamespace

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel
{
    [TypeGuid("{E3192EE7-0EA9-4793-8EBA-E6C51260FDF5}")]
    public class IecUnitTestAttributeProvider : IAttributeProvider
    {
        /// <summary>
        /// Filled only by the constructor, holder by holder in the order of the calls below. Within
        /// one holder the order is whatever GetFields returns, which .NET does not guarantee.
        /// </summary>
        private readonly List<IAttribute> _attributes = new List<IAttribute>();

        public IecUnitTestAttributeProvider()
        {
            // Reading a static field through reflection runs the holder's static initializer, so
            // the attribute objects are built here at the latest. A new holder class is offered
            // only if it is added to this list.
            AddAttributes(typeof(AttributesCommon));
            AddAttributes(typeof(AttributesTestPou));
            AddAttributes(typeof(AttributesTable));
            AddAttributes(typeof(AttributesColumn));
            AddAttributes(typeof(AttributesTestee));
        }

        /// <summary>
        /// Every static field of the holder class is read, whatever its access (the holders declare
        /// their attribute fields internal).
        /// </summary>
        private void AddAttributes(Type t)
        {
            foreach (var fieldInfo in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // The match is exact: a field declared with a concrete type such as
                // VariableAttribute would be skipped. Every holder field is therefore declared as
                // IAttribute.
                if (fieldInfo.FieldType == typeof(IAttribute))
                {
                    // The cast cannot fail because the field type is IAttribute. A field holding
                    // null would still be added as a null entry.
                    var attr = fieldInfo.GetValue(null) as IAttribute;
                    _attributes.Add(attr);
                }
            }
        }
        #region IAttributeProvider

        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        public IEnumerable<IAttribute> ProvidedAttributes
        {
            get { return _attributes; }
        }

        #endregion
    }

    /// <summary>
    /// These attributes can appear on variables and on signatures, apart from testfailuremodefor,
    /// which is limited to variables. Each passes null as its required compiler version.
    /// </summary>
    internal static class AttributesCommon
    {
        #region TESTCASENAME

        /// <summary>
        /// The scope flags are combined with |, so one attribute object covers both a variable and
        /// a signature.
        /// </summary>
        internal static readonly IAttribute TestCaseName =
            new SigHasValueOrVarIsWStringAttribute("testcasename", Strings.AttribDesc_TestCaseName,
                AttributeScope.Variable | AttributeScope.Signature, null);

        #endregion TESTCASENAME

        #region TESTCASETIMEOUT

        internal static readonly IAttribute TestCaseTimeout =
            new PositiveIntegerValueAttribute("testcasetimeout", Strings.AttribDesc_TestCaseTimeout,
                AttributeScope.Variable | AttributeScope.Signature, null);

        #endregion TESTCASETIMEOUT

        #region TESTCASECOUNT

        internal static readonly IAttribute TestCaseCount =
            new PositiveIntegerValueAttribute("testcasecount", Strings.AttribDesc_TestCaseCount,
                AttributeScope.Variable | AttributeScope.Signature, null);

        #endregion TESTCASECOUNT

        #region TESTCATEGORY
        
        internal static readonly IAttribute TestCategory =
            new RequiresValueAttribute("testcategory", Strings.AttribDesc_TestCategory,
                AttributeScope.Variable | AttributeScope.Signature, null);

        #endregion TESTCATEGORY

        #region TESTCASEGROUP

        internal static readonly IAttribute TestCaseGroup =
            new RequiresValueAttribute("testcasegroup", Strings.AttribDesc_TestCaseGroup,
                AttributeScope.Variable | AttributeScope.Signature, null);

        #endregion TESTCASEGROUP

        #region TESTCASEGROUPTIMEOUT

        internal static readonly IAttribute TestCaseGroupTimeout =
            new RequiresValueAttribute("testcasegrouptimeout", Strings.AttribDesc_TestCaseGroupTimeout,
                AttributeScope.Variable | AttributeScope.Signature, null);

        #endregion TESTCASEGROUPTIMEOUT

        #region TESTFAILUREMODEFOR

        /// <summary>
        /// This is the only attribute in this holder whose scope is limited to variables.
        /// </summary>
        internal static readonly IAttribute TestFailureModeFor =
            new RequiresValueAttribute("testfailuremodefor", Strings.AttribDesc_TestFailureModeFor,
                AttributeScope.Variable, null);

        #endregion TESTFAILUREMODEFOR

        #region TESTEXECUTESERIALIZED

        /// <summary>
        /// NoValueAttribute rejects any non-empty value after the name, and its check does not
        /// enforce the stored scope flags.
        /// </summary>
        internal static readonly IAttribute TestExecuteSerialized =
            new NoValueAttribute("testexecuteserialized", Strings.AttribDesc_TestExecuteSerialized,
                AttributeScope.Variable | AttributeScope.Signature, null);

        #endregion TESTEXECUTESERIALIZED
    }

    /// <summary>
    /// Holds the single attribute that marks a test unit itself.
    /// </summary>
    internal static class AttributesTestPou
    {
        #region TEST

        /// <summary>
        /// The value is optional, and the operator list names function blocks and programs as the
        /// accepted kinds.
        /// </summary>
        internal static readonly IAttribute Test =
            new SignatureAttribute("test", Strings.AttribDesc_Test, ValueRequired.Optional,
                new[] { Operator.FunctionBlock, Operator.Program }, null);

        #endregion TEST
    }

    /// <summary>
    /// Every attribute in this holder is a VariableAttribute that requires a value and passes
    /// TypeClass.Array as its type argument.
    /// </summary>
    internal static class AttributesTable
    {
        #region TESTPARAMETERTABLE

        internal static readonly IAttribute TestParameterTable =
            new VariableAttribute("testparametertable", Strings.AttribDesc_TestParameterTable,
                ValueRequired.Yes, TypeClass.Array);

        #endregion TESTPARAMETERTABLE

        #region TESTEES

        internal static readonly IAttribute Testees =
            new VariableAttribute("testees", Strings.AttribDesc_Testees,
                ValueRequired.Yes, TypeClass.Array);

        #endregion TESTEES

        #region TESTDESCRIPTION

        internal static readonly IAttribute TestDescription =
            new VariableAttribute("testdescription", Strings.AttribDesc_TestDescription,
                ValueRequired.Yes, TypeClass.Array);

        #endregion TESTDESCRIPTION

        #region TESTCUSTOMCONDITIONS

        internal static readonly IAttribute TestCustomConditions =
            new VariableAttribute("testcustomconditions", Strings.AttribDesc_TestCustomConditions,
                ValueRequired.Yes, TypeClass.Array);

        #endregion TESTCUSTOMCONDITIONS

        #region TESTINVARIANTS

        internal static readonly IAttribute TestInvariants =
            new VariableAttribute("testinvariants", Strings.AttribDesc_TestInvariants, ValueRequired.Yes,
                TypeClass.Array);

        #endregion TESTINVARIANTS

        #region TESTFORCES

        internal static readonly IAttribute TestForces =
            new VariableAttribute("testforces", Strings.AttribDesc_TestForces, ValueRequired.Yes,
                TypeClass.Array);

        #endregion TESTFORCES

        #region TESTFAILUREMODE

        internal static readonly IAttribute TestFailureMode =
            new VariableAttribute("testfailuremode", Strings.AttribDesc_TestFailureMode, ValueRequired.Yes,
                TypeClass.Array);

        #endregion TESTFAILUREMODE

        #region TESTCASESTARTEXPRESSION

        internal static readonly IAttribute TestCaseStartExpression =
            new VariableAttribute("testcasestartexpression", Strings.AttribDesc_TestCaseStartExpression,
                ValueRequired.Yes, TypeClass.Array);

        #endregion TESTCASESTARTEXPRESSION

        #region TESTCASEENDEXPRESSION

        internal static readonly IAttribute TestCaseEndExpression =
            new VariableAttribute("testcaseendexpression", Strings.AttribDesc_AttribDesc_TestCaseEndExpression,
                ValueRequired.Yes, TypeClass.Array);

        #endregion TESTCASEENDEXPRESSION

        #region TESTSTEPEXECUTIONSTARTEXPRESSION

        internal static readonly IAttribute TestStepExecutionStartExpression =
            new VariableAttribute("teststepexecutionstartexpression",
                Strings.AttribDesc_TestStepExecutionStartExpression, ValueRequired.Yes, TypeClass.Array);

        #endregion TESTSTEPEXECUTIONSTARTEXPRESSION

        #region TESTSTEPEXECUTIONENDEXPRESSION

        internal static readonly IAttribute TestStepExecutionEndExpression =
            new VariableAttribute("teststepexecutionendexpression",
                Strings.AttribDesc_TestStepExecutionEndExpression, ValueRequired.Yes, TypeClass.Array);

        #endregion TESTSTEPEXECUTIONENDEXPRESSION

        #region TESTCUSTOMSTATEMENTS

        internal static readonly IAttribute TestCustomStatements =
            new VariableAttribute("testcustomstatements", Strings.AttribDesc_TestCustomStatements,
                ValueRequired.Yes, TypeClass.Array);

        #endregion TESTCUSTOMSTATEMENTS
    }

    /// <summary>
    /// Attributes for single variables. Each is checked by value presence plus one of three things:
    /// a TypeClass, VariableAttribute.Integer, or an enum name suffix tested by
    /// EnumVariableAttribute.
    /// </summary>
    internal static class AttributesColumn
    {
        #region COLUMNS

        internal static readonly IAttribute TestCaseIndex =
            new VariableAttribute("testcaseindex", Strings.AttribDesc_TestCaseIndex,
                ValueRequired.No, VariableAttribute.Integer);

        /// <summary>
        /// Requires a value, and the variable's user-defined type name must end with CHECKTYPE,
        /// ignoring case.
        /// </summary>
        internal static readonly IAttribute TestCompareTypeFor =
            new EnumVariableAttribute("testcomparetypefor", Strings.AttribDesc_TestCompareTypeFor, ValueRequired.Yes,
                EnumVariableAttribute.CHECKTYPE);

        internal static readonly IAttribute TestExpressionIndex =
            new VariableAttribute("testexpressionindex", Strings.AttribDesc_TestExpressionIndex,
                ValueRequired.No, VariableAttribute.Integer);

        /// <summary>
        /// Only the value requirement is given, with no type argument.
        /// </summary>
        internal static readonly IAttribute TestReferenceValue =
            new VariableAttribute("testreferencevalue", Strings.AttribDesc_TestReferenceValue, ValueRequired.Yes);

        internal static readonly IAttribute TestReferenceUpperValue =
            new VariableAttribute("testreferenceuppervalue", Strings.AttribDesc_TestReferenceUpperValue,
                ValueRequired.Yes);

        internal static readonly IAttribute TestReferencePrecision =
            new VariableAttribute("testreferenceprecision", Strings.AttribDesc_TestReferencePrecision,
                ValueRequired.Yes);

        /// <summary>
        /// Takes no value, and the variable's type name must end with DURATION.
        /// </summary>
        internal static readonly IAttribute TestStepDuration =
            new EnumVariableAttribute("teststepduration", Strings.AttribDesc_TestStepDuration, ValueRequired.No,
                EnumVariableAttribute.DURATION);

        internal static readonly IAttribute TestStepDurationCount =
            new VariableAttribute("teststepdurationcount", Strings.AttribDesc_TestStepDurationCount,
                ValueRequired.No, VariableAttribute.Integer);

        internal static readonly IAttribute TestStepDurationTime =
            new VariableAttribute("teststepdurationtime", Strings.AttribDesc_TestStepDurationTime, ValueRequired.No,
                TypeClass.Time);

        /// <summary>
        /// The attribute is offered under the string teststepdurationcondition. The reflection loop
        /// reads only the field's value, so the field name does not matter.
        /// </summary>
        internal static readonly IAttribute TestDurationCondition =
            new VariableAttribute("teststepdurationcondition", Strings.AttribDesc_TestDurationCondition,
                ValueRequired.No, VariableAttribute.Integer);

        /// <summary>
        /// The variable must be of TypeClass.Bool, and no value may be given.
        /// </summary>
        internal static readonly IAttribute TestDoCall = new VariableAttribute("testdocall",
            Strings.AttribDesc_TestDoCall, ValueRequired.No, TypeClass.Bool);

        /// <summary>
        /// The variable must be of TypeClass.WString, and no value may be given.
        /// </summary>
        internal static readonly IAttribute TestStepDescription = new VariableAttribute("teststepdescription",
            Strings.AttribDesc_TestStepDescription, ValueRequired.No, TypeClass.WString);

        internal static readonly IAttribute TestIgnoreValue =
            new VariableAttribute("testignorevalue", Strings.AttribDesc_TestIgnoreValue, ValueRequired.Yes);

        internal static readonly IAttribute TestAssignValueFor =
            new VariableAttribute("testassignvaluefor", Strings.AttribDesc_TestAssignValueFor, ValueRequired.Yes);

        internal static readonly IAttribute TestAssignActiveFor =
            new VariableAttribute("testassignactivefor", Strings.AttribDesc_TestAssignActiveFor, ValueRequired.Yes,
                TypeClass.Bool);

        internal static readonly IAttribute TestStatementIndex = new VariableAttribute("teststatementindex",
            Strings.AttribDesc_TestStatementIndex, ValueRequired.No, VariableAttribute.Integer);

        internal static readonly IAttribute TestStepDurationMinTime =
            new VariableAttribute("teststepdurationmintime", Strings.AttribDesc_TestStepDurationMinTime,
                ValueRequired.No, TypeClass.Time);

        internal static readonly IAttribute TestStepDurationMaxTime =
            new VariableAttribute("teststepdurationmaxtime", Strings.AttribDesc_TestStepDurationMaxTime,
                ValueRequired.No, TypeClass.Time);

        internal static readonly IAttribute TestStepDurationMinCount =
            new VariableAttribute("teststepdurationmincount", Strings.AttribDesc_TestStepDurationMinCount,
                ValueRequired.No, TypeClass.DInt);

        internal static readonly IAttribute TestStepDurationMaxCount =
            new VariableAttribute("teststepdurationmaxcount", Strings.AttribDesc_TestStepDurationMaxCount,
                ValueRequired.No, TypeClass.DInt);

        /// <summary>
        /// Takes no value, and the variable's type name must end with FAILUREMODE.
        /// </summary>
        internal static readonly IAttribute TestStepDurationFailureMode =
            new EnumVariableAttribute("teststepdurationfailuremode", Strings.AttribDesc_TestStepDurationFailureMode,
                ValueRequired.No, EnumVariableAttribute.FAILUREMODE);

        #endregion
    }

    /// <summary>
    /// These attributes are declared for signatures only.
    /// </summary>
    internal static class AttributesTestee
    {
        #region TESTPARAMETERSOURCE

        /// <summary>
        /// Requires a value and is limited to signature scope.
        /// </summary>
        internal static readonly IAttribute TestParameterSource =
            new RequiresValueAttribute("testparametersource", Strings.AttribDesc_TestParameterSource,
                AttributeScope.Signature, null);

        #endregion TESTPARAMETERSOURCE

        #region TESTEXECUTEINHERITED

        /// <summary>
        /// NoCheckAttribute accepts a value or none in any scope, because its check always returns
        /// true.
        /// </summary>
        internal static readonly IAttribute TestExecuteInherited =
            new NoCheckAttribute("testexecuteinherited", Strings.AttribDesc_TestExecuteInherited,
                AttributeScope.Signature, null);

        #endregion TESTEXECUTEINHERITED
    }
}
