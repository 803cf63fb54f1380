// Written for this build (the family's missing code): marks a validator method with the identifier under which the config compiler runs it once per device.
using System;

namespace PelreLin.FenlaRex.ControlLib
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class ValidatorMethodAttribute : Attribute
    {
        public ValidatorMethodAttribute(ValidatorMethodIdentifier identifier)
        {
            Identifier = identifier;
        }

        public ValidatorMethodIdentifier Identifier { get; }
    }
}
