using System;
using System.Collections.Generic;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>The OPC UA information models installed on this computer.</summary>
    public interface IOpcUaInformationModelRepository
    {
        IEnumerable<InformationModelId> InstalledInformationModels { get; }

        event EventHandler InformationModelInstalled;

        event EventHandler InformationModelUninstalled;

        event EventHandler AliasChanged;
    }
}
