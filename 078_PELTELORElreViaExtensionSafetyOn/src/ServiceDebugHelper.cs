/*
 * Turns sub-node service error codes into readable log lines. GetLogPath and DoLogAppend read the
 * two command-line options that a Logger needs to be built. DbgWriteGlbError handles codes from
 * the global error tag, mixing SubNodeServiceErrors and Level7ReplyErrors. LogSvcError handles
 * SubNodeSrvReplyErrors from a service reply. Both take an already built Logger and must not be
 * given null, because they call Log on it directly. Both also write nothing for a code of 0.
 */
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{

	/// <summary>
	/// Summary description for ServiceDebugHelper.
	/// </summary>
	internal class ServiceDebugHelper
	{
		/// <summary>
		/// May return null or empty when the option is absent; Logger then disables itself.
		/// </summary>
		internal static string GetLogPath()
		{
			return APEnvironment.Engine.CommandLineManager.GetOption(OptionLogFile.CMD_NAME);			
		}

		internal static bool DoLogAppend()
		{
			bool bAppend;
			string append = APEnvironment.Engine.CommandLineManager.GetOption(OptionLogFileAppend.CMD_NAME);
			// bool.TryParse accepts "true" or "false" in any case; "False" gives false.
			if(bool.TryParse(append, out bAppend))
			{
				return bAppend;
			}
			// Null, empty or other text such as "no" falls back to appending.
			return true;
		}

		internal static void DbgWriteGlbError(Logger logger, UInt16 usCommand, UInt16 usBusType, string szAddress, UInt16 usError, UInt32 nId)
		{
			string sCmd;
			// Every command other than CheckSubNode (1), even an unknown one, gets the transmit
			// prefix with the id. For example, command 2 with id 7 gives "SNC -> GLOBERR
			// TransmitSvc Id 7".
			if(usCommand == SubNodeCommCommands.CheckSubNode)
			{
				sCmd = "SNC -> GLOBERR CheckSubNodeSvc";
			}
			else
			{
				sCmd = string.Format("SNC -> GLOBERR TransmitSvc Id {0}", nId);
			}

			// The two code tables do not overlap (0 to 3 versus 0x0300 to 0x0303), so they can
			// share one switch. For example, 0x0302 logs "service command is unknown".
			switch(usError)
			{
				case SubNodeServiceErrors.ErrDrvNotRegistered:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the F-SPS driver instance is not registered at the SNC service provider!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeServiceErrors.ErrServiceSizeMismatch:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the received service length does not match with the one of the service header !!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeServiceErrors.ErrServiceSizeNotSynced:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the buffer sizes of the standard SPS and the F-SPS are not synchronized yet!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case Level7ReplyErrors.ErrL7Incomplete:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: service is incomplete!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case Level7ReplyErrors.ErrL7TagMissing:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: tag is missing!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case Level7ReplyErrors.ErrL7UnknownCmd:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: service command is unknown!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case Level7ReplyErrors.ErrL7UnknownCmdGroup:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: service group is unknown!!",
						sCmd, usBusType, szAddress, usError);
					break;
				// Success writes nothing.
				case SubNodeServiceErrors.Ok:
					break;
				// Any code not listed is still logged, with its raw number.
				default:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}!!",
						sCmd, usBusType, szAddress, usError);
					break;
			}
		}

		internal static void LogSvcError(Logger logger, UInt16 usCommand, UInt16 usBusType, string szAddress, UInt16 usError, UInt32 nId)
		{
			string sCmd;
			// Unlike the global-error prefix, this one has no "Id" word. Command 2 with id 7 gives
			// "SNC -> RET TransmitSvc 7".
			if(usCommand == SubNodeCommCommands.CheckSubNode)
			{
				sCmd = "SNC -> RET CheckSubNodeSvc";
			}
			else
			{
				sCmd = string.Format("SNC -> RET TransmitSvc {0}", nId);
			}

			// Covers each reply code from 0 to 20. For example, 17 logs the reply-timeout text,
			// while 21 falls to the default.
			switch(usError)
			{
				// Success writes nothing.
				case SubNodeSrvReplyErrors.Ok:
					break;
				case SubNodeSrvReplyErrors.ErrFailed:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: non specific error while handling the service!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrAddressInvalid:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the F-SPS address is invalid!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrServiceProviderNotInitialized:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the SNC service provider is not fully initialized!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrServiceProviderStart:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the SNC service handler could not be registered at the RTS service handler!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrDriverInvalid:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the F-SPS driver instance is invalid and could not be registered at the SNC service provider!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrDriverAlreadyRegistered:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the F-SPS driver instance is already registered at the SNC service provider !!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrDriverMismatch:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the service was forwarded to the wrong F-SPS driver instance!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrBushandlerNotInitialized:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the underlying bus handler is not fully initialized!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrReaderFailed:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the service could not be read!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrWriterFailed:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the reply to a SNC service could not be written!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrCommNotOpen:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the communication channel to the F-SPS could not be opened!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrFSpsService2Big:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the safety online service is larger than the current communication buffer!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrFSpsSend:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the safety online service could not be sent to the F-SPS!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrFSpsSendTimeout:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the safety online service could not be sent to the F-SPS due to block timeout!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrFSpsSendAndReopen:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the safety online service could not be sent and the communication channel could not be opened again!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrFSpsReply:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the reply to a safety online service could not be read from the F-SPS!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrFSpsReplyTimeout:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the reply to a safety online service could not be read from the F-SPS due to block / message timeout!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrFSpsState:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: undefined state in the communication loop of the internal bus handler!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrScanFailed:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the scan of the F-SPS failed!!",
						sCmd, usBusType, szAddress, usError);
					break;
				case SubNodeSrvReplyErrors.ErrScanTimeout:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the scan of the F-SPS timed out!!",
						sCmd, usBusType, szAddress, usError);
					break;
				// Codes above 20 are logged with only their raw number.
				default:
					logger.Log("{0}: busType:{1}, adr:{2}, error:{3}!!",
						sCmd, usBusType, szAddress, usError);
					break;
			}
		}
	}
}
