using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.ProfinetIO.ProfinetIRTOutputV3;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditor.Util;
using System.Linq;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
    /// <summary>
    /// This class interprets the output.xml file and creates an IRT_PlanningOutput object with its content. The content
    /// is in some aspects also mapped on the IRTOututData object, which is usally built in the old IRT output format.
    /// </summary>
    class IRTOutputInterpreter
    {
        private string outputFilePath;

        private IRT_PlanningOutput outputXML;

        /// <summary>
        /// Constructor to create an new XMLFile interpreter.
        /// </summary>
        public IRTOutputInterpreter()
        {
            outputXML = new IRT_PlanningOutput();
            outputFilePath = string.Empty;
        }

        /// <summary>
        /// This method opens the output.xml file from the x64 IRT Planning Tool, deserializes its content and creates an IRT_PlanningOutput
        /// object, which contains the content of the find file. Afterwards the IRT_PlanningOutput is mapped into a list with IRTOutputData
        /// objects, which is used for the following IRT save operations.
        /// </summary>
        public List<IRTOutputData> InterpretOutputFile()
        {
            List<IRTOutputData> irtOutputDataList = new List<IRTOutputData>();

            // An empty path falls back to output.xml in the user's temp folder. The fallback is
            // stored back in the field, so later calls keep using it.
            if (outputFilePath == string.Empty)
            {
                outputFilePath = Path.Combine(Path.GetTempPath(), "output.xml");
            }

            // The file must exist. Open and deserialize errors are passed on to the caller rather
            // than turned into an empty list.
            using (var streamReader = AuthFile.OpenRead(outputFilePath))
            {
                using (XmlReader outputReader = XmlReader.Create(streamReader))
                {
                    if (outputReader != null)
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(IRT_PlanningOutput));

                        if (xmlSerializer != null)
                        {
                            // The field is replaced before mapping, so IRTPlanningOutput shows the
                            // last file read even if mapping later throws.
                            outputXML = (IRT_PlanningOutput)xmlSerializer.Deserialize(outputReader);

                            if (outputXML != null)
                            {
                                irtOutputDataList = MapToOutputData(outputXML);
                            }
                        }
                    }
                }
            }

            return irtOutputDataList;
        }

        /// <summary>
        /// This method maps the IRT_PlanningOutput on the IRTOutputData list. This operation is done to support further IRT save operations with this
        /// list. The method is fairly straight forward. It goes through the IRT_PlanningOutput switch by switch and maps all relevant data on single
        /// IRTOutputData objects. The objects are finally added to the returned list.
        /// </summary>
        /// <param name="outputFile">Object with the deserialized output.xml file content. It is important that all nessecary objects in 
        /// dependent properties are already initialized.</param>
        /// <returns></returns>
        private List<IRTOutputData> MapToOutputData(IRT_PlanningOutput outputFile)
        {
            List<IRTOutputData> irtOutputDataList = new List<IRTOutputData>();

            //create an IRTOutputData object for every switch defined in the x64 IRT Planning Tool output
            foreach (IRT_PlanningOutputSwitch irtSwitch in outputFile.Switches)
            {
                var irtOutputData = new IRTOutputData();

                irtOutputData.StationName = irtSwitch.Name;
                // Slot 0 and subslot 0x8000 are fixed for every switch, so all records point to
                // the same submodule address and differ only by StationName.
                irtOutputData.SlotNumber = 0;
                irtOutputData.SubSlotNumber = 0x8000;
                irtOutputData.GlobalIRTData = MapToGlobalData(outputFile, irtSwitch);
                irtOutputData.FrameData = MapToFrameData(outputFile, irtSwitch);
                irtOutputData.BeginEndData = MapToBeginEndData(outputFile, irtSwitch);

                irtOutputDataList.Add(irtOutputData);
            }

            return irtOutputDataList;
        }

        /// <summary>
        /// This method returns the switch type corresponding to the IRT output switch item.
        /// </summary>
        /// <param name="outputFile">output.xml file content</param>
        /// <param name="irtSwitch">switch item</param>
        /// <returns></returns>
        private IRT_PlanningOutputSwitchType GetSwitchType(IRT_PlanningOutput outputFile, IRT_PlanningOutputSwitch irtSwitch)
        {
            var topolSwitch = GetTopologySwitch(outputFile, irtSwitch);
            if (topolSwitch != null)
            {
                foreach (var switchType in outputFile.SwitchTypes)
                {
                    // Type names are matched exactly and case-sensitively. The first match wins,
                    // so duplicate type names hide the later ones.
                    if (topolSwitch.Type.Equals(switchType.Name))
                    {
                        return switchType;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// This method returns the topology switch corresponding to the IRT output switch item.
        /// </summary>
        /// <param name="outputFile">output.xml file content</param>
        /// <param name="irtSwitch">switch item</param>
        /// <returns></returns>
        private IRT_PlanningOutputTopologySwitch GetTopologySwitch(IRT_PlanningOutput outputFile, IRT_PlanningOutputSwitch irtSwitch)
        {
            foreach (var topolSwitch in outputFile.Topology.Switches)
            {
                // Switches are linked to the topology only by an exact, case-sensitive name. A
                // switch missing from the topology gets no switch type and so no port data.
                if (irtSwitch.Name.Equals(topolSwitch.Name))
                {
                    return topolSwitch;
                }
            }
            return null;
        }

        /// <summary>
        /// This method searches the message item with the corresponding message id in the IRT output file.
        /// </summary>
        /// <param name="outputFile">output.xml file content</param>
        /// <param name="msgID">message id</param>
        /// <returns></returns>
        private IRT_PlanningOutputMessage FindMessage(IRT_PlanningOutput outputFile, int msgID)
        {
            foreach (var message in outputFile.Messages)
            {
                if (message.MsgId == msgID)
                {
                    return message;
                }
            }

            return null;
        }

        /// <summary>
        /// This method maps the IRT_PlanningOuput on the IRTGlobalData object. This object contains all data regarding the ports of the switch.
        /// </summary>
        /// <param name="outputFile">output.xml file content</param>
        /// <param name="irtSwitch">switch item</param>
        /// <returns></returns>
        private IRTGlobalData MapToGlobalData(IRT_PlanningOutput outputFile, IRT_PlanningOutputSwitch irtSwitch)
        {
            var globalData = new IRTGlobalData();

            var switchType = GetSwitchType(outputFile, irtSwitch);
            if (switchType != null)
            {
                // The port count comes from the switch type, not from the switch entry. If no type
                // matches, NumberOfPorts and PortDelays stay at the defaults of a new
                // IRTGlobalData.
                globalData.NumberOfPorts = (uint)switchType.Ports.GetLength(0);
                globalData.PortDelays = new List<MaxPortDelay>();
                foreach (var port in switchType.Ports)
                {
                    var portDelay = new MaxPortDelay();
                    portDelay.MaxPortRxDelay = port.RxDelay;
                    portDelay.MaxPortTxDelay = port.TxDelay;
                    // Ports are matched by Nr between the switch type and the switch's RxPort
                    // list. A port that receives nothing gets a line delay of 0.
                    portDelay.MaxLineRxDelay = GetMaxLineRxDelay(irtSwitch, port);
                    // Every port gets this same fixed value, 125000 ns, whatever the switch type
                    // says.
                    portDelay.YellowTime = 125000u; //yellow time in ns
                    globalData.PortDelays.Add(portDelay);
                }
            }

            return globalData;
        }

        /// <summary>
        /// This method maps the IRT_PlanningOuput on a list with IRTFrameData objects. This objects contain all data concerning the data frames
        /// received at the switch.
        /// </summary>
        /// <param name="outputFile">output.xml file content</param>
        /// <param name="irtSwitch">switch item</param>
        /// <returns></returns>
        private List<IRTFrameData> MapToFrameData(IRT_PlanningOutput outputFile, IRT_PlanningOutputSwitch irtSwitch)
        {
            var frameDataList = new List<IRTFrameData>();

            foreach (var rxPort in irtSwitch.RxPort)
            {
                foreach (var msg in rxPort.Msg)
                {
                    var frameData = new IRTFrameData();
                    frameData.TxPortGroup = new TxPortGroup();

                    // FindMessage returns null when the id is missing from Messages, and the next
                    // reads of message would then throw, so every frame id in RxPort and TxLocal
                    // must also appear in Messages.
                    var message = FindMessage(outputFile, msg.MsgId);

                    frameData.FrameSendOffset = msg.Time;
                    frameData.DataLength = message.Length;
                    frameData.ReductionRatio = (ushort)message.Reduction;
                    frameData.Phase = (ushort)message.Phase;
                    frameData.FrameID = (ushort)msg.MsgId;
                    // Every frame gets the same fixed EtherType, both for received frames and for
                    // locally sent frames.
                    frameData.EtherType = 0x8892;
                    // Planner port numbers start at 0 but the stored RxPort starts at 1, so the
                    // value 0 is free to mean "sent by the switch itself".
                    frameData.RxPort = (ushort)(rxPort.Nr + 1); //on this port were frames with the corresponding frame id are received
                    frameData.FrameDetails = 0x00;

                    //tx port group
                    frameData.TxPortGroup.NumberOfTxPortGroups = 1; //always 1 since multiple ports are not supported in the x64 IRT Planning Tool
                    frameData.TxPortGroup.TxPortGroupArray = new byte[frameData.TxPortGroup.NumberOfTxPortGroups]; //as many items as tx port groups we have
                    if (msg.Local)
                    {
                        // Bit 0 alone marks a frame that ends at this switch and is not forwarded.
                        frameData.TxPortGroup.TxPortGroupArray[0] = 1;
                    }
                    else
                    {
                        // Planner port numbers are shifted by one here, so planner port 0 sets bit
                        // 1: TxPorts 2 gives 1 << 3 = 8. Bit 0 stays for local delivery. A port
                        // number of 7 or more overflows the byte cast.
                        int portNumber = msg.TxPorts + 1;
                        frameData.TxPortGroup.TxPortGroupArray[0] = (byte)(1 << portNumber);
                    }
                    frameDataList.Add(frameData);
                }
            }

            //local frames -> switch as tx only
            foreach (var localFrame in irtSwitch.TxLocal)
            {
                var frameData = new IRTFrameData();
                frameData.TxPortGroup = new TxPortGroup();
                var message = FindMessage(outputFile, localFrame.MsgId);
                frameData.FrameSendOffset = localFrame.Time;
                frameData.DataLength = message.Length;
                frameData.ReductionRatio = (ushort)message.Reduction;
                frameData.Phase = (ushort)message.Phase;
                frameData.FrameID = (ushort)localFrame.MsgId;
                frameData.EtherType = 0x8892;
                // RxPort 0 marks a frame that originates at this switch.
                frameData.RxPort = 0x0000;
                frameData.FrameDetails = 0x0000;
                //tx port group
                frameData.TxPortGroup.NumberOfTxPortGroups = 1; //always 1 since multiple ports are not supported in the x64 IRT Planning Tool
                frameData.TxPortGroup.TxPortGroupArray = new byte[frameData.TxPortGroup.NumberOfTxPortGroups]; //as many items as tx port groups we have
                int portNumber = localFrame.TxPorts + 1;
                frameData.TxPortGroup.TxPortGroupArray[0] = (byte)(1 << portNumber);
                frameDataList.Add(frameData);
            }

            return frameDataList;
        }

        /// <summary>
        /// This method maps the IRT_PlanningOutput on the IRTBeginEndData object. This object contains all data concerning the red 
        /// begin-end-assignments.
        /// </summary>
        /// <param name="outputFile">outputEnd.xml file content</param>
        /// <param name="irtSwitch">switch item</param>
        /// <returns></returns>
        private IRTBeginEndData MapToBeginEndData(IRT_PlanningOutput outputFile, IRT_PlanningOutputSwitch irtSwitch)
        {
            var beginEndData = new IRTBeginEndData();

            //the start red frame id results from the lowest msgId for tx on a port / frame send on a port
            foreach (var rxPort in irtSwitch.RxPort)
            {
                foreach (var msg in rxPort.Msg)
                {
                    // StartOfRedFrameID doubles as "not yet set" while it is 0, so a real message
                    // id of 0 never holds the minimum; it is replaced by the next id seen. Ids are
                    // truncated to ushort only on assignment, while the comparison uses the full
                    // int.
                    if (0 == beginEndData.StartOfRedFrameID || msg.MsgId <= beginEndData.StartOfRedFrameID) //overwrite == 0 in the first loop
                    {
                        beginEndData.StartOfRedFrameID = (ushort)msg.MsgId;
                    }

                    if (0 == beginEndData.EndOfRedFrameID || msg.MsgId >= beginEndData.EndOfRedFrameID) //overwrite == 0 in the first loop
                    {
                        beginEndData.EndOfRedFrameID = (ushort)msg.MsgId;
                    }
                }
            }

            //check red frames sent over the switch
            foreach (var msg in irtSwitch.TxLocal)
            {
                // This continues the same running minimum and maximum over the received frames, so
                // the red window spans the forwarded and the locally sent frame ids together. If
                // the switch has neither, both ids stay 0.
                if (0 == beginEndData.StartOfRedFrameID || msg.MsgId <= beginEndData.StartOfRedFrameID) //overwrite == 0 in the first loop
                {
                    beginEndData.StartOfRedFrameID = (ushort)msg.MsgId;
                }

                if (0 == beginEndData.EndOfRedFrameID || msg.MsgId >= beginEndData.EndOfRedFrameID) //overwrite == 0 in the first loop
                {
                    beginEndData.EndOfRedFrameID = (ushort)msg.MsgId;
                }
            }

            beginEndData.RedBeginEndGroup = new List<Port>();
            //go through all switch ports
            foreach (var redBeginEndPort in irtSwitch.RedBeginEndGroup)
            {
                var port = new Port();
                port.PortNr = redBeginEndPort.Nr;
                var assignmentGroups = new List<BeginEndAssignmentGroup>();
                var rxBeginEndAssignmentList = new List<BeginEndAssignment>();
                //go thgough all rx period groups of the switch port
                foreach (var rxPeriodGroup in redBeginEndPort.RxPeriodGroup)
                {
                    var rxBeginEndAssign = new BeginEndAssignment();
                    rxBeginEndAssign.RedOrangePeriodBegin = rxPeriodGroup.Start;
                    // Orange and green begin both take End, so the orange phase has zero length
                    // and green begins right where red ends.
                    rxBeginEndAssign.OrangePeriodBegin = rxPeriodGroup.End;
                    rxBeginEndAssign.GreenPeriodBegin = rxPeriodGroup.End;

                    bool isBinary;
                    ushort[] phases = ParamUtil.CreateNumericArray<ushort>(rxPeriodGroup.Phase, out isBinary);
                    uint phaseValue = 0;
                    // When the phase text is reported as binary, the parsed numbers are not used
                    // and the mask stays 0.
                    if (!isBinary)
                    {
                        foreach (ushort phase in phases)
                        {
                            if (0 < phase && 17 > phase) //at this time only 16 phases are supported
                            {
                                // Phase n sets bit n-1: phases "1,3" give 0b101 = 5. Values of 0
                                // or above 16 are dropped without notice, so the mask never uses
                                // bits above 15.
                                phaseValue |= (uint)1 << phase - 1;
                            }
                        }
                    }

                    rxBeginEndAssign.Phases = phaseValue;

                    rxBeginEndAssignmentList.Add(rxBeginEndAssign);

                    // Rx and tx period groups with the same Nr share one assignment group. A later
                    // rx group with an Nr already seen replaces the earlier RxBeginEndAssignment,
                    // although both still land in rxBeginEndAssignmentList.
                    var assignmentGroup = assignmentGroups.Find((BeginEndAssignmentGroup x) => x.Nr == rxPeriodGroup.Nr);
                    //each found RxPeriodGroup must correspond to a different BEAssignmentGroup!!!
                    //other it would be overwritten!!!
                    if (null == assignmentGroup)
                    {
                        assignmentGroup = new BeginEndAssignmentGroup();
                        assignmentGroup.Nr = rxPeriodGroup.Nr; //the number shall start with 0
                        assignmentGroups.Add(assignmentGroup);
                    }

                    assignmentGroup.RxBeginEndAssignment = rxBeginEndAssign;
                }

                var txBeginEndAssignmentList = new List<BeginEndAssignment>();
                foreach (var txPeriodGroup in redBeginEndPort.TxPeriodGroup)
                {
                    var txBeginEndAssign = new BeginEndAssignment();
                    txBeginEndAssign.RedOrangePeriodBegin = txPeriodGroup.Start;
                    txBeginEndAssign.OrangePeriodBegin = txPeriodGroup.End;
                    txBeginEndAssign.GreenPeriodBegin = txPeriodGroup.End;

                    bool isBinary;
                    ushort[] phases = ParamUtil.CreateNumericArray<ushort>(txPeriodGroup.Phase, out isBinary);
                    uint phaseValue = 0;
                    if (!isBinary)
                    {
                        foreach (ushort phase in phases)
                        {
                            if (0 < phase && 17 > phase) //at this time only 16 phases are supported
                            {
                                phaseValue |= (uint)1 << phase - 1;
                            }
                        }
                    }

                    txBeginEndAssign.Phases = phaseValue;

                    txBeginEndAssignmentList.Add(txBeginEndAssign);

                    // A tx period group joins the rx group with the same Nr when one exists, so rx
                    // must be processed first for the pairing to work. A tx group with no matching
                    // rx Nr makes a group whose rx side is unset.
                    var assignmentGroup = assignmentGroups.Find((BeginEndAssignmentGroup x) => x.Nr == txPeriodGroup.Nr);
                    //each found TxPeriodGroup must correspond to a different BEAssignmentGroup!!!
                    //other it would be overwritten!!!
                    if (null == assignmentGroup)
                    {
                        assignmentGroup = new BeginEndAssignmentGroup();
                        assignmentGroup.Nr = txPeriodGroup.Nr; //the number shall start with 0
                        assignmentGroups.Add(assignmentGroup);
                    }

                    assignmentGroup.TxBeginEndAssignment = txBeginEndAssign;
                }

                // The count is the number of distinct Nr values over rx and tx, not the number of
                // period groups.
                port.NumberOfAssignments = (ushort)assignmentGroups.Count; //one assignment comprises one rx and n tx begin end events
                port.BeginEndAssignments = assignmentGroups;
                beginEndData.RedBeginEndGroup.Add(port);
            }

            return beginEndData;
        }

        /// <summary>
        /// This method returns the max phase number at the IRT switch port.
        /// </summary>
        /// <param name="port">port item</param>
        private ushort GetMaxPhase(IRT_PlanningOutputSwitchPort port)
        {
            ushort maxPhase = 0;

            foreach (var rxPeriodGroup in port.RxPeriodGroup)
            {
                bool isBinary;
                ushort[] phases = ParamUtil.CreateNumericArray<ushort>(rxPeriodGroup.Phase, out isBinary);
                // Max throws on an empty array, so every RxPeriodGroup here needs at least one
                // parsed phase.
                ushort maxPhaseRX = phases.Max();
                if (maxPhaseRX > maxPhase)
                {
                    maxPhase = maxPhaseRX;
                }
            }

            return maxPhase;
        }

        /// <summary>
        /// This method returns the max delay on a line with respect to the delay of a port.
        /// </summary>
        /// <param name="irtSwitch">Object that corresponds to the content of the output.xml file</param>
        /// <param name="port">port item</param>
        private uint GetMaxLineRxDelay(IRT_PlanningOutputSwitch irtSwitch, IRT_PlanningOutputSwitchTypePort port)
        {
            uint delay = 0;
            foreach (var rxPort in irtSwitch.RxPort)
            {
                if (rxPort.Nr == port.Nr)
                {
                    // Only the first RxPort with this number is used; later duplicates are
                    // ignored.
                    delay = rxPort.LineRxDelay.Delay;
                    break;
                }
            }

            return delay;
        }

        #region Properties

        public IRT_PlanningOutput IRTPlanningOutput
        {
            get
            {
                return outputXML;
            }
        }

        public string OutputFilePath
        {
            get
            {
                return outputFilePath;
            }
            set
            {
                outputFilePath = value;
            }
        }

        #endregion
    }
}
