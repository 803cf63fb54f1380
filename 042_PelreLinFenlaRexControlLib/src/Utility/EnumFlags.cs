// Written for this build (the family's missing code): a flags value of an enum held for a view model, as 034's variable
// import dialog uses it (made from the initial flags, read back through Value).
using System;

namespace PelreLin.FenlaRex.ControlLib.Utility
{
    public class EnumFlags<T> where T : struct, Enum
    {
        public EnumFlags(T value)
        {
            Value = value;
        }

        /// <summary>The flags as they are now.</summary>
        public T Value { get; set; }
    }
}
