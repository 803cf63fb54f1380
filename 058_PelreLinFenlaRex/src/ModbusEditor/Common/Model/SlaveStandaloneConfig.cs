/*
 * Builds eighteen UInt32Component parameters for one connector and derives twelve upper limits for
 * them. The parameters come in register and coil blocks of the MW, QW and IW groups, and each
 * block has a device start address, a quantity and a start address. The constructor stores the
 * device object provider and identifier. Initialize then creates every component through a
 * ConnectorParameterProvider and calls InitData, which loads each component, registers it in
 * _subComponents under its public property name, and finally calls InitDataRange. InitDataRange
 * first takes each limit from the matching component's Range, then lets sizes from the root
 * controller's target settings replace the QW, IW and MW limits. Until Initialize has run, the
 * component properties return null and the limits stay zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Project;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core.SpecificUIObjects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PelreLin.FenlaRex.ModbusEditor.Common.Service.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Common.Model
{
    /// <summary>
    /// The component getters return the same instances that InitData registers in _subComponents,
    /// so a change made through either path reaches one object.
    /// </summary>
    public class SlaveStandaloneConfig : BoolComponent, IStandaloneConfig
    {
        private const string CUSTOM_MODBUS_SECTION = "modbus";

        /// <summary>
        /// Both values go into every ConnectorParameterProvider built in Initialize, and
        /// InitDataRange uses the provider's object GUID and project handle to find the root
        /// controller.
        /// </summary>
        private IDeviceObjectProvider2 _devObjProvider;
        private string _devObjIdentifier;

        #region Members
        /// <summary>
        /// Within each group of three, the components share the same provider setup and differ only
        /// in the CommonConstants identifier passed in Initialize. Because they are protected, a
        /// subclass can assign them before InitData runs.
        /// </summary>
        protected UInt32Component _MWRegDevStartAddr;
        protected UInt32Component _MWRegQuantity;
        protected UInt32Component _MWRegStartAddr;

        protected UInt32Component _MWCoilsDevStartAddr;
        protected UInt32Component _MWCoilsQuantity;
        protected UInt32Component _MWCoilsStartAddr;

        protected UInt32Component _QWRegDevStartAddr;
        protected UInt32Component _QWRegQuantity;
        protected UInt32Component _QWRegStartAddr;

        protected UInt32Component _QWCoilsDevStartAddr;
        protected UInt32Component _QWCoilsQuantity;
        protected UInt32Component _QWCoilsStartAddr;

        protected UInt32Component _IWRegDevStartAddr;
        protected UInt32Component _IWRegQuantity;
        protected UInt32Component _IWRegStartAddr;

        protected UInt32Component _IWCoilsDevStartAddr;
        protected UInt32Component _IWCoilsQuantity;
        protected UInt32Component _IWCoilsStartAddr;
        #endregion

        public SlaveStandaloneConfig(IDeviceObjectProvider2 devObjProvider, string devObjIdentifier) : base(null)
        {
            // The dictionary is created here, not in Initialize, because LoadProperty writes into
            // it and it has to exist before the first InitData call.
            _subComponents = new Dictionary<string, IConfigurableComponent>();
            _devObjProvider = devObjProvider;
            _devObjIdentifier = devObjIdentifier;
        }

        /// <summary>
        /// Call this before reading any component property or limit. Every component gets the same
        /// provider, identifier, connectorId and paramId, and only the parameter identifier
        /// differs. Calling it again creates fresh components, and LoadProperty overwrites the
        /// earlier dictionary entries rather than failing on duplicate keys.
        /// </summary>
        public virtual void Initialize(int connectorId, long paramId)
        {
            this._MWRegDevStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_HOLDING_REG_MW_START_ADDR));
            this._MWRegQuantity = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_HOLDING_REG_MW_QUANTITY));
            this._MWRegStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_HOLDING_REG_MW_MDBS_ADDR));

            this._QWRegDevStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_HOLDING_REG_QW_START_ADDR));
            this._QWRegQuantity = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_HOLDING_REG_QW_QUANTITY));
            this._QWRegStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_HOLDING_REG_QW_MDBS_ADDR));

            this._IWRegDevStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_HOLDING_REG_IW_START_ADDR));
            this._IWRegQuantity = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_HOLDING_REG_IW_QUANTITY));
            this._IWRegStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_HOLDING_REG_IW_MDBS_ADDR));

            this._MWCoilsDevStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_COILS_MB_START_ADDR));
            this._MWCoilsQuantity = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_COILS_MB_REG_QUANTITY));
            this._MWCoilsStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_COILS_MB_MDBS_ADDR));

            this._QWCoilsDevStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_COILS_QB_START_ADDR));
            this._QWCoilsQuantity = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_COILS_QB_QUANTITY));
            this._QWCoilsStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_COILS_QB_MDBS_ADDR));

            this._IWCoilsDevStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_COILS_QI_START_ADDR));
            this._IWCoilsQuantity = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_COILS_QI_QUANTITY));
            this._IWCoilsStartAddr = new UInt32Component(new ConnectorParameterProvider(this._devObjProvider, this._devObjIdentifier, connectorId, paramId, CommonConstants.IDENTIFIER_COILS_QI_MDBS_ADDR));

            // Loading and limit derivation start only after all eighteen fields are assigned,
            // because InitDataRange reads components from all three groups.
            this.InitData();
        }

        /// <summary>
        /// This public entry only delegates to LoadConfigData. It neither recreates the components
        /// nor recomputes the limits itself.
        /// </summary>
        public void LoadConfiguration()
        {
            LoadConfigData();
        }

        #region IStandaloneConfig members

        public IDeviceObjectProvider DevObjProvider { get { return this._devObjProvider; } }

        public string DevObjIdentifier { get { return this._devObjIdentifier; } }

        public UInt32Component MWRegDevStartAddr { get { return this._MWRegDevStartAddr; } }
        public UInt32Component MWRegQuantity { get { return this._MWRegQuantity; } }
        public UInt32Component MWRegStartAddr { get { return this._MWRegStartAddr; } }

        public UInt32Component MWCoilsDevStartAddr { get { return this._MWCoilsDevStartAddr; } }
        public UInt32Component MWCoilsQuantity { get { return this._MWCoilsQuantity; } }
        public UInt32Component MWCoilsStartAddr { get { return this._MWCoilsStartAddr; } }

        public UInt32Component QWRegDevStartAddr { get { return this._QWRegDevStartAddr; } }
        public UInt32Component QWRegQuantity { get { return this._QWRegQuantity; } }
        public UInt32Component QWRegStartAddr { get { return this._QWRegStartAddr; } }

        public UInt32Component QWCoilsDevStartAddr { get { return this._QWCoilsDevStartAddr; } }
        public UInt32Component QWCoilsQuantity { get { return this._QWCoilsQuantity; } }
        public UInt32Component QWCoilsStartAddr { get { return this._QWCoilsStartAddr; } }

        public UInt32Component IWRegDevStartAddr { get { return this._IWRegDevStartAddr; } }
        public UInt32Component IWRegQuantity { get { return this._IWRegQuantity; } }
        public UInt32Component IWRegStartAddr { get { return this._IWRegStartAddr; } }

        public UInt32Component IWCoilsDevStartAddr { get { return this._IWCoilsDevStartAddr; } }
        public UInt32Component IWCoilsQuantity { get { return this._IWCoilsQuantity; } }
        public UInt32Component IWCoilsStartAddr { get { return this._IWCoilsStartAddr; } }

        /// <summary>
        /// The limits have private setters and only InitDataRange writes them, so they read zero
        /// until Initialize has run.
        /// </summary>
        public uint MWRegDevAddrMax { get; private set; }
        public uint MWCoilsDevAddrMax { get; private set; }

        public uint QWRegDevAddrMax { get; private set; }
        public uint QWCoilsDevAddrMax { get; private set; }

        public uint IWRegDevAddrMax { get; private set; }
        public uint IWCoilsDevAddrMax { get; private set; }

        public uint MWRegQuantityMax { get; private set; }
        public uint MWCoilsQuantityMax { get; private set; }

        public uint QWRegQuantityMax { get; private set; }
        public uint QWCoilsQuantityMax { get; private set; }

        public uint IWRegQuantityMax { get; private set; }
        public uint IWCoilsQuantityMax { get; private set; }
        #endregion

        /// <summary>
        /// Each key comes from nameof of a public property, so renaming a property changes its
        /// _subComponents key. The boolean from each LoadProperty call is discarded, so a failed
        /// load still registers the component and InitDataRange still runs.
        /// </summary>
        public virtual void InitData()
        {
            this.LoadProperty(this._MWRegDevStartAddr, nameof(MWRegDevStartAddr));
            this.LoadProperty(this._MWRegQuantity, nameof(MWRegQuantity));
            this.LoadProperty(this._MWRegStartAddr, nameof(MWRegStartAddr));

            this.LoadProperty(this._MWCoilsDevStartAddr, nameof(MWCoilsDevStartAddr));
            this.LoadProperty(this._MWCoilsQuantity, nameof(MWCoilsQuantity));
            this.LoadProperty(this._MWCoilsStartAddr, nameof(MWCoilsStartAddr));

            this.LoadProperty(this._QWRegDevStartAddr, nameof(QWRegDevStartAddr));
            this.LoadProperty(this._QWRegQuantity, nameof(QWRegQuantity));
            this.LoadProperty(this._QWRegStartAddr, nameof(QWRegStartAddr));

            this.LoadProperty(this._QWCoilsDevStartAddr, nameof(QWCoilsDevStartAddr));
            this.LoadProperty(this._QWCoilsQuantity, nameof(QWCoilsQuantity));
            this.LoadProperty(this._QWCoilsStartAddr, nameof(QWCoilsStartAddr));

            this.LoadProperty(this._IWRegDevStartAddr, nameof(IWRegDevStartAddr));
            this.LoadProperty(this._IWRegQuantity, nameof(IWRegQuantity));
            this.LoadProperty(this._IWRegStartAddr, nameof(IWRegStartAddr));

            this.LoadProperty(this._IWCoilsDevStartAddr, nameof(IWCoilsDevStartAddr));
            this.LoadProperty(this._IWCoilsQuantity, nameof(IWCoilsQuantity));
            this.LoadProperty(this._IWCoilsStartAddr, nameof(IWCoilsStartAddr));

            // This runs only after every component above has been loaded and registered.
            this.InitDataRange();

        }

        /// <summary>
        /// Each limit starts as the largest value in the matching component's Range, and target
        /// settings may then replace it. When a size is set, the register and coil device address
        /// limits of that group get the same value. QW and IW register quantity limits become half
        /// the size, while the MW and coil quantity limits keep their Range values.
        /// </summary>
        private void InitDataRange()
        {
            MWRegDevAddrMax = this.MWRegDevStartAddr.Range.Max();
            MWCoilsDevAddrMax = this.MWCoilsDevStartAddr.Range.Max();

            QWRegDevAddrMax = this.QWRegDevStartAddr.Range.Max();
            QWCoilsDevAddrMax = this.QWCoilsDevStartAddr.Range.Max();

            IWRegDevAddrMax = this.IWRegDevStartAddr.Range.Max();
            IWCoilsDevAddrMax = this.IWCoilsDevStartAddr.Range.Max();

            MWRegQuantityMax = this.MWRegQuantity.Range.Max();
            MWCoilsQuantityMax = this.MWCoilsQuantity.Range.Max();

            QWRegQuantityMax = this.QWRegQuantity.Range.Max();
            QWCoilsQuantityMax = this.QWCoilsQuantity.Range.Max();

            IWRegQuantityMax = this.IWRegQuantity.Range.Max();
            IWCoilsQuantityMax = this.IWCoilsQuantity.Range.Max();

            // This walks up to the root controller of the device object's project and looks up
            // target settings by the controller's non-simulation device identification.
            var rootControllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(_devObjProvider.ObjectGuid, _devObjProvider.ProjectHandle);
            var rootController = APEnvironment.DeviceObjectHelper.GetDeviceObject(rootControllerGuid, _devObjProvider.ProjectHandle) as IDeviceObject5;
            var targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(rootController.DeviceIdentificationNoSimulation);
            // Without target settings, all twelve limits keep their Range-derived values.
            if (null == targetSettings)
            {
                return;
            }
            // For example, an output size of 2048 gives QWRegQuantityMax 1024 and sets both QW
            // device address limits to 1023, the last index. Odd sizes round down, so 7 gives 3
            // and 2. A size of zero leaves the Range values in place.
            uint qwSize = (uint)APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\output-size").GetIntValue(targetSettings);
            if (0 != qwSize)
            {
                QWRegQuantityMax = qwSize / 2;
                QWRegDevAddrMax = QWCoilsDevAddrMax = qwSize / 2 - 1;
            }
            uint iwSize = (uint)APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\input-size").GetIntValue(targetSettings);
            if (0 != iwSize)
            {
                IWRegQuantityMax = iwSize / 2;
                IWRegDevAddrMax = IWCoilsDevAddrMax = iwSize / 2 - 1;
            }
            // The memory size caps only the MW device addresses, and both MW quantity limits keep
            // their Range values. For example, 4096 sets both MW address limits to 2047.
            uint memSize = (uint)APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\memory-size").GetIntValue(targetSettings);
            if (0 != memSize)
            {
                MWRegDevAddrMax = MWCoilsDevAddrMax = memSize / 2 - 1;
            }
        }

        /// <summary>
        /// The component is loaded first and then stored under propertyName. Any existing entry
        /// with that name is overwritten, so repeated InitData calls do not throw as Dictionary.Add
        /// would on a duplicate key. The load result is returned unchanged, and the component is
        /// registered whether the load succeeded or not.
        /// </summary>
        protected bool LoadProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            bool ret = property.LoadConfigData();

            if (this._subComponents.ContainsKey(propertyName))
            {
                this._subComponents[propertyName] = property;
                return ret;
            }
            else
            {
                this._subComponents.Add(propertyName, property);
                return ret;
            }
        }
    }
}
