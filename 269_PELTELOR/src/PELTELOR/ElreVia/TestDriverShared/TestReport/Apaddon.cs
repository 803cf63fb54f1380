using System;
using System.Runtime.Serialization;

namespace PELTELOR.ElreVia.TestDriverShared.TestReport
{
    /// <summary>
    /// Object of "ApaddonActive" - active by apaddon - and sub-object "sdk"
    /// </summary>
    [DataContract]
    class ApaddonActive
    {
        private ApaddonSdk _sdk;

        /// <summary>
        /// Without an explicit Name, DataMember uses the member name as the JSON key, so these
        /// names must match the file's keys exactly.
        /// </summary>
        [DataMember]
        public ApaddonSdk sdk { get => _sdk; set => _sdk = value; }

    }

    /// <summary>
    /// Object of "ApaddonActive"-Subobject "sdk" - SDK version of active apaddon
    /// </summary>
    [DataContract]
    public class ApaddonSdk
    {
        /// <summary>
        /// A key missing from the file leaves its field null.
        /// </summary>
        [DataMember]
        public string build;
        [DataMember]
        public string platform;
        [DataMember]
        public string version;
        [DataMember]
        public string build_type;
    }
}
