using PELTELOR.ElreVia.DeviceObject;
using System.Linq;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    /// <summary>
    /// A class that provides all coincident output function operation
    /// </summary>
    public class CoincidentOutput : IntComponent
    {
		#region Constants
		private const int CONNECTOR_ID = 0;
        private const int PARAMETER_ID = 0x0A;
        #endregion
		
        #region Constructors
        /// <summary>
        /// Initialize class CoincidentOutput
        /// </summary>
        /// <param name="devObjProvider">An object which implements IDeviceObjectProvider interface</param>
        /// <param name="devObjIdentifier">the one which can mapping to the connector name in XML</param>
        /// <param name="groupId">the group of the physical output channels</param>
        /// <param name="parent">A logical function which DeviceBasedLogicalFunction is supported</param>
        public CoincidentOutput(IDeviceObjectProvider devObjProvider, string devObjIdentifier, int groupId, DeviceBasedLogicalFunction parent)
            : base(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, PARAMETER_ID))
        {
            _parent = parent;
            // -1 means no output pin is selected yet.
            _value = -1;
            _groupId = groupId;
        }
        #endregion

        public override void OnChanged(int newValue, int oriValue, bool isCommitted)
        {
            var logicChannel = _parent.LogicalChannels.FirstOrDefault();
            if( logicChannel == null)
            {
                return;
            }
            // The selected value is the output pin number looked up within this function's output
            // group; unlike the external trigger, no reload event is raised.
            var newPhysicalChannel = _parent.GetPhysicalChannel(IOType.Output, _groupId, newValue);
            logicChannel.UpdateBinding(newPhysicalChannel);
        }
        #region Members
        protected DeviceBasedLogicalFunction _parent;
        private readonly int _groupId;
        #endregion
    }
}
