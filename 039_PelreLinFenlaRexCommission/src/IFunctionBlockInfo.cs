/*
 * Describes cloneable function block text: placeholder, type, initializer, after-read-inputs text
 * and a computed complex type.
 */
using System;

namespace PelreLin.FenlaRex.Commission
{
    public interface IFunctionBlockInfo : ICloneable
    {
        string Placeholder { get; }

        string FbType { get; }

        string Initializer { get; }

        string AfterReadInputs { get; }

        string GetComplexType();
    }
}
