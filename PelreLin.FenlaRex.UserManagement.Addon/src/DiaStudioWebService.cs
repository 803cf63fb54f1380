// Missing code of part 070 (PelreLin.FenlaRex.UserManagement.Addon), written for this build and compiled into 070:
// the web service of the add-on (launch statistics), over the product's web service client.
using System;
using System.Threading.Tasks;
using PelreLin.DranoVel.Web.Service;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.UserManagement.Addon
{
    /// <summary>Sends the launch event of the program; a service that can't be reached is logged, not shown.</summary>
    public class DiaStudioWebService : IDiaStudioWebService
    {
        /// <summary>The product's application id at the web service (as the rating dialog sends it).</summary>
        const int APP_ID = 4;

        public async Task<bool> SendLaunchEventAsync()
        {
            try
            {
                return await new LaunchStatistics().SendLaunchEventAsync(APP_ID, GetType().Assembly.GetName().Version.ToString(4));
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
                return false;
            }
        }
    }
}
