// Missing code of part 058, written for this build from its callers (the stand-alone slave validator): the register and
// coil areas of a stand-alone Modbus slave and their limits.
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.Common.Service.Interface
{
    public interface IStandaloneConfig
    {
        /// <summary>Binds the areas to the address parameter of that connector.</summary>
        void Initialize(int connectorId, long paramId);

        void LoadConfiguration();

        UInt32Component MWRegDevStartAddr { get; }
        UInt32Component MWRegQuantity { get; }
        UInt32Component MWRegStartAddr { get; }

        UInt32Component MWCoilsDevStartAddr { get; }
        UInt32Component MWCoilsQuantity { get; }
        UInt32Component MWCoilsStartAddr { get; }

        UInt32Component QWRegDevStartAddr { get; }
        UInt32Component QWRegQuantity { get; }
        UInt32Component QWRegStartAddr { get; }

        UInt32Component QWCoilsDevStartAddr { get; }
        UInt32Component QWCoilsQuantity { get; }
        UInt32Component QWCoilsStartAddr { get; }

        UInt32Component IWRegDevStartAddr { get; }
        UInt32Component IWRegQuantity { get; }
        UInt32Component IWRegStartAddr { get; }

        UInt32Component IWCoilsDevStartAddr { get; }
        UInt32Component IWCoilsQuantity { get; }
        UInt32Component IWCoilsStartAddr { get; }

        uint MWRegDevAddrMax { get; }
        uint MWCoilsDevAddrMax { get; }
        uint QWRegDevAddrMax { get; }
        uint QWCoilsDevAddrMax { get; }
        uint IWRegDevAddrMax { get; }
        uint IWCoilsDevAddrMax { get; }

        uint MWRegQuantityMax { get; }
        uint MWCoilsQuantityMax { get; }
        uint QWRegQuantityMax { get; }
        uint QWCoilsQuantityMax { get; }
        uint IWRegQuantityMax { get; }
        uint IWCoilsQuantityMax { get; }
    }
}
