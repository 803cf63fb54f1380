/*
 * Checks an attribute placed on a variable whose user-defined type name must end with a configured
 * enum name. The checks run in a fixed order: first whether a value is present, following the
 * ValueRequired setting, then the scope, then the variable's type. The first failing check sets
 * error and returns false.
 */
using PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;

// ReSharper disable ArrangeAccessorOwnerBody
// ReSharper disable InconsistentNaming
// ReSharper disable CheckNamespace

namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.LanguageModel.Attributes
{
    internal class EnumVariableAttribute : CheckedAttribute
    {
        /// <summary>
        /// These suffixes are passed as stEnumName by the attribute holders. The type name is
        /// matched against them by suffix, ignoring case.
        /// </summary>
        public static readonly string CHECKTYPE = "CHECKTYPE";
        public static readonly string BOOLASSIGN = "BOOLASSIGN";
        public static readonly string DURATION = "DURATION";
        public static readonly string FAILUREMODE = "FAILUREMODE";

        private readonly ValueRequired _ValueRequired;
        private readonly string _enumName;

        public EnumVariableAttribute(string stName, string stDescription, ValueRequired valueRequired, string stEnumName, System.Version version = null)
            : base(stName, stDescription, AttributeScope.Variable, version)
        {
            _ValueRequired = valueRequired;
            _enumName = stEnumName;
        }

        public override bool CheckValue(string value, AttributeScope scope, ISignature signature, IVariable variable, out string error)
        {
            // Only Yes and No are checked here. Any other ValueRequired member, such as Optional,
            // skips the value check.
            switch (_ValueRequired)
            {
                case ValueRequired.Yes:
                    if (string.IsNullOrEmpty(value))
                    {
                        error = string.Format(Strings.Error_TheAttribute0RequiresAValue, Name);
                        return false;
                    }
                    break;
                case ValueRequired.No:
                    if (!string.IsNullOrEmpty(value))
                    {
                        error = string.Format(Strings.Error_TheAttribute0DoesNotRequireAValue, Name);
                        return false;
                    }
                    break;
            }

            // Scope is checked after the value, so a wrong value is reported before a wrong scope.
            if (scope != AttributeScope.Variable)
            {
                error = string.Format(Strings.Error_TheAttribute0IsOnlyAllowedForVariables, Name);
                return false;
            }
            // With Variable scope the caller is expected to supply the variable, because its type
            // is read next.
            System.Diagnostics.Trace.Assert(variable != null);
            var udtype = variable.Type as IUserdefType2;
            // The match compares the end of the name, ignoring case. A type whose name expression
            // renders as MyLib.CheckType passes for CHECKTYPE. A type that is not user-defined,
            // such as INT, gives a null cast and fails.
            if (udtype == null || !udtype.NameExpression.ToString().EndsWith(_enumName, System.StringComparison.InvariantCultureIgnoreCase))
            {
                error = string.Format(Strings.Error_TheVariableWithTheAttribute0MustBeAnEnumerableOfThe, Name, _enumName);
                return false;
            }

            // error is an out parameter, so the success path must also assign it.
            error = null;
            return true;

        }
    }
}
