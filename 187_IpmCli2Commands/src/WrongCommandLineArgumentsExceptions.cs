/*
 * An ApplicationException subclass whose only constructor hands its message to the base class.
 */
using System;

namespace IpmCli2.Commands
{
    public class WrongCommandLineArgumentsExceptions:ApplicationException
    {
        public WrongCommandLineArgumentsExceptions(string message)
            :base(message)
        {

        }
    }
}
