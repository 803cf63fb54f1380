using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// The TypeGuid attribute ties this enum to a fixed type id, so its order and values must stay
    /// as they are.
    /// </summary>
    [TypeGuidAttribute("{DABF2DD8-33ED-4180-8D49-40EA126749DB}")]
    public enum DeviceCategory
    {
        /// <summary>
        /// The first member is 0, so a default value means an invalid device.
        /// </summary>
        InvalidDevice,
        Controller,
        SlaveDevice,
        Coupler,
        IODevice,
        Adapter,
        PowerSupply,
        NIODevice,
        FunctionCard,
        // Added for 044 (its device converter names them; no caller implies a value: this build numbers them).
        /// <summary>A device whose category is not known (e.g. an id the repository does not hold).</summary>
        Unknown,
        /// <summary>A functional module of a modular device (a module id).</summary>
        FunctionalModule,
        /// <summary>Category of device updaters run after the controllers' ones.</summary>
        Label,
        // Added for 048 (its device factory and its product-to-category table name them; no caller implies a value:
        // this build numbers them).
        /// <summary>A drive (no topology role of its own).</summary>
        Drive,
        /// <summary>Any other device (no topology role of its own).</summary>
        Others,
        /// <summary>A servo drive.</summary>
        Servo,
        /// <summary>An operator panel.</summary>
        OPP,
        /// <summary>A frequency inverter.</summary>
        Inverter,
        // Added for 044 (its device property reader maps product types to them; no caller implies a value: this
        // build numbers them).
        Motor,
        Module,
        Module_Derivative,
        // Added for 044 (its helpers name them: a master adapter, a fieldbus master, a CAN master device, an EtherCAT
        // device; no caller implies a value: this build numbers them).
        MasterAdapter,
        FieldbusMaster,
        CanMasterDevice,
        EtherCAT,
        // Added for 044 (its device repository service names them: a device with ports of its own, and the software
        // adapter a controller brings; no caller implies a value: this build numbers them).
        Device,
        Software,
        // Category 034's hardware validator names (system modules of a rack).
        System,
        // Category 056 names (the built-in high-speed IO of a controller, whose updater keeps its configuration).
        HighSpeedIO,
        // Category 065's drive updater names (a motion drive: a velocity or position drive of an axis).
        MotionDrive
    }
}
