/*
 * Builds the validator for one rule from its IValidationTarget. Create returns null for a null
 * target. Otherwise the expect-value flags are checked in a fixed order, range then enum, boolean
 * and string, and the first flag set decides. A range rule is dispatched again on its data type,
 * which maps several type names onto one numeric validator and also routes BOOL and STRING. Any
 * other type, or a target with no flag set, yields null.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.Core.Interface.Validator;

namespace PelreLin.FenlaRex.Core.Validator
{
    [TypeGuid("{05E4DA31-A335-4471-87B3-3720CA699725}")]
    internal class ParameterValidatorCreator : IParameterValidatorCreator
    {
        /// <summary>
        /// Shared instance, created on the first read of Instance and reused after that.
        /// </summary>
        private static IParameterValidatorCreator _instance;

        internal static IParameterValidatorCreator Instance
        {
            get { return _instance = _instance ?? new ParameterValidatorCreator(); }
        }

        /// <summary>
        /// The target's ExpectValue must be set, because CreateByType reads it without a null
        /// check.
        /// </summary>
        public IParameterValidator Create(IValidationTarget validationTarget)
        {
            if (validationTarget == null)
                return null;

            return CreateByType(validationTarget);
        }

        protected IParameterValidator CreateParameterValidator4RangeType(IValidationTarget validationTarget)
        {
            // DataType keeps the default TypeClass value when the range JSON has no valid
            // data_type. Such a rule goes to whichever case matches that default, or gets null.
            switch (validationTarget.ExpectValue.DataType)
            {
                // A range rule typed BOOL ignores Max and Min and compares against ExpectBool.
                // ExpectBool must then hold parseable text, or the constructor throws.
                case TypeClass.T_BOOL:
                    return new BoolParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.ExpectBool);
                // Names with the same storage share one validator. WORD/UINT, UDINT/DWORD and
                // ULINT/LWORD are paired the same way below.
                case TypeClass.T_BYTE:
                case TypeClass.T_USINT:
                    return new ByteParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.Max, validationTarget.ExpectValue.Min);
                case TypeClass.T_SINT:
                    return new SIntParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.Max, validationTarget.ExpectValue.Min);
                case TypeClass.T_WORD:
                case TypeClass.T_UINT:
                    return new UIntParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.Max, validationTarget.ExpectValue.Min);
                case TypeClass.T_INT:
                    return new IntParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.Max, validationTarget.ExpectValue.Min);
                case TypeClass.T_DINT:
                    // This passes the rule's own Max and Min, so a missing bound becomes 0 and not
                    // the full Int32 limit.
                    return new DIntParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.Max, validationTarget.ExpectValue.Min);
                case TypeClass.T_UDINT:
                case TypeClass.T_DWORD:
                    return new UDIntParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.Max, validationTarget.ExpectValue.Min);
                case TypeClass.T_LINT:
                    return new LINTParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.Max, validationTarget.ExpectValue.Min);
                case TypeClass.T_ULINT:
                case TypeClass.T_LWORD:
                    return new ULINTParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.Max, validationTarget.ExpectValue.Min);
                case TypeClass.T_REAL:
                    return new RealParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.Max, validationTarget.ExpectValue.Min);
                case TypeClass.T_LREAL:
                    return new LRealParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.Max, validationTarget.ExpectValue.Min);
                // STRING ignores the bounds and matches against ExpectStrings.
                case TypeClass.T_STRING:
                    return new StringParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.ExpectStrings);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Order matters here. A rule with both range and enum keys gets only a range validator,
        /// and its enum list is never used.
        /// </summary>
        protected IParameterValidator CreateByType(IValidationTarget validationTarget)
        {
            if (validationTarget.ExpectValue.IsRange)
            {
                return CreateParameterValidator4RangeType(validationTarget);
            }

            if (validationTarget.ExpectValue.IsEnum)
            {
                return new EnumParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.EnumValues);
            }

            if (validationTarget.ExpectValue.IsBoolean)
            {
                // Throws when ExpectBool cannot be parsed as true, false, 0 or 1.
                return new BoolParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.ExpectBool);
            }

            // Reached only when no range, enum or boolean key was present.
            if (validationTarget.ExpectValue.IsString)
            {
                return new StringParameterValidator(validationTarget.ConnectorId, validationTarget.ParameterId, validationTarget.ComponentPath, validationTarget.ExpectValue.ExpectStrings);
            }

            return null;
        }
    }
}
