// Written for this build: the PROFINET IO plug-in's classes of the output file of the IRT planning (output.xml, read with
// XmlSerializer): the messages, the switch types, the topology and, for each switch, when it receives, forwards and sends which
// frame and the red periods of its ports. Public because XmlSerializer reads only public types.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.ProfinetIRTOutputV3
{
    [XmlRoot("IRT_PlanningOutput")]
    public class IRT_PlanningOutput
    {
        [XmlArray("Messages"), XmlArrayItem("Message")]
        public IRT_PlanningOutputMessage[] Messages = new IRT_PlanningOutputMessage[0];

        [XmlArray("SwitchTypes"), XmlArrayItem("SwitchType")]
        public IRT_PlanningOutputSwitchType[] SwitchTypes = new IRT_PlanningOutputSwitchType[0];

        [XmlElement("Topology")]
        public IRT_PlanningOutputTopology Topology = new IRT_PlanningOutputTopology();

        [XmlArray("Switches"), XmlArrayItem("Switch")]
        public IRT_PlanningOutputSwitch[] Switches = new IRT_PlanningOutputSwitch[0];
    }

    /// <summary>A frame: its id, length in bytes, reduction ratio and phase.</summary>
    public class IRT_PlanningOutputMessage
    {
        [XmlAttribute] public int MsgId;
        [XmlAttribute] public ushort Length;
        [XmlAttribute] public int Reduction;
        [XmlAttribute] public int Phase;
    }

    /// <summary>A kind of switch (an IRT device's interface) with the delays of its ports (ns).</summary>
    public class IRT_PlanningOutputSwitchType
    {
        [XmlAttribute] public string Name;

        [XmlArray("Ports"), XmlArrayItem("Port")]
        public IRT_PlanningOutputSwitchTypePort[] Ports = new IRT_PlanningOutputSwitchTypePort[0];
    }

    public class IRT_PlanningOutputSwitchTypePort
    {
        /// <summary>The port's number, from 0.</summary>
        [XmlAttribute] public int Nr;
        [XmlAttribute] public uint RxDelay;
        [XmlAttribute] public uint TxDelay;
    }

    /// <summary>The switches (stations) of the planned network with their types.</summary>
    public class IRT_PlanningOutputTopology
    {
        [XmlArray("Switches"), XmlArrayItem("Switch")]
        public IRT_PlanningOutputTopologySwitch[] Switches = new IRT_PlanningOutputTopologySwitch[0];
    }

    public class IRT_PlanningOutputTopologySwitch
    {
        [XmlAttribute] public string Name;
        [XmlAttribute] public string Type;
    }

    /// <summary>The plan of one switch (station).</summary>
    public class IRT_PlanningOutputSwitch
    {
        [XmlAttribute] public string Name;

        /// <summary>The frames each port receives.</summary>
        [XmlElement("RxPort")]
        public IRT_PlanningOutputSwitchRxPort[] RxPort = new IRT_PlanningOutputSwitchRxPort[0];

        /// <summary>The frames the station sends itself.</summary>
        [XmlElement("TxLocal")]
        public IRT_PlanningOutputSwitchTxLocal[] TxLocal = new IRT_PlanningOutputSwitchTxLocal[0];

        /// <summary>The red periods of the ports.</summary>
        [XmlElement("RedBeginEndGroup")]
        public IRT_PlanningOutputSwitchPort[] RedBeginEndGroup = new IRT_PlanningOutputSwitchPort[0];
    }

    public class IRT_PlanningOutputSwitchRxPort
    {
        /// <summary>The port's number, from 0.</summary>
        [XmlAttribute] public int Nr;

        [XmlElement("LineRxDelay")]
        public IRT_PlanningOutputSwitchRxPortLineRxDelay LineRxDelay = new IRT_PlanningOutputSwitchRxPortLineRxDelay();

        [XmlElement("Msg")]
        public IRT_PlanningOutputSwitchRxPortMsg[] Msg = new IRT_PlanningOutputSwitchRxPortMsg[0];
    }

    /// <summary>The delay of the line into the port (ns).</summary>
    public class IRT_PlanningOutputSwitchRxPortLineRxDelay
    {
        [XmlAttribute] public uint Delay;
    }

    /// <summary>A frame received on the port at its time (ns), for the station itself (Local) or forwarded to a port (from 0).</summary>
    public class IRT_PlanningOutputSwitchRxPortMsg
    {
        [XmlAttribute] public int MsgId;
        [XmlAttribute] public uint Time;
        [XmlAttribute] public bool Local;
        [XmlAttribute] public int TxPorts;
    }

    /// <summary>A frame the station sends at its time (ns) on a port (from 0).</summary>
    public class IRT_PlanningOutputSwitchTxLocal
    {
        [XmlAttribute] public int MsgId;
        [XmlAttribute] public uint Time;
        [XmlAttribute] public int TxPorts;
    }

    /// <summary>The red periods of a port (its number as the station counts them), receiving and sending.</summary>
    public class IRT_PlanningOutputSwitchPort
    {
        [XmlAttribute] public ushort Nr;

        [XmlElement("RxPeriodGroup")]
        public IRT_PlanningOutputSwitchPortPeriodGroup[] RxPeriodGroup = new IRT_PlanningOutputSwitchPortPeriodGroup[0];

        [XmlElement("TxPeriodGroup")]
        public IRT_PlanningOutputSwitchPortPeriodGroup[] TxPeriodGroup = new IRT_PlanningOutputSwitchPortPeriodGroup[0];
    }

    /// <summary>A red period (start and end in ns) of the phases listed ("1 2" or "1..4").</summary>
    public class IRT_PlanningOutputSwitchPortPeriodGroup
    {
        [XmlAttribute] public int Nr;
        [XmlAttribute] public uint Start;
        [XmlAttribute] public uint End;
        [XmlAttribute] public string Phase;
    }
}
