// Missing vendor code (PelreLin.DranoVel.Web.Service), written for this build: the client of the rating web service.
// The vendor's routes are not in the repository; this build's are GET {address}rating/parameters and POST {address}rating/submit.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using DIAStudio.Web.Common;
using Newtonsoft.Json;

namespace PelreLin.DranoVel.Web.Service
{
    /// <summary>
    /// Reads the rating criteria of an application and submits a user's scores. The address of the service is
    /// the setting DRANOVEL_WEB_SERVICE_URL (an environment variable), else the loopback address below.
    /// </summary>
    public class Rating
    {
        public const string ADDRESS_SETTING = "DRANOVEL_WEB_SERVICE_URL";
        const string DEFAULT_ADDRESS = "http://localhost:5080/";

        static readonly HttpClient s_client = new HttpClient();

        internal static Uri ServiceAddress
        {
            get
            {
                string address = Environment.GetEnvironmentVariable(ADDRESS_SETTING);
                address = string.IsNullOrEmpty(address) ? DEFAULT_ADDRESS : address;
                return new Uri(address.EndsWith("/") ? address : address + "/");
            }
        }

        /// <summary>The criteria of the application version in the language; throws when the service can't be reached or refuses.</summary>
        public async Task<IList<RatingParameterV2>> GetRatingParameterV2(int appId, string appVersion, string language)
        {
            var uri = new Uri(ServiceAddress, string.Format("rating/parameters?appId={0}&version={1}&language={2}",
                appId, Uri.EscapeDataString(appVersion), Uri.EscapeDataString(language)));
            using (HttpResponseMessage response = await s_client.GetAsync(uri).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return JsonConvert.DeserializeObject<List<RatingParameterV2>>(json) ?? new List<RatingParameterV2>();
            }
        }

        /// <summary>Whether the service took the scores; throws when it can't be reached.</summary>
        public async Task<bool> SubmitUserRatingV2(IList<UserRatingV2> ratings)
        {
            var content = new StringContent(JsonConvert.SerializeObject(ratings), Encoding.UTF8, "application/json");
            using (HttpResponseMessage response = await s_client.PostAsync(new Uri(ServiceAddress, "rating/submit"), content).ConfigureAwait(false))
            {
                return response.IsSuccessStatusCode;
            }
        }
    }
}
