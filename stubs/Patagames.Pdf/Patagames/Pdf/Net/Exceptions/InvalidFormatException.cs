// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
using System;

namespace Patagames.Pdf.Net.Exceptions
{
    /// <summary>
    /// The file is no PDF, or one the stand-in can't read (for example an encrypted one).
    /// </summary>
    public class InvalidFormatException : Exception
    {
        public InvalidFormatException(string message) : base(message)
        {
        }
    }
}
