namespace PelreLin.FenlaRex.DeviceEditor.ASModules.ConfigurableComponent.ParameterProvider
{
    using System;
    using PELTELOR.ElreVia.Core.Entities;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.CommonUtilities;
    using PelreLin.FenlaRex.Core.Interface.Parameters.Entities;
    using PelreLin.FenlaRex.Core.Interface.Services.ParameterProviderService.ParameterPath;
    using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

    /// <summary>
    /// This is the FENLARIA connector parameter provider
    /// </summary>
    public class FENLARIAConnectorParameterProvider : ConnectorParameterProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FENLARIAConnectorParameterProvider" /> class.
        /// </summary>
        /// <param name="deviceObjectProvider">IDeviceObjectProvider </param>
        /// <param name="deviceObjectIdentifier">deviceObjectIdentifier </param>
        /// <param name="connectorId">connectorId </param>
        public FENLARIAConnectorParameterProvider(IDeviceObjectProvider deviceObjectProvider, string deviceObjectIdentifier, int connectorId)
          : base(deviceObjectProvider, deviceObjectIdentifier, connectorId, -1L, null)
        {
        }

        /// <summary>
        /// Remove Connector parameters
        /// </summary>
        /// <param name="lId">Long id </param>
        public void RemoveConnectorParameter(long lId)
        {
            // The connector is fetched for modification, so the removal acts on the editable
            // parameter set.
            IParameterSet2 newParams = this.GetConnector(this.ConnectorId, true).HostParameterSet as IParameterSet2;

            try
            {
                //// Remove the parameter if it exists.
                if (newParams.Contains(lId))
                {
                    newParams.RemoveParameter(lId);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message, null);
            }
        }

        /// <summary>
        /// Gets Connector
        /// </summary>
        /// <param name="bModify">bool to Modify or view </param>
        /// <returns>Connector</returns>
        public IConnector GetConnector(bool bModify)
        {
            return this.GetConnector(this.ConnectorId, bModify);
        }
    }
}
