using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace ALDARIO.Combivis.Base.Scope.V2
{
    /// <summary>
    /// Versioned scope object offering read-only views of display, channel and general settings.
    /// </summary>
    public interface IScopeObject : IObject
    {
        // Settings concerning the display of the scope
        IScopeDisplaySettings DisplaySettings { get; }

        // Settings what channels are presented and/ or recorded
        IReadOnlyList<IScopeChannelInformation> ChannelInformation { get; }

        // General settings like title, descripiton, offline, online etc.
        IScopeGeneralSettings GeneralSettings { get; }
    }
}
