/*
 * Carries results between states: Execute copies every variable collected on the owning state into
 * the next state's Variables, after whatever that state already holds.
 */
using PelreLin.FenlaRex.CommonUtilities.StateMachine;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class BRTransitionActivity : Activity
    {
        protected State _nextStep;
        public BRTransitionActivity(State owner, State nextStep) : base(owner)
        {
            _nextStep = nextStep;
        }

        public override void Execute()
        {
            _nextStep.Variables.AddRange(Owner.Variables);
        }
    }
}
