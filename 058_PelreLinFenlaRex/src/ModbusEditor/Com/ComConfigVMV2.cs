/*
 * A view model that loads serial port settings from a ComConfigModelV2. It offers only the port
 * ids the chosen port type supports and only the parity values the chosen data bits allow, and
 * writes the user's choices back to the model. InitializeData copies the model's values in and
 * builds both lists. When the port type or the data bits change, the matching list is rebuilt and
 * its selection is picked again. Validation runs through the PropertyValidate methods, and those
 * methods delegate to the model's TryValid checks.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ModbusEditor.Com.Model;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;

namespace PelreLin.FenlaRex.ModbusEditor.Com
{
    public class ComConfigVMV2 : ComConfigVM
    {
        /// <summary>
        /// Wraps a port id so the list can show it as text formatted in the current culture.
        /// </summary>
        public class PortIdItem
        {
            /// <summary>Port Id</summary>
            public ushort Id { get; set; }

            internal PortIdItem(ushort id)
            {
                Id = id;
            }
            public override string ToString()
            {
                return Id.ToString(CultureInfo.CurrentCulture);
            }
        }

        #region Field

        /// <summary>
        ///  when new item's selected, only with this bind property can notify backend model
        /// </summary>
        private PortIdItem _selectPortId;

        /// <summary>
        /// Rebuilt in place by UpdatePortIdItems (Clear, then Add), so views bound to it keep the
        /// same collection instance.
        /// </summary>
        public ObservableCollection<PortIdItem> PortIdItems { get; private set; } = new ObservableCollection<PortIdItem>();
        #endregion

        public ComConfigVMV2(IConnectorContext connectorContext) : base(connectorContext)
        {

        }

        #region Override
        /// <summary>
        /// Parity, data bits and port type are written to their backing fields, not through the
        /// overriding setters, so UpdateSelectParity and UpdateSelectPortId do not run here. The
        /// model's stored values are kept even when they are not in the rebuilt lists, and the
        /// validators at the end report them.
        /// </summary>
        protected override void InitializeData()
        {
            SelectBaudRate = this.ComConfigModel.SelectBaudRate;
            _selectParity = this.ComConfigModel.SelectParity;
            _selectDataBits = this.ComConfigModel.SelectDataBits;
            UpdateParityItems();

            SelectStopBits = this.ComConfigModel.SelectStopBits;
            SelectTransMode = this.ComConfigModel.SelectTransMode;
            DelayTime = ComConfigModel.DelayTime;

            _selectPortType = this.ComConfigModel.SelectPortType;
            UpdatePortIdItems(this.SelectPortType);
            // If the model's PortId is not among the supported ids, this stays null and the
            // SelectPortId validator reports an invalid port id.
            _selectPortId = PortIdItems.FirstOrDefault(item => item.Id == this.Model.PortId);

            // These four were set on fields, bypassing their setters, so validation and change
            // notification are raised here instead.
            RaisePropertyValidator("SelectPortType", _selectPortType);
            RaisePropertyValidator("SelectPortId", _selectPortId);
            RaisePropertyValidator("SelectDataBits", _selectDataBits);
            RaisePropertyValidator("SelectParity", _selectParity);
        }

        /// <summary>
        ///  use <see cref="ComConfigModelV2"/> replace generic <see cref="ComConfigModel"/>
        /// </summary>
        public override ComConfigModel ComConfigModel
        {
            get
            {
                // When the backing field is null, a ComConfigModelV2 is created from the connector
                // context; otherwise the field is returned as it is.
                if (_comConfigModel == null)
                {
                    this._comConfigModel = new ComConfigModelV2(this._connectorContext);
                }
                return this._comConfigModel;
            }
        }

        private ComConfigModelV2 Model
        {
            // Yields null if ComConfigModel is not a ComConfigModelV2, and every member below
            // dereferences it.
            get { return ComConfigModel as ComConfigModelV2; }
        }
        #endregion

        #region Function

        public PortIdItem SelectPortId
        {
            get { return _selectPortId; }
            set
            {
                // The value is stored and notified even when it is not in the list, for example
                // null. Model.PortId changes only when the value is one of the current items,
                // compared by reference, so selecting null leaves the model unchanged.
                SetPropertyUpdate(ref _selectPortId, value, nameof(SelectPortId));
                if (PortIdItems.Any(item => item == value))
                    Model.PortId = value.Id;
            }
        }

        public override string SelectPortType
        {
            get { return base.SelectPortType; }
            set
            {
                // The order matters: the type is stored first, then the id list is rebuilt for it,
                // then the selection is picked. Picking before rebuilding would choose from the
                // old type's ids.
                base.SelectPortType = value;
                UpdatePortIdItems(value);
                UpdateSelectPortId();
            }
        }

        protected void UpdatePortIdItems(string portType)
        {
            // Because the list is cleared first, a type with null or no supported ids leaves it
            // empty.
            PortIdItems.Clear();

            var ids = Model.GetSupportedPortIds(portType);
            if (ids != null && ids.Any())
            {
                foreach (var id in ids)
                {
                    PortIdItems.Add(new PortIdItem(id));
                }
            }
        }

        protected void UpdateSelectPortId()
        {
            // Keeps the model's current id if the new type supports it, otherwise takes the first
            // item. For example, with PortId 3 and supported ids 1 and 2, item 1 is selected and
            // Model.PortId becomes 1. On an empty list null is selected and the model keeps its
            // id.
            var selectItem = PortIdItems.FirstOrDefault(item => item.Id == Model.PortId);
            // if null select first.
            if (selectItem == null)
                selectItem = PortIdItems.FirstOrDefault();
            SelectPortId = selectItem;
        }

        public override string SelectDataBits
        {
            get { return base.SelectDataBits; }
            set
            {
                base.SelectDataBits = value;
                UpdateParityItems();
                UpdateSelectParity();
            }
        }

        protected void UpdateParityItems()
        {
            // Matches by formatting each supported data-bit Value in the current culture and
            // comparing the result with the SelectDataBits string, such as "7" against "7".
            var dataBit = Model.SupportedDataBits.FirstOrDefault(item => item.Value.ToString(CultureInfo.CurrentCulture) == SelectDataBits);
            // With no matching data-bit entry or no parity list for it, the view falls back to a
            // copy of every parity the model offers.
            if (dataBit == null || dataBit.SupportedParity == null || !dataBit.SupportedParity.Any())
            {
                // new ObservableCollection is same data as ComConfigModel.ParityItems some changes in it not affect model.
                ParityItems = new ObservableCollection<string>(this.ComConfigModel.ParityItems);
                this.RaisePropertyChanged("ParityItems");
                return;
            }

            // Keeps the supported parities that the model also lists, in SupportedParity order.
            // For example, supported None, Even, Mark against model None, Odd, Even gives None,
            // Even.
            var items = new ObservableCollection<string>();
            foreach (var parity in dataBit.SupportedParity)
            {
                if (ComConfigModel.ParityItems.Any(item => item == parity))
                {
                    items.Add(parity);
                }
            }
            ParityItems = items;
            this.RaisePropertyChanged("ParityItems");
        }

        protected void UpdateSelectParity()
        {
            // With no parity options the current selection is left unchanged.
            if (!ParityItems.Any())
                return;

            // Keeps the current parity if it is still allowed, otherwise takes the first option.
            var selectItem = ParityItems.FirstOrDefault(item => item == SelectParity);
            if (selectItem == null) // if null select first
                selectItem = ParityItems.First();
            SelectParity = selectItem; // force select new item
            this.RaisePropertyChanged("SelectParity");
        }
        #endregion
        /// <summary>
        /// Validates before raising the change, so the view rereads the value together with its
        /// fresh error state.
        /// </summary>
        protected virtual void RaisePropertyValidator<T>(string name, T value)
        {
            ValidateProperty(name, value);
            this.RaisePropertyChanged(name);
        }

        #region Validate

        [PropertyValidate("SelectPortType")]
        public string ValidatePortType(string portType)
        {
            string error;
            // Only the error text from the out parameter is returned; the boolean result is not
            // used.
            Model.TryValidPortType(portType, out error);
            return error;
        }

        [PropertyValidate("SelectPortId")]
        public string ValidatePortNumber(PortIdItem value)
        {
            var portNo = string.Empty;
            // A null selection, such as when no supported id matched, gets the invalid-port text
            // without asking the model.
            if (Equals(value, null))
            {
                portNo = Resources.MODBUSCOM_COM_INVALID_PORT_ID;
            }
            else
            {
                Model.TryValidPortNumber(value.Id, out portNo);
            }
            return portNo;
        }

        [PropertyValidate("SelectParity")]
        public string ValidateParity(string parity)
        {
            string error;
            Model.TryValidParity(parity, out error);
            return error;
        }

        [PropertyValidate("SelectDataBits")]
        public string ValidateDataBits(string dataBit)
        {
            string error;
            Model.TryValidDataBits(dataBit, out error);
            return error;
        }
        #endregion
    }
}
