/*
 * Base class for shell-command services sent to an online device. Subclasses supply group and
 * command IDs, write parameter tags and parse reply tags, while the base runs the request-reply
 * cycle. Begin resets the error state, stores the device and starts the service. End waits for the
 * reply, reads every reply tag, handles the error and common-result tags itself and passes the
 * rest to ParseTags. It then throws the stored Exception or returns Result. Calls must pair Begin
 * and End on the same instance.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.Core.Interface.Exception;

namespace PelreLin.FenlaRex.Core.ShellCmds.ShellCmdsServices
{
    public abstract class ShellCmdServiceBase : IShellCmdService
    {
        /// <summary>
        /// Kept from Begin so EndExecuteShellCommand can end the service on the same device, which
        /// means one instance runs one command at a time.
        /// </summary>
        private IOnlineDevice _onlineDevice;

        public abstract string ServiceName { get; }
        public abstract int ServiceGroupID { get; }
        public abstract int ServiceCommandID { get; }
        public abstract string Result { get; }
        /// <summary>
        /// Reset to 0 on each Begin and set from the reply's common-result tag.
        /// </summary>
        public int ServiceErrorCode { get; set; }
        public Exception Exception { get; set; }

        public abstract void AddTagsField(ITaggedServiceWriter serviceWriter, string[] parameters);
        public abstract void ParseTags(IServiceTagReader tagReader);

        private void ParseErrors(IServiceTagReader tagReader)
        {
            // The code is read as a ushort. Unknown group or command gives
            // NotImplementedServiceException, and missing access rights gives
            // NoAccessRightsException. Any other code gives a plain Exception whose message is the
            // number, so code 7 gives the message "7".
            ushort errorCode = tagReader.ReadUShort();
            if (errorCode == Constants.ERR_UNKNOWN_GROUP || errorCode == Constants.ERR_UNKNOWN_CMD)
                Exception = new NotImplementedServiceException("Not Implemented Service");
            else if (errorCode == Constants.ERR_NO_ACCESS_RIGHTS)
                Exception = new NoAccessRightsException("No Access Rights");
            else
                Exception = new Exception(errorCode.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public IAsyncResult BeginExecuteShellCommand(IOnlineDevice onlineDevice,
            AsyncCallback callback, string[] parameters)
        {
            // A null device or parameter array throws before any state changes.
            if (onlineDevice == null || parameters == null)
                throw new AlignmentException("Parameter is null");

            Exception = null;
            ServiceErrorCode = 0;
            _onlineDevice = onlineDevice;
            // The group ID sent to the device combines the vendor ID with ServiceGroupID (see
            // GenerateCommandGroupID).
            ITaggedServiceWriter serviceWriter = onlineDevice.CreateService(GenerateCommandGroupID(ServiceGroupID),
                ServiceCommandID, 52565);

            // An empty array skips AddTagsField, so subclasses only see at least one parameter.
            if (parameters.Length > 0)
                AddTagsField(serviceWriter, parameters);

            // The device calls the caller's callback once the reply is in; the reply is ended and
            // parsed (once) by EndExecuteShellCommand.
            return onlineDevice.BeginExecuteService(serviceWriter, callback, null);
        }

        private void CBExecuteShellCommand(IAsyncResult asyncResult)
        {
            IServiceReader responses = _onlineDevice.EndExecuteService(asyncResult);

            // Every reply tag is visited in order, so a repeated tag overwrites the earlier value.
            foreach (IServiceTagReader tagReader in responses)
            {
                if (tagReader.TagId == Constants.ERROR_UNSUPPORT_SERVICE)
                    ParseErrors(tagReader);
                else if (tagReader.TagId == Constants.TAG_COMMON_RESULT)
                    ServiceErrorCode = tagReader.ReadInt();
                else
                    ParseTags(tagReader);
            }
        }

        public string EndExecuteShellCommand(IAsyncResult asyncResult)
        {
            if (asyncResult == null)
                throw new AlignmentException("AsyncResult is null");
            // Blocks until the reply is in and parses it here, so Result and Exception are read only
            // after parsing.
            if (!asyncResult.IsCompleted)
                asyncResult.AsyncWaitHandle.WaitOne();

            CBExecuteShellCommand(asyncResult);

            // The stored exception object itself is thrown, not a wrapper.
            if (Exception != null) { throw Exception; }

            return Result;
        }

        private long GenerateCommandGroupID(int groupID)
        {
            // The vendor ID is shifted and masked into the high bits, and the group ID is added in
            // the low bits. The group ID must fit below the shift, or it carries into the vendor
            // bits.
            return (((long)Constants.VENDOR_ID << Constants.SHIFT_16_BITS) & Constants.HIGH_BITS_MASK) + groupID;
        }

        public string SyncExecuteShellCommand(IOnlineDevice onlineDevice,
            string[] parameters)
        {
            // No callback is passed, and End blocks on the wait handle, so this returns only after
            // the reply is parsed.
            return EndExecuteShellCommand(BeginExecuteShellCommand(onlineDevice, null, parameters));
        }
    }
}
