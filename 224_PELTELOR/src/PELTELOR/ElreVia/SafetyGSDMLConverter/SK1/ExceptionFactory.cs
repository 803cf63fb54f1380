// The converter's exceptions and their factory (not shipped with the part): written for this build.
using System;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    /// <summary>Creates the exceptions the converter throws; Assert fails with an internal error.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class ExceptionFactory
    {
        internal static GSDMLConverterArgException CreateArgEx()
        {
            return new GSDMLConverterArgException();
        }

        internal static GSDMLConverterAppException CreateAppEx(ErrorID errorID)
        {
            return new GSDMLConverterAppException(errorID);
        }

        internal static void Assert(bool bCondition)
        {
            if (!bCondition)
            {
                throw new GSDMLConverterInternalErrorException();
            }
        }
    }

    /// <summary>An argument given to the converter is not valid.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class GSDMLConverterArgException : ArgumentException
    {
        public GSDMLConverterArgException()
            : base("An argument of the GSDML safety converter is not valid.")
        {
        }
    }

    /// <summary>The submodule's description can't be converted; <see cref="ErrorID"/> tells why.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class GSDMLConverterAppException : ApplicationException
    {
        public GSDMLConverterAppException(ErrorID errorID)
            : base(string.Format("The GSDML safety converter failed: {0} ({1}).", errorID, (uint)errorID))
        {
            ErrorID = errorID;
        }

        public ErrorID ErrorID { get; private set; }
    }

    /// <summary>A check inside the converter failed.</summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class GSDMLConverterInternalErrorException : Exception
    {
        public GSDMLConverterInternalErrorException()
            : base(string.Format("Internal error of the GSDML safety converter ({0}).", ErrorID.InternalError))
        {
        }
    }
}
