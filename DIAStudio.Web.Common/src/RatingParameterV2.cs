// Missing vendor code (DIAStudio.Web.Common), written for this build: one rating criterion the web service asks about.
using Newtonsoft.Json;

namespace DIAStudio.Web.Common
{
    /// <summary>A criterion the user rates the product on (as the web service of this build sends it).</summary>
    public class RatingParameterV2
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
