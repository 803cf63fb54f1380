// The converter's exceptions and their factory (not shipped with the part): written for this build.
using System;

namespace PELTELOR.ElreVia.Safety.GSDConverter
{
    /// <summary>Checks inside the converter; a failed check is an internal error.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class ExceptionFactory
    {
        internal static void Assert(bool bCondition)
        {
            if (!bCondition)
            {
                throw new GSDConverterInternalErrorException();
            }
        }

        internal static void Assert(object obj)
        {
            Assert(obj != null);
        }
    }

    /// <summary>An argument given to the converter is not valid.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class GSDConverterArgException : ArgumentException
    {
        public GSDConverterArgException(string stParamName)
            : base("An argument of the GSD safety converter is not valid.", stParamName)
        {
        }
    }

    /// <summary>The GSD data can't be converted; <see cref="ErrorID"/> tells why.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class GSDConverterAppException : ApplicationException
    {
        public GSDConverterAppException(ErrorID errorID)
            : base(string.Format("The GSD safety converter failed: {0} ({1}).", errorID, (uint)errorID))
        {
            ErrorID = errorID;
        }

        public ErrorID ErrorID { get; private set; }
    }

    /// <summary>A check inside the converter failed.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class GSDConverterInternalErrorException : Exception
    {
        public GSDConverterInternalErrorException()
            : base("Internal error of the GSD safety converter.")
        {
        }
    }
}
