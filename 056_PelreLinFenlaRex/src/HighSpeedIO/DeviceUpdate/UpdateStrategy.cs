/*
 * Decides whether a logical function on the old device can be carried over to a function on the
 * new device. UpdateStrategyBase accepts a pair only when both functions can be enabled and share
 * a function type. Each derived strategy adds one more test and is reached through a shared
 * Instance created on first use. ChannelMatchUpdateStrategy has priority 1 and
 * PhysicalPinMatchUpdateStrategy has priority 0; this code only stores the priority.
 */
using System.Linq;
using PelreLin.FenlaRex.HighSpeedIO.Model; using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;

namespace PelreLin.FenlaRex.HighSpeedIO.DeviceUpdate
{
    // (This file's copy of 055's IUpdateStrategy, which it declared here, is left out: the strategies implement 055's.)
    class UpdateStrategyBase : IUpdateStrategy
    {
        public int Priority { get; private set; }

        public UpdateStrategyBase(int priority)
        {
            Priority = priority;
        }

        public virtual bool CanUpdate(ILogicalFunction source, ILogicalFunction target)
        {
            if (!source.CanEnable || !target.CanEnable) return false;
            if (source.FunctionType != target.FunctionType) return false;
            return true;
        }
    }

    class ChannelMatchUpdateStrategy : UpdateStrategyBase
    {
        /// <summary>
        /// Created on first access and reused afterwards; the protected constructor means only this
        /// class and derived classes can create instances.
        /// </summary>
        private static IUpdateStrategy _instance = null;
        public static IUpdateStrategy Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ChannelMatchUpdateStrategy();
                }
                return _instance;
            }
        }

        protected ChannelMatchUpdateStrategy() : base(1) { }

        public override bool CanUpdate(ILogicalFunction source, ILogicalFunction target)
        {
            if (!base.CanUpdate(source, target)) return false;
            // Beyond the base checks, both functions must sit on the same channel id.
            return source.ChannelId == target.ChannelId;
        }
    }

    class PhysicalPinMatchUpdateStrategy: UpdateStrategyBase
    {
        private static IUpdateStrategy _instance = null;
        public static IUpdateStrategy Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PhysicalPinMatchUpdateStrategy();
                }
                return _instance;
            }
        }

        protected PhysicalPinMatchUpdateStrategy() : base(0) { }

        public override bool CanUpdate(ILogicalFunction source, ILogicalFunction target)
        {
            if (!base.CanUpdate(source, target)) return false;
            // Requires an equal channel count and every target channel name to appear in the
            // source. For example, source {A, B} against target {B, A} passes, while target {A, C}
            // fails on C.
            if (source.LogicalChannels.Count != target.LogicalChannels.Count) return false;

            var totalLogicalChannNames = target.LogicalChannels.Select(chann => chann.Name);
            var srcLogicalChannNames = source.LogicalChannels.Select(chann => chann.Name);
            if (totalLogicalChannNames.Any(name => !srcLogicalChannNames.Contains(name))) return false;

            return true;
        }
    }    
}
