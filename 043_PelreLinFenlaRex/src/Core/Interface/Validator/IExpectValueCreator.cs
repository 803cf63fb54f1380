/*
 * Builds an expected value from a key-value dictionary and a context.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface.Validator
{
    public interface IExpectValueCreator
    {
        IExpectValue Create(Dictionary<string, object> expectVal, object context);
    }
}
