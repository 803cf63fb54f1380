/*
 * Pairs a device parameter read or write request with the parameter-list node it was made for, so
 * a finished transaction can be traced back to its node. Each request property forwards to an
 * inner request built from the node's list parameter. Only Type and ParameterValue can also be
 * written through to it.
 */
using ALDARIO.Combivis.ParameterModel;
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;

namespace ALDARIO.Combivis.Base.ParameterList.Communication
{
    internal class ALDARIOListModelParaCommRequest : IKEBDeviceParameterCommRequest, IKEBCommRequest
    {
        private IKEBDeviceParameterCommRequest _request;

        /// <summary>
        /// Write form: ParameterListNode is set first because Parameter reads it to build the inner
        /// write request carrying valueToWrite.
        /// </summary>
        public ALDARIOListModelParaCommRequest(ALDARIOParameterListNode node, int valueToWrite)
        {
            ParameterListNode = node;
            _request = Parameter.CreateWriteRequest(valueToWrite);
        }

        public ALDARIOListModelParaCommRequest(ALDARIOParameterListNode node)
        {
            
            ParameterListNode = node;
            _request = Parameter.GetReadRequest();
        }

        public ALDARIOParameterListNode ParameterListNode { get; private set; }

        /// <summary>
        /// Resolved on every access from the node's current entry; if the entry is not an
        /// IDefaultParameterListEntry, the explicit cast throws.
        /// </summary>
        public IKEBDeviceParameter Parameter { get { return ((IDefaultParameterListEntry)ParameterListNode.ParameterListEntry).ListParameter; } }

        #region IKEBCommRequest

        public TransactionType Type { get { return _request.Type; } set { _request.Type = value; } }
        public ushort DeviceReference { get { return _request.DeviceReference; } }
        public int Service { get { return _request.Service; } }
        public bool IndirectSet { get { return _request.IndirectSet; } }
        public byte SetCodeOrSubIndex { get { return _request.SetCodeOrSubIndex; } }
        public ushort ParameterAddress { get { return _request.ParameterAddress; } }
        public int ParameterValue { get { return _request.ParameterValue; } set { _request.ParameterValue = value; } }

        #endregion  IKEBCommRequest
    }
}
