/*
 * Defines the wire constants of the sub-node communication service: the command group, its
 * commands, tag numbers, three separate error-code tables, scan types and global reply tags. It
 * also defines a plain holder for the result of a sub-node check. The error tables reuse small
 * numbers with different meanings, so a code can only be read in the context of the table its
 * source uses.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
	#region SNC service command groups

	internal class CommandGroups
	{
		/// <summary>
		/// The response group is the request group with the top bit set: 0x1C | 0x80 = 0x9C.
		/// </summary>
		public const UInt16 SubNodeCommunication = 0x1C;
		public const UInt16 SubNodeCommunicationResp = 0x9C;
	}
	#endregion

	#region SNC service commands
	internal class SubNodeCommCommands
	{
		public const UInt16 CheckSubNode = 0x1;
		public const UInt16 TransmitService = 0x2;
	}
	#endregion

	#region SNC service Level7 Reply Error codes
	
	/// <summary>
	/// Kept in the 0x0300 range so these codes can sit beside SubNodeServiceErrors in one switch
	/// without clashing.
	/// </summary>
	internal class Level7ReplyErrors
	{
		public const UInt16 ErrL7TagMissing = 0x0300;
		public const UInt16 ErrL7UnknownCmdGroup = 0x0301;
		public const UInt16 ErrL7UnknownCmd = 0x0302;
		public const UInt16 ErrL7Incomplete = 0x0303;
	}
	#endregion

	#region SNC service Tag definitions
	internal class SubNodeCommTags
	{
		/// <summary>
		/// The two acknowledgement tags have the top bit set, 0x80 + 1 and 0x80 + 2, while the data
		/// tags run from 0x01 to 0x08.
		/// </summary>
		public const Int32 GetNumSubNodesAck = 0x81;
		public const Int32 GetTransmitSvcAck = 0x82;
		public const Int32 SubNodeBusType = 0x01;
		public const Int32 SubNodeAlive = 0x02;
		public const Int32 SubNodeAddress = 0x03;
		public const Int32 SubNodeError = 0x04;
		public const Int32 TransmitServiceLength = 0x05;
		public const Int32 TransmitServiceData = 0x06;
		public const Int32 ReplyError = 0x07;
		public const Int32 Id = 0x8;
	}

	/// <summary>
	/// Codes 0 to 3 here share numbers, but not meanings, with SubNodeSrvReplyErrors 0 to 3;
	/// DbgWriteGlbError reads these.
	/// </summary>
	internal class SubNodeServiceErrors
	{
		public const UInt16 Ok = 0x0000;
		public const UInt16 ErrDrvNotRegistered = 0x0001;
		public const UInt16 ErrServiceSizeMismatch = 0x0002;
		public const UInt16 ErrServiceSizeNotSynced = 0x0003;
	}
	#endregion

	#region SNC service Extended information definitions
	/// <summary>
	/// A contiguous range from 0 to 20, which LogSvcError maps one by one.
	/// </summary>
	internal class SubNodeSrvReplyErrors
	{
		public const UInt16 Ok = 0;
		public const UInt16 ErrFailed = 1;
		public const UInt16 ErrAddressInvalid = 2;
		public const UInt16 ErrServiceProviderNotInitialized = 3;
		public const UInt16 ErrServiceProviderStart = 4;
		public const UInt16 ErrDriverInvalid = 5;
		public const UInt16 ErrDriverAlreadyRegistered = 6;
		public const UInt16 ErrDriverMismatch = 7;
		public const UInt16 ErrBushandlerNotInitialized = 8;
		public const UInt16 ErrReaderFailed = 9;
		public const UInt16 ErrWriterFailed = 10;
		public const UInt16 ErrCommNotOpen = 11;
		public const UInt16 ErrFSpsService2Big = 12;
		public const UInt16 ErrFSpsSend = 13;
		public const UInt16 ErrFSpsSendTimeout = 14;
		public const UInt16 ErrFSpsSendAndReopen = 15;
		public const UInt16 ErrFSpsReply = 16;
		public const UInt16 ErrFSpsReplyTimeout = 17;
		public const UInt16 ErrFSpsState = 18;
		public const UInt16 ErrScanFailed = 19;
		public const UInt16 ErrScanTimeout = 20;
	}
	#endregion

	#region SNC service contant data
	internal class SubNodeScanTypes
	{
		public const UInt16 EtherCAT = 1;
		public const UInt16 SingleShm = 2;
	}
	#endregion

	#region Global reply tags
	/// <summary>
	/// The error tags sit at the top of the 16-bit range, counting down from 0xFF7F, apart from the
	/// service result tag 0x01.
	/// </summary>
	internal enum GlobalReplyTags : int
	{
		TAG_ERROR = 0xFF7F,
		TAG_EXTERROR_INFO = 0xFF7E,
		TAG_USER_NOTIFY = 0xFF7D,
		TAG_SERVICE_RESULT = 0x01,
	}
	#endregion

	#region SNC service result definitions
	internal class CheckSubNodeSrvResult
	{
		UInt16	_usBusDrvID;
		string	_szAddress;
		bool	_bAlive;
		UInt16	_usError;
		bool	_bUkownError;

		/// <summary>
		/// A new result reports bus id 0, an empty address, not alive, error 0 and no unknown-error
		/// flag until the setters fill it.
		/// </summary>
		internal CheckSubNodeSrvResult()
		{
			_usBusDrvID = 0;
			_szAddress = string.Empty;
			_bAlive = false;
			_usError = 0;
			_bUkownError = false;
		}

		public UInt16 BusDrvID
		{
			get { return _usBusDrvID; }
			set { _usBusDrvID = value; }
		}

		public string Address
		{
			get { return _szAddress; }
			set { _szAddress = value; }
		}

		public bool Alive
		{
			get { return _bAlive; }
			set { _bAlive = value; }
		}

		public UInt16 Error
		{
			get { return _usError; }
			set { _usError = value; }
		}

		public bool UnkownError
		{
			get { return _bUkownError; }
			set { _bUkownError = value; }
		}
	}
	#endregion
}
