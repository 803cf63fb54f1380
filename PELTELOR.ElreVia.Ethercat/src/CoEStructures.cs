// Written for this build: the EtherCAT plug-in's requests of the CoE online page: a CoE read/write request (service
// ETCOnlineServiceType.CoEService), a raw mailbox request (MailboxService), and the frames of the CoE SDO information
// protocol that the page scans a slave's object dictionary with (layouts of the public CoE specification: a 2-byte CoE
// header, a 4-byte SDO information header, then the request or response of the op code, little endian).
using System;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>A CoE read or write of one object entry (segmented by the page in packets of up to 255 bytes).</summary>
    public class ETCCoERequestResponse
    {
        public enum ETCCoESDOCommands : byte
        {
            SDOREAD = 0,
            SDOWRITE = 1,
            SDOREADRESPONSE = 2,
            SDOWRITERESPONSE = 3,
            SDOERROR = 4
        }

        public ETCCoESDOCommands bySDOCommand;
        public ushort uiIndex;
        public byte bySubIndex;
        public ushort uiCompleteDataSize;
        public ushort uiPacketOffset;
        public byte byPacketSize;
        /// <summary>A write's whole data; after a read or an error the data the reply carried.</summary>
        public byte[] byData;
    }

    /// <summary>A raw mailbox frame to or from a slave (mailbox type 3: CoE).</summary>
    public class ETCMailboxRequestResponse
    {
        /// <summary>The mailbox type (0xFF in a reply: the slave did not answer).</summary>
        public byte byMailboxType;
        /// <summary>Only read the slave's mailbox (nothing is written).</summary>
        public bool xReadOnlyMailbox;
        public ushort uiPacketSize;
        public byte[] abyData = new byte[0];
    }

    /// <summary>The op codes of the SDO information protocol.</summary>
    public enum ETC_SDO_INFO_REQUESTRESPONSE : byte
    {
        SDO_INFO_GET_OD_LIST_REQUEST = 1,
        SDO_INFO_GET_OD_LIST_RESPONSE = 2,
        SDO_INFO_GET_OBJECT_DESCRIPTION_REQUEST = 3,
        SDO_INFO_GET_OBJECT_DESCRIPTION_RESPONSE = 4,
        SDO_INFO_GET_ENTRY_DESCRIPTION_REQUEST = 5,
        SDO_INFO_GET_ENTRY_DESCRIPTION_RESPONSE = 6,
        SDO_INFO_GET_ERROR_REQUEST = 7
    }

    /// <summary>The lists of objects the SDO information protocol gives.</summary>
    public enum ETC_SDO_INFO_LIST_TYPE : ushort
    {
        GetNumberOfObjects = 0,
        AllObjects = 1,
        RxPdoMappable = 2,
        TxPdoMappable = 3,
        StoredForReplacement = 4,
        StartupParameters = 5
    }

    /// <summary>The CoE header: a number (9 bits) and the service (the high nibble of the second byte, kept shifted: 0x80 = SDO information, 0x20 = SDO request).</summary>
    public class ETCStructCanOpenHeader
    {
        public ETCStructCanOpenHeader(ushort usNumber, byte byService)
        {
            Number = (ushort)(usNumber & 0x1FF);
            Service = (byte)(byService & 0xF0);
        }

        public ETCStructCanOpenHeader(byte[] data, int nOffset)
        {
            ushort usWord = BitConverter.ToUInt16(data, nOffset);
            Number = (ushort)(usWord & 0x1FF);
            Service = (byte)((usWord >> 8) & 0xF0);
        }

        public ushort Number { get; }

        public byte Service { get; }

        public IList<byte> ToByteList
        {
            get { return new[] { (byte)(Number & 0xFF), (byte)(((Number >> 8) & 0x01) | Service) }; }
        }
    }

    /// <summary>The SDO information header: op code, whether fragments follow, how many.</summary>
    public class ETCStructCanSdoInfoHeader
    {
        public ETCStructCanSdoInfoHeader(ETC_SDO_INFO_REQUESTRESPONSE opCode, ushort usFragmentsLeft)
        {
            OpCode = opCode;
            FragmentsLeft = usFragmentsLeft;
        }

        public ETCStructCanSdoInfoHeader(byte[] data, int nOffset)
        {
            OpCode = (ETC_SDO_INFO_REQUESTRESPONSE)(data[nOffset] & 0x7F);
            FragmentsFollow = (data[nOffset] & 0x80) != 0;
            FragmentsLeft = BitConverter.ToUInt16(data, nOffset + 2);
        }

        public ETC_SDO_INFO_REQUESTRESPONSE OpCode { get; }

        public bool FragmentsFollow { get; }

        public ushort FragmentsLeft { get; }

        public IList<byte> ToByteList
        {
            get
            {
                return new[] { (byte)((byte)OpCode | (FragmentsFollow ? 0x80 : 0)), (byte)0, (byte)(FragmentsLeft & 0xFF), (byte)(FragmentsLeft >> 8) };
            }
        }
    }

    /// <summary>A request for a list of objects, or its response (the list type and the objects' indexes).</summary>
    public class ETCStructCanSdoInfoODList
    {
        public ETCStructCanSdoInfoODList(ETC_SDO_INFO_LIST_TYPE listType)
        {
            ListType = listType;
        }

        public ETCStructCanSdoInfoODList(byte[] data, int nOffset, int nCount)
        {
            ListType = (ETC_SDO_INFO_LIST_TYPE)BitConverter.ToUInt16(data, nOffset);
            for (int i = 0; i < nCount && nOffset + 2 + 2 * i + 1 < data.Length; i++)
                IndexList.Add(BitConverter.ToUInt16(data, nOffset + 2 + 2 * i));
        }

        public ETC_SDO_INFO_LIST_TYPE ListType { get; }

        public List<ushort> IndexList { get; } = new List<ushort>();

        public IList<byte> ToByteList
        {
            get { return BitConverter.GetBytes((ushort)ListType); }
        }
    }

    /// <summary>A request for an object's description, or its response (data type, highest sub-index, object code, name).</summary>
    public class ETCStructCanSdoInfoObjectDescription
    {
        public ETCStructCanSdoInfoObjectDescription(ushort usIndex)
        {
            Index = usIndex;
        }

        public ETCStructCanSdoInfoObjectDescription(byte[] data, int nOffset)
        {
            Index = BitConverter.ToUInt16(data, nOffset);
            DataType = BitConverter.ToUInt16(data, nOffset + 2);
            MaxSubIndex = data[nOffset + 4];
            ObjectCode = data[nOffset + 5];
            Name = data.Length > nOffset + 6 ? Encoding.ASCII.GetString(data, nOffset + 6, data.Length - nOffset - 6).TrimEnd('\0') : string.Empty;
        }

        public ushort Index { get; }

        public ushort DataType { get; }

        public byte MaxSubIndex { get; }

        public byte ObjectCode { get; }

        public string Name { get; } = string.Empty;

        /// <summary>The sub-index whose entry description the scan asks for next.</summary>
        public byte CurrentSubIndex { get; set; }

        public IList<byte> ToByteList
        {
            get { return BitConverter.GetBytes(Index); }
        }
    }

    /// <summary>A request for an entry's description, or its response (data type, bit length, access, name).</summary>
    public class ETCStructCanSdoInfoEntryDescription
    {
        public ETCStructCanSdoInfoEntryDescription(ushort usIndex, byte bySubIndex, byte byValueInfo)
        {
            Index = usIndex;
            SubIndex = bySubIndex;
            ValueInfo = byValueInfo;
        }

        public ETCStructCanSdoInfoEntryDescription(byte[] data, int nOffset)
        {
            Index = BitConverter.ToUInt16(data, nOffset);
            SubIndex = data[nOffset + 2];
            ValueInfo = data[nOffset + 3];
            DataType = BitConverter.ToUInt16(data, nOffset + 4);
            BitLength = BitConverter.ToUInt16(data, nOffset + 6);
            ObjectAccess = BitConverter.ToUInt16(data, nOffset + 8);
            Name = data.Length > nOffset + 10 ? Encoding.ASCII.GetString(data, nOffset + 10, data.Length - nOffset - 10).TrimEnd('\0') : string.Empty;
        }

        public ushort Index { get; }

        public byte SubIndex { get; }

        public byte ValueInfo { get; }

        public ushort DataType { get; }

        public ushort BitLength { get; }

        public ushort ObjectAccess { get; }

        public string Name { get; } = string.Empty;

        public IList<byte> ToByteList
        {
            get { return new[] { (byte)(Index & 0xFF), (byte)(Index >> 8), SubIndex, ValueInfo }; }
        }
    }

    /// <summary>A read or write of a row of the CoE online page, waiting in the page's queue.</summary>
    public class StackSdoObject
    {
        public StackSdoObject(SDOSelectNode node, bool bWrite)
        {
            Node = node;
            Write = bWrite;
        }

        public SDOSelectNode Node { get; }

        public bool Write { get; }
    }
}
