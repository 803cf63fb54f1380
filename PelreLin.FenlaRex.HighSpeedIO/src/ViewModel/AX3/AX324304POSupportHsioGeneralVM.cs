// Written for this build (part 056's own missing code): the general page's view model of the AX3 controllers that
// have pulse outputs without an SSI encoder (its view, AX324304POSupportHSIOGeneralView, creates it).
namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class AX324304POSupportHsioGeneralVM : AX3HsioGeneralVM
    {
        internal AX324304POSupportHsioGeneralVM(IHighSpeedIOConfig highSpeedIoObject, IConnectorContext connectorContext, IEventMessenger eventMessenger)
            : base(highSpeedIoObject, connectorContext, eventMessenger)
        {
        }

        /// <summary>
        /// These models support the pulse-output axes whatever their SSI pins (the AX3 page ties them to the SSI pins).
        /// </summary>
        public override bool PoAxisSupported
        {
            get { return true; }
        }
    }
}
