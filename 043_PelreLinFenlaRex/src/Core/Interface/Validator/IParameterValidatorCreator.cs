/*
 * Creates a parameter validator for a validation target.
 */
namespace PelreLin.FenlaRex.Core.Interface.Validator
{
    public interface IParameterValidatorCreator
    {
        IParameterValidator Create(IValidationTarget validationTarget);
    }
}
