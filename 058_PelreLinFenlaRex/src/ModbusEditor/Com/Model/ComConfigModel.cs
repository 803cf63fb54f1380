/*
 * Backs a serial-port settings editor for a connector's device. A ComConfigParser is created on
 * first use over a ConnectorEditorObjectProvider, and each UART setting is exposed as a list of
 * visible names plus a selected name. Setters map a chosen visible name back to the parser's
 * enumeration entry and write that entry's DDFValue into the matching parser component. Reload
 * reloads the parser's configuration and then copies the parser's current values into the
 * selections through those same setters. Dispose releases the object provider, which this model
 * owns.
 */
namespace PelreLin.FenlaRex.ModbusEditor.Com.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.DeviceObject;
    using Sdk.ConfigurableComponent;

    public class ComConfigModel : IDisposable
    {
        protected IConnectorContext _connectorContext;
        protected ConnectorEditorObjectProvider _deviceObjProvider;
        protected ComConfigParser _comConfigParser;
        /// <summary>
        /// The item lists stay null until their property is first read, are then filled once from
        /// the parser and cached, and are not rebuilt by Reload.
        /// </summary>
        protected IList<string> _portTypeItems = null;
        protected IList<string> _baudRateItems = null;
        protected IList<string> _parityItems = null;
        protected IList<string> _dataBitsItems = null;
        protected IList<string> _StopBitsItems = null;
        /// <summary>
        /// Selection fields hold visible names as they appear in the item lists, not DDF values;
        /// they stay null until InitializeData or a setter assigns them.
        /// </summary>
        protected string _selectPortType = null;
        private string _selectBaudRate = null;
        private string _selectParity = null;
        protected string _selectDataBits = null;
        private string _selectStopBits = null;
        private uint _delayTime = 0;
        private TransMode _selectTransMode;
        private bool disposed = false;

        public ComConfigModel(IConnectorContext connectorContext)
        {
            // The constructor only builds the object provider from the device's project handle,
            // object GUID and the editor frame; no configuration is read until the parser or a
            // property is first used.
            _connectorContext = connectorContext;
            IDeviceObject device = _connectorContext.GetDevice(false);
            _deviceObjProvider = new ConnectorEditorObjectProvider(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid, _connectorContext.GetConnectorEditorFrame());
        }

        public virtual void Reload()
        {
            // The configuration must be loaded before InitializeData runs, because InitializeData
            // reads the parser's current values.
            ComConfigParser.LoadConfiguration();
            InitializeData();
        }

        protected virtual void InitializeData()
        {
            // Each selection becomes the list entry that matches the parser's current value: an
            // empty string when no parser item has that value, or null when the list lacks the
            // name; the setter then writes the same DDF value back to the parser.
            SelectPortType = GetCollectionSelection(PortTypeItems, ComConfigParser.PortTypeItems, ComConfigParser.PortType);
            SelectBaudRate = GetCollectionSelection(BaudRateItems, ComConfigParser.BaudRateItems, ComConfigParser.BaudRate);
            SelectParity = GetCollectionSelection(ParityItems, ComConfigParser.ParityItems, ComConfigParser.Parity);
            SelectDataBits = GetCollectionSelection(DataBitsItems, ComConfigParser.DataBitsItems, ComConfigParser.DataBits);
            SelectStopBits = GetCollectionSelection(StopBitsItems, ComConfigParser.StopBitsItems, ComConfigParser.StopBits);
            SelectTransMode = ComConfigParser.TransMode;
            // The delay is assigned directly from the parser's numeric value, with no lookup in a
            // list.
            DelayTime = ComConfigParser.DelayTime.Value;
        }

        /// <summary>
        /// Device Configuration Parser
        /// </summary>
        public virtual ComConfigParser ComConfigParser
        {
            get
            {
                // The parser is created with a null second argument and loaded once; later reads
                // return the same instance.
                if (_comConfigParser == null)
                {
                    _comConfigParser = new ComConfigParser(_deviceObjProvider, null);
                    _comConfigParser.LoadConfigData();
                }
                return _comConfigParser;
            }
        }

        public virtual IList<string> PortTypeItems
        {
            get
            {
                // Visible names are copied in the parser's order; if the parser's list is null, an
                // empty list is still cached.
                if (_portTypeItems == null)
                {
                    _portTypeItems = new List<string>();

                    BuildUpCollection(_portTypeItems, ComConfigParser.PortTypeItems);
                }
                return _portTypeItems;
            }
        }

        /// <summary>
        /// Get Baud rate
        /// </summary>
        public virtual IList<string> BaudRateItems
        {
            get
            {
                if (_baudRateItems == null)
                {
                    _baudRateItems = new List<string>();

                    BuildUpCollection(_baudRateItems, ComConfigParser.BaudRateItems);
                }
                return _baudRateItems;
            }
        }

        /// <summary>
        /// Get parity list
        /// </summary>
        public virtual IList<string> ParityItems
        {
            get
            {
                if (_parityItems == null)
                {
                    _parityItems = new List<string>();

                    BuildUpCollection(_parityItems, ComConfigParser.ParityItems);
                }
                return _parityItems;
            }
        }

        public virtual IList<string> DataBitsItems
        {
            get
            {
                if (_dataBitsItems == null)
                {
                    _dataBitsItems = new List<string>();

                    BuildUpCollection(_dataBitsItems, ComConfigParser.DataBitsItems);
                }
                return _dataBitsItems;
            }
        }

        public virtual IList<string> StopBitsItems
        {
            get
            {
                if (_StopBitsItems == null)
                {
                    _StopBitsItems = new List<string>();

                    BuildUpCollection(_StopBitsItems, ComConfigParser.StopBitsItems);
                }
                return _StopBitsItems;
            }
        }

        public virtual string SelectPortType
        {
            get
            {
                return _selectPortType;
            }
            set
            {
                // The comparison is ordinal, so assigning the current value again writes nothing,
                // while a value differing only in case is stored and written.
                if (_selectPortType != value)
                {
                    _selectPortType = value;
                    // The match ignores case under the current culture, so "abc" would select a
                    // parser item named "ABC". A null value or an unknown name updates the field
                    // but leaves the parser unchanged, so the model and the parser can then
                    // disagree.
                    var enumItem = ComConfigParser.PortTypeItems.FirstOrDefault(item => item.VisibleName.Equals(value, StringComparison.CurrentCultureIgnoreCase));
                    if (enumItem != null)
                    {
                        ComConfigParser.PortType.Value = enumItem.DDFValue;
                    }
                }
            }
        }

        public string SelectBaudRate
        {
            get
            {
                return _selectBaudRate;
            }
            set
            {
                // Works like SelectPortType: an unmatched name is kept locally but never reaches
                // the parser's BaudRate.
                if (_selectBaudRate != value)
                {
                    _selectBaudRate = value;
                    var enumItem = ComConfigParser.BaudRateItems.FirstOrDefault(item => item.VisibleName.Equals(value, StringComparison.CurrentCultureIgnoreCase));
                    if (enumItem != null)
                    {
                        ComConfigParser.BaudRate.Value = enumItem.DDFValue;
                    }
                }
            }
        }

        public string SelectParity
        {
            get
            {
                return _selectParity;
            }
            set
            {
                // Works like SelectPortType for parity: only a name found in the parser's
                // ParityItems changes the parser value.
                if (_selectParity != value)
                {
                    _selectParity = value;
                    var enumItem = ComConfigParser.ParityItems.FirstOrDefault(item => item.VisibleName.Equals(value, StringComparison.CurrentCultureIgnoreCase));
                    if (enumItem != null)
                    {
                        ComConfigParser.Parity.Value = enumItem.DDFValue;
                    }
                }
            }
        }

        public virtual string SelectDataBits
        {
            get
            {
                return _selectDataBits;
            }
            set
            {
                // Works like SelectPortType for data bits; this member is virtual so derived
                // models can change the mapping.
                if (_selectDataBits != value)
                {
                    _selectDataBits = value;
                    var enumItem = ComConfigParser.DataBitsItems.FirstOrDefault(item => item.VisibleName.Equals(value, StringComparison.CurrentCultureIgnoreCase));
                    if (enumItem != null)
                    {
                        ComConfigParser.DataBits.Value = enumItem.DDFValue;
                    }
                }
            }
        }

        public string SelectStopBits
        {
            get
            {
                return _selectStopBits;
            }
            set
            {
                // Works like SelectPortType for stop bits; unmatched names are not written.
                if (_selectStopBits != value)
                {
                    _selectStopBits = value;
                    var enumItem = ComConfigParser.StopBitsItems.FirstOrDefault(item => item.VisibleName.Equals(value, StringComparison.CurrentCultureIgnoreCase));
                    if (enumItem != null)
                    {
                        ComConfigParser.StopBits.Value = enumItem.DDFValue;
                    }
                }
            }
        }

        public uint DelayTime
        {
            get
            {
                return _delayTime;
            }
            set
            {
                // No range check is made here; DelayTimeMinVal and DelayTimeMaxVal expose the
                // bounds separately, and the value is written to the parser unchanged.
                if (_delayTime != value)
                {
                    _delayTime = value;
                    ComConfigParser.DelayTime.Value = value;
                }
            }
        }

        public virtual uint DelayTimeMaxVal
        {
            get
            {
                // The bound is read from the parser's delay component on every access and is not
                // cached.
                return ComConfigParser.DelayTime.Range.Max();
            }
        }

        public virtual uint DelayTimeMinVal
        {
            get
            {
                return ComConfigParser.DelayTime.Range.Min();
            }
        }

        public virtual bool IsDelayTimeWritable
        {
            get
            {
                AccessRight accessRight;
                // When the access right cannot be obtained, the delay is treated as not writable.
                if (!ComConfigParser.DelayTime.GetAccessRight(false, out accessRight))
                {
                    return false;
                }
                // Only the ReadWrite and Write rights count as writable; any other right returns
                // false.
                return (accessRight.Equals(AccessRight.ReadWrite) || accessRight.Equals(AccessRight.Write));
            }
        }

        public TransMode SelectTransMode
        {
            get
            {
                return _selectTransMode;
            }
            set
            {
                if (_selectTransMode != value)
                {
                    _selectTransMode = value;
                    // The transmission mode is an enum, so it is passed to the parser as is, with
                    // no name lookup.
                    ComConfigParser.TransMode = value;
                }
            }
        }

        public string DefaultRTUDataBits
        {
            get
            {
                // Returns the visible name of the first data-bits item whose DDF value equals the
                // RTU default. object.Equals requires both the type and the value to match, so a
                // boxed value of another numeric type does not count as equal.
                foreach (var dataBit in ComConfigParser.DataBitsItems)
                {
                    if (object.Equals(dataBit.DDFValue, ComConstants.DEFAULT_RTU_DATA_BITS))
                    {
                        return dataBit.VisibleName;
                    }
                }
                // An empty string means the parser offers no item with the default value.
                return string.Empty;
            }
        }

        /// <summary>
        /// Some uart setting should in specified collection.
        /// </summary>
        protected void BuildUpCollection(ICollection<string> collectionItems, IList<EnumerationClass> configItems)
        {
            // Null arguments are ignored without an error; the target is appended to, not cleared
            // first.
            if (configItems == null || collectionItems == null)
            {
                return;
            }
            for (int i = 0; i < configItems.Count; i++)
            {
                collectionItems.Add(configItems[i].VisibleName);
            }
        }

        protected string GetCollectionSelection(IEnumerable<string> collectionItems, IEnumerable<EnumerationClass> configItems, EnumerationComponent<EnumerationClass> configEnum)
        {
            // Two-step lookup: first find the parser item whose DDF value equals the component's
            // current value, then return the list entry with that item's visible name.
            var configItem = configItems.FirstOrDefault(sub => sub.DDFValue.Equals(configEnum.Value));
            if (configItem == null)
            {
                return string.Empty;
            }
            // Can return null when the cached list has no entry with that visible name.
            return collectionItems.FirstOrDefault(item => item.Equals(configItem.VisibleName, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (disposed)
            {
                return;
            }
            if (disposing)
            {
                // The provider is released only on the disposing path and the field is cleared, so
                // it is not reused afterwards.
                _deviceObjProvider.Dispose();
                _deviceObjProvider = null;
            }
            disposed = true;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup, then tells the runtime that finalization is not needed for
            // this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
