using System;
using System.Collections.Generic;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>Picks one version of an add-on among those found for it; null leaves it to the installer (the newest).</summary>
    public delegate IAddOnInformation AddOnVersionSelector(Guid addOnId, IEnumerable<IAddOnInformation> candidates);
}
