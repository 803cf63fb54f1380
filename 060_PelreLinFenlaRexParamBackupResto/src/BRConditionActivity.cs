/*
 * A state-machine condition whose Execute result is whatever the assignable Action returns for the
 * owning state; Action must be set first.
 */
using System;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;
namespace PelreLin.FenlaRex.ParamBackupRestore
{
    public class BRConditionActivity : ActivityWithParameter<bool>
    {
        public BRConditionActivity(State owner) : base(owner)
        {
        }

        public override bool Execute()
        {
            return Action(Owner);
        }

        public Func<State, bool> Action { get; set; }
    }
}
