/*
 * Holds the check settings for one variable in a test table and turns them into names for
 * generated code. Each string setting (compare type, expression index, reference value, upper
 * value, precision, failure mode) can be written only once, and a second write throws. The type
 * assigned through TypeOfReferenceValue drives both the compare function block name and the
 * variable prefix, so it must be set before either is read. IsConfigValid then checks which
 * combinations of settings may appear together. FailedTestTable and FailedTestTableType are
 * immutable carriers pairing an error text with the variable or signature it concerns.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel; // IVariable, IType, ISignature
using PELTELOR.ElreVia.TestManager.Execution; // TestAttributeException

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.TestImplementations.TestTable
{
    /// <summary>
    /// One checked variable, built from its path text and an instance name. The base class supplies
    /// _variable, _typeOfValue and _ignoreValue, which are used here without being declared.
    /// </summary>
    internal class CheckVariable : AbstractVariable
    {
        private string _compareType;
        private string _expressionIndex;
        private string _referenceValue;
        private string _referenceUpperValue;
        private string _referencePrecision;
        private string _failureMode;
        /// <summary>
        /// Set only by the constructor and exposed read-only through InstanceName.
        /// </summary>
        readonly string _instanceName;

        public CheckVariable(string stVariable, string stInstanceName)
            : base(stVariable)
        {
            _instanceName = stInstanceName;
        }

        /// <summary>
        /// Unlike the string settings, this can be reassigned at any time. Assigning null makes
        /// TypeOfCompareFB throw.
        /// </summary>
        public IType TypeOfReferenceValue
        {
            get { return _typeOfValue; }
            set { _typeOfValue = value; }
        }

        public string CompareType
        {
            get { return _compareType; }
            // Write-once rule, repeated by every string setting below. Any second assignment
            // throws a TestAttributeException carrying the rejected value, the variable text and
            // the value already stored, even when the new value equals the old one. Assigning null
            // leaves the field null, so a later assignment is still accepted.
            set
            {
                if (_compareType == null)
                {
                    _compareType = value;
                }
                else
                {
                    throw new TestAttributeException("testcomparetypefor", Strings.Error_Reject0ForTheCompareTypeOf1BecauseItIsAlreadySetTo2, new object[] { value, _variable, _compareType });
                }
            }
        }

        public string ExpressionIndex
        {
            get { return _expressionIndex; }
            // Same write-once rule as CompareType.
            set
            {
                if (_expressionIndex == null)
                {
                    _expressionIndex = value;
                }
                else
                {
                    throw new TestAttributeException("testexpressionindex", Strings.Error_Reject0ForTheExpressionIndexOf1BecauseItIsAlreadySet, new object[] { value, _variable, _expressionIndex });
                }
            }
        }

        public string ReferenceValue
        {
            get { return _referenceValue; }
            // Same write-once rule. A stored empty string blocks later writes, yet
            // HasReferenceValue still reports false.
            set
            {
                if (_referenceValue == null)
                {
                    _referenceValue = value;
                }
                else
                {
                    throw new TestAttributeException("testreferencevalue", Strings.Error_Reject0ForTheReferenceValueOf1BecauseItIsAlreadySet, new object[] { value, _variable, _referenceValue });
                }
            }
        }

        public string ReferenceUpperValue
        {
            get { return _referenceUpperValue; }
            // Same write-once rule. A non-empty value adds the "_Upper" suffix to TypeOfCompareFB.
            set
            {
                if (_referenceUpperValue == null)
                {
                    _referenceUpperValue = value;
                }
                else
                {
                    throw new TestAttributeException("testreferenceuppervalue", Strings.Error_Reject0ForTheReferenceUpperValueOf1BecauseItIsAlready, new object[] { value, _variable, _referenceUpperValue });
                }
            }
        }

        public string ReferencePrecision
        {
            get { return _referencePrecision; }
            // Same write-once rule. A non-empty value adds the "_Precision" suffix to
            // TypeOfCompareFB.
            set
            {
                if (_referencePrecision == null)
                {
                    _referencePrecision = value;
                }
                else
                {
                    throw new TestAttributeException("testreferenceprecision", Strings.Error_Reject0ForTheReferencePrecisionOf1BecauseItIsAlready, new object[] { value, _variable, _referencePrecision });
                }
            }
        }

        public string FailureMode
        {
            get { return _failureMode; }
            // Same write-once rule. IsConfigValid does not inspect this setting.
            set
            {
                if (_failureMode == null)
                {
                    _failureMode = value;
                }
                else
                {
                    throw new TestAttributeException("testfailuremodefor", Strings.Error_Reject0ForTheFailureModeOf1BecauseItIsAlreadySetTo2, new object[] { value, _variable, _failureMode });
                }
            }
        }

        public string InstanceName { get { return _instanceName; } }

        /// <summary>
        /// Builds the compare function block name as "Compare" plus the unqualified type name, then
        /// optional suffixes in a fixed order. Example: if the type prints as "A.B.REAL" and both
        /// precision and upper value are non-empty, the result is "CompareREAL_Precision_Upper". A
        /// bool compare starts from "CompareBool" but still receives the suffixes.
        /// </summary>
        public string TypeOfCompareFB
        {
            get
            {
                if (_typeOfValue == null)
                {
                    // Reached when no type has been assigned through TypeOfReferenceValue.
                    throw new ArgumentNullException("No type for reference value specified!");
                }

                string result;
                if (IsBoolCompare)
                {
                    result = "CompareBool";
                }
                else
                {
                    IType type;
                    // Unwraps exactly one level of reference, pointer or subrange, so the name
                    // follows the underlying type. A pointer to a pointer would yield the inner
                    // pointer type.
                    switch (_typeOfValue.Class)
                    {
                        case TypeClass.Reference:
                            type = ((IReferenceType)_typeOfValue).Base;
                            break;
                        case TypeClass.Pointer:
                            type = ((IPointerType)_typeOfValue).Base;
                            break;
                        case TypeClass.Subrange:
                            type = ((ISubrangeType2)_typeOfValue).BaseType;
                            break;
                        default:
                            type = _typeOfValue;
                            break;
                    }
                    string typeName = type.ToString();

                    // Keeps only the text after the last dot. A name without a dot is used whole,
                    // for example "INT" gives "CompareINT".
                    int index = typeName.LastIndexOf('.');
                    if (index >= 0)
                    {
                        result = "Compare" + typeName.Substring(index + 1);
                    }
                    else
                    {
                        result = "Compare" + typeName;
                    }
                }

                if (!string.IsNullOrEmpty(_referencePrecision))
                {
                    result += "_Precision";
                }

                if (!string.IsNullOrEmpty(_referenceUpperValue))
                {
                    result += "_Upper";
                }

                return result;
            }
        }

        /// <summary>
        /// Short prefix chosen from the reference value's type class after the same one-level
        /// unwrapping as TypeOfCompareFB. A bool compare always gives "x". Otherwise _typeOfValue
        /// is dereferenced without a null check, so TypeOfReferenceValue must be set first.
        /// </summary>
        public string VariablePrefix
        {
            get
            {
                if (IsBoolCompare)
                {
                    return "x";
                }
                else
                {
                    IType type;

                    switch (_typeOfValue.Class)
                    {
                        case TypeClass.Reference:
                            type = ((IReferenceType)_typeOfValue).Base;
                            break;
                        case TypeClass.Pointer:
                            type = ((IPointerType)_typeOfValue).Base;
                            break;
                        case TypeClass.Subrange:
                            type = ((ISubrangeType2)_typeOfValue).BaseType;
                            break;
                        default:
                            type = _typeOfValue;
                            break;
                    }

                    // An unwrapped reference, pointer or subrange may have no base type. In that
                    // case no prefix is produced.
                    if (type == null)
                    {
                        return "";
                    }
                    // Each elementary type class maps to a fixed prefix. The Pointer case is
                    // reached only when the unwrapped base is itself a pointer. Any class not
                    // listed, for example a structure, gives an empty prefix.
                    switch (type.Class)
                    {
                        case TypeClass.Bool:
                            return "x";
                        case TypeClass.Byte:
                            return "by";
                        case TypeClass.Word:
                            return "w";
                        case TypeClass.DWord:
                            return "dw";
                        case TypeClass.LWord:
                            return "lw";
                        case TypeClass.SInt:
                            return "si";
                        case TypeClass.USInt:
                            return "usi";
                        case TypeClass.Int:
                            return "i";
                        case TypeClass.UInt:
                            return "ui";
                        case TypeClass.DInt:
                            return "di";
                        case TypeClass.UDInt:
                            return "udi";
                        case TypeClass.LInt:
                            return "li";
                        case TypeClass.ULInt:
                            return "uli";
                        case TypeClass.Real:
                            return "r";
                        case TypeClass.LReal:
                            return "lr";
                        case TypeClass.String:
                            return "s";
                        case TypeClass.WString:
                            return "ws";
                        case TypeClass.Time:
                            return "t";
                        case TypeClass.LTime:
                            return "lt";
                        case TypeClass.TimeOfDay:
                            return "tod";
                        case TypeClass.DateAndTime:
                            return "dt";
                        case TypeClass.Date:
                            return "date";
                        case TypeClass.Enum:
                            return "e";
                        case TypeClass.Pointer:
                            return "p";
                        case TypeClass.Array:
                            return "a";
                        default:
                            return "";
                    }
                }
            }
        }

        /// <summary>
        /// True only when the type is an interface that can be read as IUserdefType2 and whose name
        /// ends in "BoolCompare", ignoring case. A null type or any other class gives false.
        /// </summary>
        public bool IsBoolCompare
        {
            get
            {
                if (_typeOfValue != null && _typeOfValue.Class == TypeClass.Interface)
                {
                    IUserdefType2 typeofValue = _typeOfValue as IUserdefType2;
                    return typeofValue != null && typeofValue.NameExpression.ToString().EndsWith("BoolCompare", StringComparison.InvariantCultureIgnoreCase);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// These checks treat null and empty alike as "not set", which the write-once setters do
        /// not.
        /// </summary>
        public bool HasReferenceValue { get { return !string.IsNullOrEmpty(_referenceValue); } }
        public bool HasReferenceUpperValue { get { return !string.IsNullOrEmpty(_referenceUpperValue); } }
        public bool HasReferencePrecision { get { return !string.IsNullOrEmpty(_referencePrecision); } }
        public bool HasCompareType { get { return !string.IsNullOrEmpty(_compareType); } }
        public bool HasFailureMode { get { return !string.IsNullOrEmpty(_failureMode); } }

        /// <summary>
        /// Checks the rules in order and returns false with the message of the first one broken. On
        /// success stError is null. Either a reference value or an expression index is required.
        /// Compare type and upper value each need a reference value. Compare type and ignore value
        /// exclude each other. Precision and failure mode are not checked.
        /// </summary>
        public override bool IsConfigValid(out string stError)
        {
            bool noCompareType = string.IsNullOrEmpty(_compareType);
            bool noExpressionIndex = string.IsNullOrEmpty(_expressionIndex);
            bool noReferenceValue = string.IsNullOrEmpty(_referenceValue);
            bool noReferenceUpperValue = string.IsNullOrEmpty(_referenceUpperValue);
            bool noIgnoreValue = string.IsNullOrEmpty(_ignoreValue);

            // An expression index alone is enough to pass this first rule.
            if (noReferenceValue && noExpressionIndex)
            {
                stError = Strings.Error_NoVariableForTheReferenceValueOrTheExpressionIndexDefined;
                return false;
            }

            if (!noCompareType && noReferenceValue)
            {
                stError = Strings.Error_VariableForTheCompareTypeIsDefinedButNoVariableForThe;
                return false;
            }

            if (!noReferenceUpperValue && noReferenceValue)
            {
                stError = Strings.Error_VariableForTheUpperReferenceValueIsDefinedButNoVariable;
                return false;
            }

            // The ignore value comes from the base class. Combined with a compare type it is
            // rejected even when a reference value exists.
            if ((!noCompareType && !noIgnoreValue))
            {
                stError = Strings.Error_VariableForTheCompareTypeAndTheIgnoreValueAreBothDefined;
                return false;
            }

            stError = null;
            return true;
        }
    }

    /// <summary>
    /// Records a test table that could not be processed: the path text as given, the resolved
    /// variable and the error text, all fixed at construction.
    /// </summary>
    internal class FailedTestTable
    {
        private readonly IVariable _variable;
        private readonly string _stVariable;
        private readonly string _error;

        public FailedTestTable(IVariable variable, string stVariable, string stError)
        {
            _variable = variable;
            _stVariable = stVariable;
            _error = stError;
        }

        public string VariablePath { get { return _stVariable; } }
        public IVariable Variable { get { return _variable; } }
        public string Error { get { return _error; } }
    }

    /// <summary>
    /// Records a signature whose test table type was rejected, together with the error text. Both
    /// values are fixed at construction.
    /// </summary>
    internal class FailedTestTableType
    {
        private readonly ISignature _signature;
        private readonly string _error;

        public FailedTestTableType(ISignature signature, string stError)
        {
            _signature = signature;
            _error = stError;
        }

        public ISignature Signature { get { return _signature; } }
        public string Error { get { return _error; } }
    }
}
