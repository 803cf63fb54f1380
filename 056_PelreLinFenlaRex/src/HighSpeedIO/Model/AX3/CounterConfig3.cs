/*
 * Describes a counter function whose external-trigger support depends on its channel. Channel ids
 * 2 and 5 report no external trigger, and every other id reports one. Triggering through an OC
 * output is never supported.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class CounterConfig3 : Counter
    {
        #region Constructors

        public CounterConfig3(string functionIdentifier, IHighSpeedIOConfig hsioCfg) : base(functionIdentifier, hsioCfg)
        {
            // Cleared so the inherited OC-trigger setting starts unset, consistent with
            // SupportExtTriggerUseOC always returning false.
            _externalTriggerUseOc = null;
        }
        #endregion

        #region Fields

        private static readonly int CHANEL_ID_TWO = 2;
        private static readonly int CHANEL_ID_FIVE = 5;

        #endregion

        #region Properties

        public override bool SupportExternalTrigger
        {
            get
            {
                //已被硬件OC通道占用 cannot support external trigger
                if (_channelId == CHANEL_ID_TWO
                    || _channelId == CHANEL_ID_FIVE)
                {
                    return false;
                }
                return true;
            }
        }

        public override bool SupportExtTriggerUseOC
        {
            get { return false; }
        }
        #endregion

    }
}
