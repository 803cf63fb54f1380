/*
 * Once installed as a message filter, it drops keyed error reports about a lost device or gateway
 * connection and forwards every other keyed error unchanged.
 */
namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution.MessageServiceFilters
{
    internal class DisconnectMessageFilter : BaseMessageFilter
    {
        #region IMessageService impl
        /// <summary>
        /// Forwards through the IMessageService3 reference, which must be present.
        /// </summary>
        public override void Error( string stMessage, string stMessageKey, params object[] messageArguments )
        {
            //Ignore Messages about connection monitoring failures of target
            if( stMessageKey != "DeviceNotConnected"
                && stMessageKey != "GatewayNotConnected"
                && stMessageKey != "DeviceConnectionTerminated" )
                _baseMessageService3.Error( stMessage, stMessageKey, messageArguments );
        }
        #endregion
    }
}
