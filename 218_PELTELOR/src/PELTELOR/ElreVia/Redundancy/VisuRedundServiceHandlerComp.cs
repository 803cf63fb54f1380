/*
 * Reads and writes visualisation redundancy settings on a PLC. The PLC keeps them as section/key
 * values in an INI-like structure, and each key costs one tagged service request through the
 * online device given to the constructor. The public Write/Read methods map each property of a
 * settings object to a key in either the general section or the TCP section. They call the private
 * helpers in a fixed order, stop at the first non-zero status and return it. Each helper builds a
 * request from the section and key names, runs it synchronously and takes the status from the
 * matching response tag, with -1 meaning no usable reply. The TCP methods take a PLC 1/PLC 2 flag
 * that decides which of the paired address, port and thumbprint values belong to this device and
 * which belong to its peer.
 */
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Redundancy.VisuRedundancy;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Holds no state besides the device, so every public call is a series of separate round trips:
    /// a full write of the general settings sends nine requests, and a TCP write sends up to nine
    /// plus two removals.
    /// </summary>
    public class VisuRedundancyServiceHandler
    {
        /* INI Section/key */
        private const string VISURD_SECTION = "VisuRedundancy";
        /// <summary>
        /// Keys of the general section; every value here is stored as an unsigned integer, with
        /// booleans as 1 or 0.
        /// </summary>
        private const string VISURD_KEY_ENABLE = "Enable";
        private const string VISURD_KEY_LINETYPE = "LineType";
        private const string VISURD_KEY_CMDREPEAT = "CmdRepeat";
        private const string VISURD_KEY_RCVTOCL = "ClientRcvTimeout";
        private const string VISURD_KEY_TRSTOCL = "ClientTrsTimeout";
        private const string VISURD_KEY_RCVTOSV = "ServerRcvTimeout";
        private const string VISURD_KEY_TRSTOSV = "ServerTrsTimeout";
        private const string VISURD_KEY_HEARTBEATTIME = "HeartBeatTime";
        private const string VISURD_KEY_WEBCMDTO = "WebVisuCmdTimeout";

        private const string VISURD_SECTION_TCP = "VisuRedundancyTCP"; // positioned on both PLC's to timeouts, cert thumbprints, ...
        /// <summary>
        /// Keys of the TCP section; the switch-over address, port and own/peer thumbprints differ
        /// per PLC and are picked by the bPlc1 flag of the TCP methods.
        /// </summary>
        private const string VISURD_KEY_USEREDPAR = "UseRedundParam";
        private const string VISURD_KEY_IPADDSO = "IpAddressSwitchOver";
        private const string VISURD_KEY_PORTSO = "PortSwitchOver";
        private const string VISURD_KEY_CONNLINETO = "ConnLineBreakTimeout";
        private const string VISURD_KEY_CONNACTIVETO = "ConnActiveTimeout";
        private const string VISURD_KEY_USETLS = "UseTLS";
        private const string VISURD_KEY_CERT = "Certificate";
        private const string VISURD_KEY_CERTPEER = "CertificatePeer";
        private const string VISURD_KEY_THUMB = "Thumbprint";
        private const string VISURD_KEY_THUMBPEER = "ThumbprintPeer";
        /// <summary>
        /// These two keys are never written or read by this class, only deleted at the end of
        /// WriteTCPParams.
        /// </summary>
        private const string VISURD_KEY_THUMB_OLD = "ThumbprintOLD";
        private const string VISURD_KEY_THUMBPEER_OLD = "ThumbprintPeerOLD";

        /// <summary>
        /// Target of every request; all low-level helpers create and execute their services on this
        /// device.
        /// </summary>
        private IOnlineDevice _onlineDevice;

        public VisuRedundancyServiceHandler(IOnlineDevice device)
        {
            _onlineDevice = device;

        }

        /// <summary>
        /// writes the general, additional settings
        /// </summary>
        public int WriteStandardParams(IVisuRedundancySettings settings)
        {
            // Each write runs only while all earlier ones returned 0, so the result is the status
            // of the first failing key, or 0 when all nine succeed; keys after a failure keep
            // whatever value the PLC already had.
            int stat = 0;
            int b;
            // Booleans go out as 1 or 0 because the protocol only carries integers and strings.
            b = settings.Enabled ? 1 : 0;
            stat = WriteInt(VISURD_SECTION, VISURD_KEY_ENABLE, (uint)b);
            if (stat == 0) { stat = WriteInt(VISURD_SECTION, VISURD_KEY_LINETYPE, (uint)settings.LineType); }
            if (stat == 0) { stat = WriteInt(VISURD_SECTION, VISURD_KEY_CMDREPEAT, settings.CmdRepeat); }
            if (stat == 0) { stat = WriteInt(VISURD_SECTION, VISURD_KEY_RCVTOCL, settings.RcvTimeout); }
            if (stat == 0) { stat = WriteInt(VISURD_SECTION, VISURD_KEY_TRSTOCL, settings.TrsTimeout); }
            // The server keys get the client timeouts crossed over: the server receive key is
            // written with the transmit timeout and the server transmit key with the receive
            // timeout.
            if (stat == 0) { stat = WriteInt(VISURD_SECTION, VISURD_KEY_RCVTOSV, settings.TrsTimeout); }
            if (stat == 0) { stat = WriteInt(VISURD_SECTION, VISURD_KEY_TRSTOSV, settings.RcvTimeout); }
            if (stat == 0) { stat = WriteInt(VISURD_SECTION, VISURD_KEY_HEARTBEATTIME, settings.HeartBeatTime); }
            if (stat == 0) { stat = WriteInt(VISURD_SECTION, VISURD_KEY_WEBCMDTO, settings.WebVisuCmdTimeout); }
            return stat;
        }

        /// <summary>
        /// reads all the general additional items 
        /// </summary>
        public int ReadStandardParams(ref IVisuRedundancySettings settings)
        {
            // Properties of settings are changed in place, and only for keys whose read returned
            // status 0 and a value other than undef; a failed read ends the chain and leaves all
            // later properties as they were. The two server timeout keys are not read.
            int stat = 0;
            uint u;
            // Because of this marker, a stored value of uint.MaxValue is treated like no value and
            // leaves the property unchanged.
            uint undef = uint.MaxValue; // define an undefined value
            stat = ReadInt(VISURD_SECTION, VISURD_KEY_ENABLE, undef, out u);
            if (stat == 0 && u != undef) { settings.Enabled = u != 0; }
            if (stat == 0)
            {
                stat = ReadInt(VISURD_SECTION, VISURD_KEY_LINETYPE, undef, out u);
                // Cast without any range check, so every returned number becomes an enum value,
                // named or not.
                if (stat == 0 && u != undef) { settings.LineType = (EVisuRedundancyLine)u; }
            }
            if (stat == 0)
            {
                stat = ReadInt(VISURD_SECTION, VISURD_KEY_CMDREPEAT, undef, out u);
                // Narrowing cast keeps only the low 8 bits: a stored 300 becomes 44.
                if (stat == 0 && u != undef) { settings.CmdRepeat = (byte)u; }
            }
            if (stat == 0)
            {
                stat = ReadInt(VISURD_SECTION, VISURD_KEY_RCVTOCL, undef, out u);
                if (stat == 0 && u != undef) { settings.RcvTimeout = u; }
            }
            if (stat == 0)
            {
                stat = ReadInt(VISURD_SECTION, VISURD_KEY_TRSTOCL, undef, out u);
                if (stat == 0 && u != undef) { settings.TrsTimeout = u; }
            }
            if (stat == 0)
            {
                stat = ReadInt(VISURD_SECTION, VISURD_KEY_HEARTBEATTIME, undef, out u);
                if (stat == 0 && u != undef) { settings.HeartBeatTime = u; }
            }
            if (stat == 0)
            {
                stat = ReadInt(VISURD_SECTION, VISURD_KEY_WEBCMDTO, undef, out u);
                if (stat == 0 && u != undef) { settings.WebVisuCmdTimeout = u; }
            }
            return stat;
        }

        /// <summary>
        /// writes all the specific TCP settings - IpAdd/Port/timeouts/Certs/... 
        /// </summary>
        public int WriteTCPParams(IVisuRedundancySettingsTCP settings, string thumb1, string thumb2, bool bPlc1)
        {
            // thumb1 and thumb2 are the thumbprints of PLC 1 and PLC 2, and bPlc1 says which of
            // the two this handler is talking to, so the own and peer keys swap between the two
            // calls. Example: for PLC 2, Thumbprint gets thumb2 and ThumbprintPeer gets thumb1.
            int stat = 0;
            int b;
            b = settings.UseRedundParam ? 1: 0;
            stat = WriteInt(VISURD_SECTION_TCP, VISURD_KEY_USEREDPAR, (uint)b);
            if (stat == 0)
            {
                if (bPlc1)
                {
                    // Only the switch-over address and port of the addressed PLC are sent; the
                    // other PLC's values go out in its own call.
                    stat = WriteString(VISURD_SECTION_TCP, VISURD_KEY_IPADDSO, settings.IpAddressSwitchOver1);
                }
                else
                {
                    stat = WriteString(VISURD_SECTION_TCP, VISURD_KEY_IPADDSO, settings.IpAddressSwitchOver2);
                }
            }
            if (stat == 0)
            {
                if (bPlc1)
                {
                    stat = WriteInt(VISURD_SECTION_TCP, VISURD_KEY_PORTSO, settings.PortSwitchOver1);
                }
                else
                {
                    stat = WriteInt(VISURD_SECTION_TCP, VISURD_KEY_PORTSO, settings.PortSwitchOver2);
                }
            }
            if (stat == 0) { stat = WriteInt(VISURD_SECTION_TCP, VISURD_KEY_CONNLINETO, settings.ConnLineBreakTimeout); }
            if (stat == 0) { stat = WriteInt(VISURD_SECTION_TCP, VISURD_KEY_CONNACTIVETO, settings.ConnActiveTimeout); }
            if (stat == 0)
            {
                b = settings.UseTLS ? 1: 0;
                stat = WriteInt(VISURD_SECTION_TCP, VISURD_KEY_USETLS, (uint)b);
            }
            if (stat == 0)
            {
                if (bPlc1)
                {
                    stat = WriteString(VISURD_SECTION_TCP, VISURD_KEY_THUMB, thumb1);
                    if (stat == 0) { stat = WriteString(VISURD_SECTION_TCP, VISURD_KEY_THUMBPEER, thumb2); }
                }
                else
                {
                    stat = WriteString(VISURD_SECTION_TCP, VISURD_KEY_THUMB, thumb2);
                    if (stat == 0) { stat = WriteString(VISURD_SECTION_TCP, VISURD_KEY_THUMBPEER, thumb1); }
                }
            }
            // remove keys only used in CP version 4.1.8.0
            RemoveItem(VISURD_SECTION_TCP, VISURD_KEY_THUMB_OLD);
            RemoveItem(VISURD_SECTION_TCP, VISURD_KEY_THUMBPEER_OLD);
            // The returned status comes only from the writes; the two removals above run whatever
            // that status is, and their replies are discarded.
            return stat;
        }

        /// <summary>
        /// reads from PLC all the specific tcp settings
        /// </summary>
        public int ReadTCPParams(ref IVisuRedundancySettingsTCP settings, out string thumb1, out string thumb2, bool bPlc1)
        {
            // Works as the inverse of WriteTCPParams: the own and peer thumbprint keys on the
            // addressed PLC are mapped back through bPlc1, so reading PLC 1 puts its own print in
            // thumb1 and its peer's in thumb2. Outputs that no successful read fills stay empty,
            // and a failed read ends the chain as in the other methods.
            uint u;
            uint undef = uint.MaxValue; // define an undefined value
            int stat;
            string s;
            // Marker default for string reads: a reply that equals "??" counts as no value and
            // does not overwrite anything.
            string senum = "??";
            thumb1 = string.Empty;
            thumb2 = string.Empty;
            stat = ReadInt(VISURD_SECTION_TCP, VISURD_KEY_USEREDPAR, undef, out u);
            if (stat == 0 && u != undef) { settings.UseRedundParam = u != 0; }
            if (stat == 0)
            {
                stat = ReadString(VISURD_SECTION_TCP, VISURD_KEY_IPADDSO, senum, out s);
                if (stat == 0 && s != senum)
                {
                    if (bPlc1)
                    {
                        settings.IpAddressSwitchOver1 = s;
                    }
                    else
                    {
                        settings.IpAddressSwitchOver2 = s;
                    }
                }
            }
            if (stat == 0)
            {
                stat = ReadInt(VISURD_SECTION_TCP, VISURD_KEY_PORTSO, undef, out u);
                if (stat == 0 && u != undef)
                {
                    if (bPlc1)
                    {
                        // Narrowing cast: a stored 70000 becomes 4464 (70000 minus 65536).
                        settings.PortSwitchOver1 = (ushort)u;
                    }
                    else
                    {
                        settings.PortSwitchOver2 = (ushort)u;
                    }
                }
            }
            if (stat == 0)
            {
                stat = ReadInt(VISURD_SECTION_TCP, VISURD_KEY_CONNLINETO, undef, out u);
                if (stat == 0 && u != undef) { settings.ConnLineBreakTimeout = u; }
            }
            if (stat == 0)
            {
                stat = ReadInt(VISURD_SECTION_TCP, VISURD_KEY_CONNACTIVETO, undef, out u);
                if (stat == 0 && u != undef) { settings.ConnActiveTimeout = u; }
            }
            if (stat == 0)
            {
                stat = ReadInt(VISURD_SECTION_TCP, VISURD_KEY_USETLS, undef, out u);
                if (stat == 0 && u != undef) { settings.UseTLS = u != 0; }
            }
            if (stat == 0)
            {
                stat = ReadString(VISURD_SECTION_TCP, VISURD_KEY_THUMB, senum, out s);
                if (stat == 0 && s != senum)
                {
                    if (bPlc1)
                    {
                        thumb1 = s;
                    }
                    else
                    {
                        thumb2 = s;
                    }
                }
            }
            if (stat == 0)
            {
                stat = ReadString(VISURD_SECTION_TCP, VISURD_KEY_THUMBPEER, senum, out s);
                if (stat == 0 && s != senum)
                {
                    if (bPlc1)
                    {
                        thumb2 = s;
                    }
                    else
                    {
                        thumb1 = s;
                    }
                }
            }


            return stat;
        }

        #region low level

        /// <summary>
        /// The request is one complex tag with the section name and the key name, each ASCII and
        /// padded with zero bytes to its content alignment, followed by the 32-bit value. The reply
        /// counts only if its header has the settings reply group and the same command. The first
        /// response tag then gives a 16-bit status, so device results lie in 0..65535, and -1 means
        /// no reply, a mismatched header or no response tag.
        /// </summary>
        private int WriteInt(string stSection, string stItem, uint uiValue)
        {
            ITaggedServiceWriter taggedService;
            IServiceReader reader;
            int stat = -1;
            taggedService = _onlineDevice.CreateService(CommandGroupVisu.SETTINGS, SettingsCommand.SRV_SET_INT_VALUE);

            IComplexNodeWriter complexTag = taggedService.AddComplexTag(ComplexTag.TAG_SET_INT_VALUE);

            IDataNodeWriter sectionTag = complexTag.AddDataTag(DataTag.TAG_COMPONENT, ContentAlignment.Align42);
            sectionTag.Write(stSection, Encoding.ASCII);
            sectionTag.AlignWithFillByte(0);
            IDataNodeWriter itemTag = complexTag.AddDataTag(DataTag.TAG_KEY, ContentAlignment.Align42);
            itemTag.Write(stItem, Encoding.ASCII);
            itemTag.AlignWithFillByte(0);
            IDataNodeWriter valueTag = complexTag.AddDataTag(DataTag.TAG_INT_VALUE, ContentAlignment.Align40);
            valueTag.Write(uiValue);

            reader = _onlineDevice.ExecuteService(taggedService);
            if ((reader != null) &&
                (reader.Header.CommandGroup == CommandGroupVisu.SETTINGSREPLAY) &&
                (reader.Header.Command == SettingsCommand.SRV_SET_INT_VALUE))
            {
                foreach (IServiceTagReader tag in reader)
                {
                    if (tag.TagId == ComplexTag.TAG_SET_INT_RESPONSE)
                    {
                        stat = tag.ReadUShort();            // return status
                        break;
                    }
                }
            }
            return stat;
        }

        /// <summary>
        /// uiValue starts as uiDefValue, which is never sent to the PLC. It is replaced only when
        /// the response status is 0, and then the 32-bit value is read right after the status from
        /// the same tag.
        /// </summary>
        private int ReadInt(string stSection, string stItem, uint uiDefValue, out uint uiValue)
        {
            ITaggedServiceWriter taggedService;
            IServiceReader reader;
            int stat = -1;
            uiValue = uiDefValue;
            taggedService = _onlineDevice.CreateService(CommandGroupVisu.SETTINGS, SettingsCommand.SRV_GET_INT_VALUE);

            IComplexNodeWriter complexTag = taggedService.AddComplexTag(ComplexTag.TAG_GET_INT_VALUE);

            IDataNodeWriter sectionTag = complexTag.AddDataTag(DataTag.TAG_COMPONENT, ContentAlignment.Align42);
            sectionTag.Write(stSection, Encoding.ASCII);
            sectionTag.AlignWithFillByte(0);
            IDataNodeWriter itemTag = complexTag.AddDataTag(DataTag.TAG_KEY, ContentAlignment.Align42);
            itemTag.Write(stItem, Encoding.ASCII);
            itemTag.AlignWithFillByte(0);

            reader = _onlineDevice.ExecuteService(taggedService);
            if ((reader != null) &&
                (reader.Header.CommandGroup == CommandGroupVisu.SETTINGSREPLAY) &&
                (reader.Header.Command == SettingsCommand.SRV_GET_INT_VALUE))
            {
                foreach (IServiceTagReader tag in reader)
                {
                    if (tag.TagId == ComplexTag.TAG_GET_INT_RESPONSE)
                    {
                        stat = tag.ReadUShort();            // return status
                        if (stat == 0)
                        {
                            uiValue = tag.ReadUInt();
                        }
                        break;
                    }
                }
            }

            return stat;
        }

        /// <summary>
        /// Same request and reply handling as WriteInt, but the value is a third ASCII field padded
        /// like the section and key; Encoding.ASCII turns characters outside ASCII into '?'.
        /// </summary>
        private int WriteString(string stSection, string stItem, string stValue)
        {
            ITaggedServiceWriter taggedService;
            IServiceReader reader;
            int stat = -1;
            taggedService = _onlineDevice.CreateService(CommandGroupVisu.SETTINGS, SettingsCommand.SRV_SET_STRING_VALUE);

            IComplexNodeWriter complexTag = taggedService.AddComplexTag(ComplexTag.TAG_SET_STRING_VALUE);

            IDataNodeWriter sectionTag = complexTag.AddDataTag(DataTag.TAG_COMPONENT, ContentAlignment.Align42);
            sectionTag.Write(stSection, Encoding.ASCII);
            sectionTag.AlignWithFillByte(0);
            IDataNodeWriter itemTag = complexTag.AddDataTag(DataTag.TAG_KEY, ContentAlignment.Align42);
            itemTag.Write(stItem, Encoding.ASCII);
            itemTag.AlignWithFillByte(0);
            IDataNodeWriter valueTag = complexTag.AddDataTag(DataTag.TAG_STRING_VALUE, ContentAlignment.Align42);
            valueTag.Write(stValue, Encoding.ASCII);
            valueTag.AlignWithFillByte(0);

            reader = _onlineDevice.ExecuteService(taggedService);
            if ((reader != null) &&
                (reader.Header.CommandGroup == CommandGroupVisu.SETTINGSREPLAY) &&
                (reader.Header.Command == SettingsCommand.SRV_SET_STRING_VALUE))
            {
                foreach (IServiceTagReader tag in reader)
                {
                    if (tag.TagId == ComplexTag.TAG_SET_STRING_RESPONSE)
                    {
                        stat = tag.ReadUShort();            // return status
                        break;
                    }
                }
            }
            return stat;
        }

        /// <summary>
        /// stValue keeps stDefValue unless the status is 0; then the ASCII string after the status
        /// in the response tag becomes the result.
        /// </summary>
        private int ReadString(string stSection, string stItem, string stDefValue, out string stValue)
        {
            ITaggedServiceWriter taggedService;
            IServiceReader reader;
            int stat = -1;
            stValue = stDefValue;
            taggedService = _onlineDevice.CreateService(CommandGroupVisu.SETTINGS, SettingsCommand.SRV_GET_STRING_VALUE);

            IComplexNodeWriter complexTag = taggedService.AddComplexTag(ComplexTag.TAG_GET_STRING_VALUE);

            IDataNodeWriter sectionTag = complexTag.AddDataTag(DataTag.TAG_COMPONENT, ContentAlignment.Align42);
            sectionTag.Write(stSection, Encoding.ASCII);
            sectionTag.AlignWithFillByte(0);
            IDataNodeWriter itemTag = complexTag.AddDataTag(DataTag.TAG_KEY, ContentAlignment.Align42);
            itemTag.Write(stItem, Encoding.ASCII);
            itemTag.AlignWithFillByte(0);

            reader = _onlineDevice.ExecuteService(taggedService);
            if ((reader != null) &&
                (reader.Header.CommandGroup == CommandGroupVisu.SETTINGSREPLAY) &&
                (reader.Header.Command == SettingsCommand.SRV_GET_STRING_VALUE))
            {
                foreach (IServiceTagReader tag in reader)
                {
                    if (tag.TagId == ComplexTag.TAG_GET_STRING_RESPONSE)
                    {
                        stat = tag.ReadUShort();            // return status
                        if (stat == 0)
                        {
                            stValue = tag.ReadString(Encoding.ASCII);
                        }
                        break;
                    }
                }
            }

            return stat;
        }

        /// <summary>
        /// Sends a remove-key request for the section/key and reads the status only to step past
        /// it. Nothing is returned, so callers cannot tell whether the key existed or was removed.
        /// </summary>
        private void RemoveItem(string stSection, string stItem)
        {
            ITaggedServiceWriter taggedService;
            IServiceReader reader;
            taggedService = _onlineDevice.CreateService(CommandGroupVisu.SETTINGS, SettingsCommand.SRV_REMOVE_KEY);

            IComplexNodeWriter complexTag = taggedService.AddComplexTag(ComplexTag.TAG_REMOVE_KEY);

            IDataNodeWriter sectionTag = complexTag.AddDataTag(DataTag.TAG_COMPONENT, ContentAlignment.Align42);
            sectionTag.Write(stSection, Encoding.ASCII);
            sectionTag.AlignWithFillByte(0);
            IDataNodeWriter itemTag = complexTag.AddDataTag(DataTag.TAG_KEY, ContentAlignment.Align42);
            itemTag.Write(stItem, Encoding.ASCII);
            itemTag.AlignWithFillByte(0);

            reader = _onlineDevice.ExecuteService(taggedService);
            if ((reader != null) &&
                (reader.Header.CommandGroup == CommandGroupVisu.SETTINGSREPLAY) &&
                (reader.Header.Command == SettingsCommand.SRV_REMOVE_KEY))
            {
                foreach (IServiceTagReader tag in reader)
                {
                    if (tag.TagId == ComplexTag.TAG_REMOVE_KEY_RESPONSE)
                    {
                        tag.ReadUShort();            // return status
                        break;
                    }
                }
            }
        }

        #endregion // #region low level

    }

    #region command definitions

    /*  Used for GET and SET INI like data from/to the PLC
     *      INI is a file like structure, e.g. VisuRedundancyTCP is one used by redundancy WebVis TCP settings
     *      For each value the section/keyname according the data location must be used.
     */

    // Command group number
    internal class CommandGroupVisu
    {
        /// <summary>
        /// Requests go out with SETTINGS, while replies are checked against SETTINGSREPLAY, not
        /// against this value.
        /// </summary>
        public const ushort SETTINGS          = 6;
        public const ushort SETTINGSREPLAY    = 134;
    }

    // Command
    internal class SettingsCommand
    {
        /// <summary>
        /// The command code is sent in the request header and has to come back unchanged in the
        /// reply header for the helpers to accept the reply.
        /// </summary>
        public const ushort SRV_GET_INT_VALUE     = 0x1;
        public const ushort SRV_SET_INT_VALUE     = 0x2;
        public const ushort SRV_GET_STRING_VALUE  = 0x3;
        public const ushort SRV_SET_STRING_VALUE  = 0x4;
        public const ushort SRV_REMOVE_KEY        = 0x5;
    }

    // ComplexTags
    internal class ComplexTag
    {
        /// <summary>
        /// Every request uses complex tag 0x81 and every reply tag 0x1; only the command in the
        /// header tells the five operations apart.
        /// </summary>
        public const ushort TAG_GET_INT_VALUE   = 0x81;
        public const ushort TAG_GET_INT_RESPONSE = 0x1;
        public const ushort TAG_SET_INT_VALUE   = 0x81;
        public const ushort TAG_SET_INT_RESPONSE = 0x1;

        public const ushort TAG_GET_STRING_VALUE = 0x81;
        public const ushort TAG_GET_STRING_RESPONSE = 0x1;
        public const ushort TAG_SET_STRING_VALUE = 0x81;
        public const ushort TAG_SET_STRING_RESPONSE = 0x1;

        public const ushort TAG_REMOVE_KEY = 0x81;
        public const ushort TAG_REMOVE_KEY_RESPONSE = 0x1;
    }

    // Datatags
    internal class DataTag
    {
        /// <summary>
        /// Data tags inside the complex tag: section, key, and for set requests an integer or
        /// string value.
        /// </summary>
        public const ushort TAG_COMPONENT    = 0x10;
        public const ushort TAG_KEY          = 0x11;
        public const ushort TAG_INT_VALUE    = 0x12;
        public const ushort TAG_STRING_VALUE = 0x13;
    }


    #endregion // #region command definitions

}
