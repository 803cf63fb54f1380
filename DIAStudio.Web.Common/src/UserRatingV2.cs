// Missing vendor code (DIAStudio.Web.Common), written for this build: a user's score on one rating criterion.
using Newtonsoft.Json;

namespace DIAStudio.Web.Common
{
    /// <summary>The score and comment a user gives on one criterion (as the web service of this build takes it).</summary>
    public class UserRatingV2
    {
        [JsonProperty("rating")]
        public int Rating { get; set; }

        [JsonProperty("parameterId")]
        public int ParameterId { get; set; }

        [JsonProperty("appId")]
        public int AppId { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("appVersion")]
        public string AppVersion { get; set; }

        [JsonProperty("comments")]
        public string Comments { get; set; }
    }
}
