// Written for this build: the device communication settings of the ALDARIO base plug-in (part 091), from their callers.
using System;
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.Base.DeviceCommSettings
{
    /// <summary>How parameters of a device are addressed on its channel.</summary>
    public enum CommunicationMode
    {
        /// <summary>DIN 66019 II services (serial or UDP): parameters by address and set code.</summary>
        Din66019 = 0,
        /// <summary>CANopen SDO: parameters by index and sub index.</summary>
        SDO = 1,
        CanOpen = 2,
        CanOpenOverCan = 3,
        CanOpenSdoOverCanTcp = 4,
    }

    /// <summary>The communication settings of one device.</summary>
    public interface IDeviceCommSettings
    {
        CommunicationMode Mode { get; }
    }

    /// <summary>How a parameter is addressed: by set code, or CANopen-like by sub index.</summary>
    public interface IExplicitServiceSettings
    {
        bool UseCANopenMode { get; }
        byte SubIndex { get; }
        int SetCode { get; }
    }

    /// <summary>The addressing of one parameter.</summary>
    public class ExplicitServiceSettings : IExplicitServiceSettings
    {
        public ExplicitServiceSettings(int setCode, byte subIndex, bool useCANopenMode)
        {
            SetCode = setCode;
            SubIndex = subIndex;
            UseCANopenMode = useCANopenMode;
        }

        public bool UseCANopenMode { get; private set; }
        public byte SubIndex { get; private set; }
        public int SetCode { get; private set; }
    }

    public interface IDeviceCommSettingsProvider
    {
        IDeviceCommSettings GetCommSettings(ushort deviceReference);
    }

    public interface IExplicitServiceHelper
    {
        IExplicitServiceSettings GetDefaultExplicitServiceSettings(IKEBDeviceParameter parameter);
        byte ConvertSetCodeToSubIndex(int setCode);
    }

    /// <summary>Access to the communication settings of the devices and the addressing they imply.</summary>
    public static class DeviceCommSettingsHelper
    {
        public static IDeviceCommSettingsProvider SettingsProvider { get; set; } = new DefaultSettingsProvider();

        public static IExplicitServiceHelper ServiceHelper { get; set; } = new DefaultServiceHelper();

        private class CommSettings : IDeviceCommSettings
        {
            public CommunicationMode Mode { get; set; }
        }


        /// <summary>
        /// This build's devices are reached over DIN 66019 II (serial or UDP, see the communication scheduler of part 086):
        /// every device's mode is Din66019.
        /// </summary>
        private class DefaultSettingsProvider : IDeviceCommSettingsProvider
        {
            public IDeviceCommSettings GetCommSettings(ushort deviceReference)
            {
                return new CommSettings { Mode = CommunicationMode.Din66019 };
            }
        }

        private class DefaultServiceHelper : IExplicitServiceHelper
        {
            /// <summary>
            /// Over SDO a parameter is addressed by sub index (the one its set code selects); otherwise by its set code
            /// (sub index 0).
            /// </summary>
            public IExplicitServiceSettings GetDefaultExplicitServiceSettings(IKEBDeviceParameter parameter)
            {
                if (parameter == null)
                    throw new ArgumentNullException("parameter");
                bool canOpen = SettingsProvider.GetCommSettings((ushort)parameter.DeviceReference).Mode != CommunicationMode.Din66019;
                return new ExplicitServiceSettings(parameter.SetCode, canOpen ? ConvertSetCodeToSubIndex(parameter.SetCode) : (byte)0, canOpen);
            }

            /// <summary>
            /// A set code selects sets by bits (bit n = set n); its sub index is the number of the lowest selected set
            /// plus 1 (sub index 0 is the parameter's entry count): 1 gives 1, 4 gives 3, 0 gives 0.
            /// </summary>
            public byte ConvertSetCodeToSubIndex(int setCode)
            {
                int sets = setCode & 0xFF;
                if (sets == 0)
                    return 0;
                byte subIndex = 1;
                while ((sets & 1) == 0)
                {
                    sets >>= 1;
                    subIndex++;
                }
                return subIndex;
            }
        }
    }
}
