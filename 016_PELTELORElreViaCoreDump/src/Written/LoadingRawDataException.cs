// Written for this build: the error of the raw-data loader (the part is a fragment of the core dump plug-in).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>Raw data could not be read; the state tells why.</summary>
    internal class LoadingRawDataException : Exception
    {
        internal LoadingRawDataException(VarRefState varState, string stMessage) : base(stMessage)
        {
            VarState = varState;
        }

        internal VarRefState VarState { get; }
    }
}
