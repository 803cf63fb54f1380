/*
 * Builds a validation target from a key-value dictionary and a context.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface.Validator
{
    public interface IValidationTargetCreator
    {
        IValidationTarget Create(Dictionary<string, object> validationTarget, object context);
    }
}
