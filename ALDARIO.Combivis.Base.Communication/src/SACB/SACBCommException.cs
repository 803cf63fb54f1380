// Missing vendor code (ALDARIO.Combivis.Base.Communication.SACB), written for part 086: a failed SACB transfer.
using System;

namespace ALDARIO.Combivis.Base.Communication.SACB
{
    /// <summary>An SACB transfer failed: either a request of the protocol (its result code) or the device's acknowledge (the SACB error code).</summary>
    public class SACBCommException : Exception
    {
        public SACBCommException(int commErrorCode, int sacbErrorCode, string message)
            : base(message)
        {
            CommErrorCode = commErrorCode;
            SACBErrorCode = sacbErrorCode;
        }

        /// <summary>The result code of the failed request (0: the requests succeeded).</summary>
        public int CommErrorCode { get; }

        /// <summary>The device's acknowledge (0: none failed).</summary>
        public int SACBErrorCode { get; }
    }
}
