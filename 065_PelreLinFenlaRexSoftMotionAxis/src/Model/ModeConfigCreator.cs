/*
 * Decides which mode configuration an axis gets. Create returns a PUModeConfig built from the
 * stored connector context and device object identifier, but only when the context is not null and
 * the device's identification id matches one of the two AX5PU axis ids. In every other case it
 * returns null.
 */
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.Model
{
    public class ModeConfigCreator
    {
        private readonly IConnectorContext _connectorContext;
        private readonly string _devObjIdentifier;

        public ModeConfigCreator(IConnectorContext connectorContext, string devObjIdentifier)
        {
            _connectorContext = connectorContext;
            _devObjIdentifier = devObjIdentifier;
        }

        public IModeConfig Create()
        {
            if (_connectorContext == null)
                return null;

            if (!IsAX5PU())
                return null;

            return new PUModeConfig(_connectorContext, _devObjIdentifier);
        }

        /// <summary>
        /// The comparison ignores case, so an id that differs only in letter case still counts as
        /// AX5PU.
        /// </summary>
        private bool IsAX5PU()
        {
            var devId = _connectorContext.GetDevice(false).DeviceIdentification.Id;
            return devId.Equals(Constants.ASDA_AX5PU_NPN_AXIS_ID, System.StringComparison.InvariantCultureIgnoreCase)
                || devId.Equals(Constants.ASDA_AX5PU_PNP_AXIS_ID, System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
