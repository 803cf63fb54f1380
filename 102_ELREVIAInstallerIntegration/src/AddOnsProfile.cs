/*
 * Holds a list of add-ons, each with a name, id and version, shaped for Newtonsoft.Json so that
 * the version is written as a plain string.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ELREVIA.InstallerIntegration
{
    public class AddOnsProfile
    {
        public List<AddOn> AddOns { get; set; }

        public class AddOn
        {
            public string Name{ get; set; }
            public Guid Id{ get; set; }

            [JsonIgnore]
            public Version Version
            {
                // Throws if the stored string is null or malformed.
                get { return Version.Parse(_Version); }
                set { _Version = value != null ? value.ToString() : null; }
            }
            [JsonProperty("Version")]
            public string _Version { get; set; }
        }
    }
}
