// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: the texts of the result codes.
using System.Collections.Generic;

namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>The text of a result code of a request (the codes the communication of part 086 gives).</summary>
    public static class CommErrorCodeHelper
    {
        static readonly Dictionary<int, string> s_texts = new Dictionary<int, string>
        {
            { 0, "No error" },
            { 3, "The value cannot be converted for the service" },
            { 7, "The service is not supported" },
            { -10, "The device did not answer in time" },
            { -100, "No channel is open for the device" },
            { -104, "Invalid data in the request" },
            { -105, "Invalid answer of the device" },
            { -108, "The channel is locked by another client" },
            { -109, "The port is not accessible" },
            { -200, "Unspecified communication error" },
        };

        /// <summary>The text of the code; an unknown code gives "Error" and the code.</summary>
        public static string GetErrorString(int errorCode)
        {
            string text;
            return s_texts.TryGetValue(errorCode, out text) ? text : "Error " + errorCode;
        }
    }
}
