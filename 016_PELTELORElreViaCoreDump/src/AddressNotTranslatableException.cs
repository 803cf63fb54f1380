using System;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// The exception that is thrown, when an error while the evaluation of a value/variable occurred
	/// </summary>
    internal sealed class AddressNotTranslatableException : ApplicationException
    {
        internal AddressNotTranslatableException(string message)
            : base(message)
        {
        }
    }
}
