// Written for this build: the PROFINET IO plug-in's IRT data of one station as its IRT records take it (the format the planning
// output is mapped to): the port delays, the frames and the red periods.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
    internal class IRTOutputData
    {
        public string StationName;
        public ushort SlotNumber;
        public ushort SubSlotNumber;
        public IRTGlobalData GlobalIRTData;
        public List<IRTFrameData> FrameData;
        public IRTBeginEndData BeginEndData;
    }

    /// <summary>The ports of the station with their delays.</summary>
    internal class IRTGlobalData
    {
        public uint NumberOfPorts;
        public List<MaxPortDelay> PortDelays = new List<MaxPortDelay>();
    }

    /// <summary>The delays of a port (ns).</summary>
    internal class MaxPortDelay
    {
        public uint MaxPortRxDelay;
        public uint MaxPortTxDelay;
        public uint MaxLineRxDelay;
        public uint YellowTime;
    }

    /// <summary>A frame the station receives, forwards or sends: when (ns) and on which ports.</summary>
    internal class IRTFrameData
    {
        public uint FrameSendOffset;
        public ushort DataLength;
        public ushort ReductionRatio;
        public ushort Phase;
        public ushort FrameID;
        public ushort EtherType;
        /// <summary>The port the frame comes in on (from 1; 0: sent by the station).</summary>
        public ushort RxPort;
        public ushort FrameDetails;
        public TxPortGroup TxPortGroup;
    }

    /// <summary>The ports a frame goes out on: a bit for each (bit 0: the station itself).</summary>
    internal class TxPortGroup
    {
        public byte NumberOfTxPortGroups;
        public byte[] TxPortGroupArray;
    }

    /// <summary>The frame ids of the red period and the red periods of the ports.</summary>
    internal class IRTBeginEndData
    {
        public ushort StartOfRedFrameID;
        public ushort EndOfRedFrameID;
        public List<Port> RedBeginEndGroup = new List<Port>();
    }

    internal class Port
    {
        public ushort PortNr;
        public ushort NumberOfAssignments;
        public List<BeginEndAssignmentGroup> BeginEndAssignments = new List<BeginEndAssignmentGroup>();
    }

    /// <summary>The receiving and the sending red period of one number.</summary>
    internal class BeginEndAssignmentGroup
    {
        public int Nr;
        public BeginEndAssignment RxBeginEndAssignment;
        public BeginEndAssignment TxBeginEndAssignment;
    }

    /// <summary>The begins (ns) of the periods and the phases they are in (bit n-1 for phase n).</summary>
    internal class BeginEndAssignment
    {
        public uint RedOrangePeriodBegin;
        public uint OrangePeriodBegin;
        public uint GreenPeriodBegin;
        public uint Phases;
    }
}
