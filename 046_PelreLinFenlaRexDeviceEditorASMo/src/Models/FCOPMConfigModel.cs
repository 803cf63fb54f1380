/*
 * View model for a connector's protocol and station id settings, backed by FCOPMConfigParser.
 * Protocol choices are shown by their visible names. Setting SelectProtocol or StationId writes
 * the matching parser value straight away. InitializeData, run from Reload, copies parser values
 * into these properties. The station id bounds come from the parser's range.
 */
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using IConnectorContext = PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface.IConnectorContext;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Models
{
    internal class FCOPMConfigModel : BaseConfigModel<FCOPMConfigParser>
    {
        protected IList<string> _protocolItems;
        private String _selectProtocol;
        private UInt32 _stationId;

        internal FCOPMConfigModel(IConnectorContext connectorContext)
            : base(connectorContext) {
        }

        protected override void InitializeData() {
            // The setters write back to the parser only when the new value differs from the stored
            // field. For example, with a parser station id of 5 and a field of 0, the field
            // becomes 5 and 5 is written back. An equal value skips the write.
            this.StationId = this.ConfigParser.StationId.Value;
            this.SelectProtocol = GetCollectionSelection(this.ProtocolItems, this.ConfigParser.ProtocolItems,
                this.ConfigParser.Protocol);
        }

        public virtual IList<string> ProtocolItems {
            get {
                // The list is built once from the parser's items, and later reloads do not rebuild
                // it.
                if (_protocolItems == null) {
                    _protocolItems = new List<string>();
                    BuildUpCollection(_protocolItems, this.ConfigParser.ProtocolItems);
                }
                return _protocolItems;
            }
        }

        public String SelectProtocol {
            get { return this._selectProtocol; }
            set {
                if (this._selectProtocol != value) {
                    this._selectProtocol = value;
                    // The visible name is mapped back to its item's DDFValue, which becomes the
                    // parser's protocol value.
                    this.ConfigParser.Protocol.Value = this.ConfigParser.ProtocolItems
                        .FirstOrDefault(item => item.VisibleName.Equals(value)).DDFValue;
                }
            }
        }

        public UInt32 StationId {
            get { return this._stationId; }
            set {
                if (this._stationId != value) {
                    this._stationId = value;
                    this.ConfigParser.StationId.Value = value;
                }
            }
        }

        public UInt32 StationIdMaxVal {
            get {
                // The bound is computed on each read from the parser's current range.
                return this.ConfigParser.StationId.Range.Max();
            }
        }

        public UInt32 StationIdMinVal {
            get {
                return this.ConfigParser.StationId.Range.Min();
            }
        }
    }
}
