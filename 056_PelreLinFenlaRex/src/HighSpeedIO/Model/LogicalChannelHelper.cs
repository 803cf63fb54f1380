/*
 * Sorts logical channel types into function families: counters, encoder counters, mode-controlled
 * counters, Po axes with their outputs and inputs, timers, interrupts, SSI, capture and compare.
 * Each family has two overloads. The channel overload throws ArgumentNullException on null and
 * then defers to the type overload. The counter and Po families check membership in static arrays,
 * while the remaining families compare against fixed LogicalChannelType members.
 */
using System;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
	internal static partial class LogicalChannelHelper
    {
        /// <summary>
        /// These are the lookup tables the membership checks search. Each one must hold an array
        /// before its check runs, because Enumerable.Contains throws on a null source.
        /// </summary>
        private static LogicalChannelType[] CounterChannels;
        private static LogicalChannelType[] ModeControlledCounters;
        private static LogicalChannelType[] EncoderCounterChannels;

        /// <summary>
        /// Po tables: PoAxis lists the axis types, while PoOutputs and PoInputs list the types
        /// checked by IsPoAxisOutput and IsPoAxisInput.
        /// </summary>
        private static LogicalChannelType[] PoAxis;
        private static LogicalChannelType[] PoOutputs;
        private static LogicalChannelType[] PoInputs;

        internal static bool IsCounter(ILogicalChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            return IsCounter(channel.Type);
        }

        internal static bool IsCounter(LogicalChannelType type)
        {
            // A type counts as a counter only when it is listed in CounterChannels. Whether the
            // encoder and mode-controlled families overlap with it depends on what those arrays
            // hold.
            return CounterChannels.Contains(type);
        }

        internal static bool IsEncoderCounter(ILogicalChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            return IsEncoderCounter(channel.Type);
        }

        internal static bool IsEncoderCounter(LogicalChannelType type)
        {
            return EncoderCounterChannels.Contains(type);
        }

        internal static bool IsModeControlledCounter(ILogicalChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            return IsModeControlledCounter(channel.Type);
        }

        internal static bool IsModeControlledCounter(LogicalChannelType type)
        {
            return ModeControlledCounters.Contains(type);
        }

        internal static bool IsPoAxis(ILogicalChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            return IsPoAxis(channel.Type);
        }

        internal static bool IsPoAxis(LogicalChannelType type)
        {
            // Only PoAxis is searched here. PoOutputs and PoInputs are checked separately by the
            // two methods below.
            return PoAxis.Contains(type);
        }

        internal static bool IsPoAxisOutput(ILogicalChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            return IsPoAxisOutput(channel.Type);
        }

        internal static bool IsPoAxisOutput(LogicalChannelType type)
        {
            return PoOutputs.Contains(type);
        }

        internal static bool IsPoAxisInput(ILogicalChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            return IsPoAxisInput(channel.Type);
        }

        internal static bool IsPoAxisInput(LogicalChannelType type)
        {
            return PoInputs.Contains(type);
        }

        internal static bool IsTimer(ILogicalChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            return IsTimer(channel.Type);
        }

        internal static bool IsTimer(LogicalChannelType type)
        {
            // Matches only LogicalChannelType.Timer; no array is involved.
            return type == LogicalChannelType.Timer;
        }

        internal static bool IsInterrupt(ILogicalChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            return IsInterrupt(channel.Type);
        }

        internal static bool IsInterrupt(LogicalChannelType type)
        {
            // Matches only LogicalChannelType.Interrupt.
            return type == LogicalChannelType.Interrupt;
        }

        internal static bool IsSsi(ILogicalChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            return IsSsi(channel.Type);
        }

        internal static bool IsSsi(LogicalChannelType type)
        {
            // Both the clock and the data type count as SSI, so either half of an SSI pair passes.
            return type == LogicalChannelType.SSI_Clock
                    || type == LogicalChannelType.SSI_Data;
        }

        internal static bool IsCapture(ILogicalChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            return IsCapture(channel.Type);
        }

        internal static bool IsCapture(LogicalChannelType type)
        {
            // Matches only LogicalChannelType.Capture.
            return type == LogicalChannelType.Capture;
        }

        internal static bool IsCompare(ILogicalChannel channel)
        {
            if (channel == null)
                throw new ArgumentNullException("channel");

            return IsCompare(channel.Type);
        }

        internal static bool IsCompare(LogicalChannelType type)
        {
            // Matches only LogicalChannelType.Compare.
            return type == LogicalChannelType.Compare;
        }
    }
}
