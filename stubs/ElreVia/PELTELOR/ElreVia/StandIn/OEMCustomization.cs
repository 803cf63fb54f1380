// Stand-in of the host (IDE core) type OEMCustomization: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The customization values of the stand-in host. The stand-in is installed without a vendor
    /// customization, so it holds no values.
    /// </summary>
    internal class OEMCustomization : IOEMCustomization
    {
        public bool HasValue(string stCategory, string stKey)
        {
            return false;
        }

        public string GetStringValue(string stCategory, string stKey)
        {
            throw new ArgumentException(string.Format("No customization value {0}/{1}.", stCategory, stKey));
        }
    }
}
