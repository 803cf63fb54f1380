// Missing vendor code (Aldario.Common.BaseTypeExtensions), written for part 130: the messages of an exception and its causes.
using System;
using System.Collections.Generic;

namespace Aldario.Common.BaseTypeExtensions
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The message of the exception followed by those of its inner exceptions, outermost
        /// first, joined with the separator.
        /// </summary>
        public static string GetFullMessage(this Exception exception, string separator)
        {
            var messages = new List<string>();
            for (Exception current = exception; current != null; current = current.InnerException)
                messages.Add(current.Message);
            return string.Join(separator, messages);
        }
    }
}
