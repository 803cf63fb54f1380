// Missing vendor code (PelreLin.DranoVel.Web.Service), written for this build: the launch statistics of the product's web service.
// The vendor's route is not in the repository; this build's is POST {address}statistics/launch.
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace PelreLin.DranoVel.Web.Service
{
    /// <summary>Tells the web service (at the address of <see cref="Rating"/>) that an application was started.</summary>
    public class LaunchStatistics
    {
        static readonly HttpClient s_client = new HttpClient();

        /// <summary>Whether the service took the launch event; throws when it can't be reached.</summary>
        public async Task<bool> SendLaunchEventAsync(int appId, string appVersion)
        {
            var content = new StringContent(JsonConvert.SerializeObject(new { appId, appVersion }), Encoding.UTF8, "application/json");
            using (HttpResponseMessage response = await s_client.PostAsync(new System.Uri(Rating.ServiceAddress, "statistics/launch"), content).ConfigureAwait(false))
            {
                return response.IsSuccessStatusCode;
            }
        }
    }
}
