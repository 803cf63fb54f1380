// Missing vendor code (namespace NetExtensions: the extension-method form of the contract checks that 013's files call
// as `arg.RequireArgNotNull("name")`), written for this build; not the vendor's own file. Compiled into 013_CodeBase.
using System;

namespace NetExtensions
{
    /// <summary>Contract checks called on the argument itself.</summary>
    public static class ContractExtension
    {
        /// <summary>Throws <see cref="ArgumentNullException"/> when <paramref name="arg"/> is null; else gives it back.</summary>
        public static TObject RequireArgNotNull<TObject>(this TObject arg, string paramName)
          where TObject : class
        {
            return Contracts.RequireArgNotNull(arg, paramName);
        }
    }
}
