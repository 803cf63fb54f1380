// Missing vendor code (ALDARIO.Combivis.ParameterModel.Utilities), written for part 091: a parameter of one device (by device reference) and its read/write requests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.ParameterModel;
using ALDARIO.ParameterModel.ViewModel.Parameter;

namespace ALDARIO.Combivis.ParameterModel.Utilities
{
    /// <summary>
    /// A parameter of the device with this reference. Addressing: in CANopen mode by <see cref="SubIndex"/>; otherwise by
    /// <see cref="SetCode"/>, whose low byte selects the sets (bit n = set n) and whose bit 9 (512) means "the set the
    /// set pointer selects" (indirect). The requests use the DIN 66019 II parameter service (1).
    /// </summary>
    public class DeviceParameter : IKEBDeviceParameter
    {
        public const int ParameterService = 1;
        public const int IndirectSetFlag = 0x200;
        /// <summary>The result code of a parameter that was not read (shown empty).</summary>
        public const int ResultInactive = int.MaxValue;

        public DeviceParameter(IXML_ParameterBaseViewModel xmlParameter, int deviceReference)
        {
            if (xmlParameter == null)
                throw new ArgumentNullException("xmlParameter");
            XML_Parameter = xmlParameter;
            DeviceReference = deviceReference;
            Value = xmlParameter.DefaultValue;
            CommunicationResult = ResultInactive;
        }

        public IXML_ParameterBaseViewModel XML_Parameter { get; private set; }
        public int DeviceReference { get; private set; }
        public byte SubIndex { get; set; }
        public int SetCode { get; set; }
        public bool UseCANopenMode { get; set; }
        public int Value { get; set; }
        public int CommunicationResult { get; private set; }

        public string CommunicationDisplayString
        {
            get
            {
                if (CommunicationResult == ResultInactive)
                    return string.Empty;
                if (CommunicationResult != 0)
                    return string.Format(CultureInfo.InvariantCulture, "Error {0}", CommunicationResult);
                return XML_Parameter.DeviceValueToString(Value);
            }
        }

        public void SetCommResult(int resultCode, int value)
        {
            CommunicationResult = resultCode;
            if (resultCode == 0)
                Value = value;
        }

        public void SetCommResult(int resultCode)
        {
            CommunicationResult = resultCode;
        }

        /// <summary>"SI n" in CANopen mode, "I" for the set pointer's set, else the chosen sets (e.g. "0", "0,2").</summary>
        public string GetSetCodeDisplayString()
        {
            if (UseCANopenMode)
                return "SI " + SubIndex.ToString(CultureInfo.InvariantCulture);
            if ((SetCode & IndirectSetFlag) != 0)
                return "I";
            var sets = Enumerable.Range(0, 8).Where(i => (SetCode & (1 << i)) != 0).Select(i => i.ToString(CultureInfo.InvariantCulture)).ToList();
            return sets.Count == 0 ? "0" : string.Join(",", sets);
        }

        /// <summary>e.g. "[3] ru.01 Actual frequency (Set 0)": the device reference and the set are optional.</summary>
        public string GetFullDisplayName(bool withDeviceReference, bool withSet)
        {
            string name = XML_Parameter.FullName;
            if (withDeviceReference)
                name = string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", DeviceReference, name);
            if (withSet)
                name = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", name, GetSetCodeDisplayString());
            return name;
        }

        public IKEBDeviceParameterCommRequest GetReadRequest()
        {
            return new DeviceParameterRequest(this, TransactionType.Read, 0);
        }

        public IKEBDeviceParameterCommRequest CreateWriteRequest(int value)
        {
            return new DeviceParameterRequest(this, TransactionType.Write, value);
        }

        public override string ToString()
        {
            return GetFullDisplayName(true, true);
        }
    }

    /// <summary>A read or write request of a <see cref="DeviceParameter"/>.</summary>
    public class DeviceParameterRequest : IKEBDeviceParameterCommRequest
    {
        public DeviceParameterRequest(DeviceParameter parameter, TransactionType type, int value)
        {
            Parameter = parameter;
            Type = type;
            ParameterValue = value;
            DeviceReference = (ushort)parameter.DeviceReference;
            ParameterAddress = (ushort)parameter.XML_Parameter.Address;
            IndirectSet = !parameter.UseCANopenMode && (parameter.SetCode & DeviceParameter.IndirectSetFlag) != 0;
            SetCodeOrSubIndex = parameter.UseCANopenMode ? parameter.SubIndex : (byte)(parameter.SetCode & 0xFF);
        }

        public IKEBDeviceParameter Parameter { get; private set; }
        public TransactionType Type { get; set; }
        public ushort DeviceReference { get; private set; }
        public int Service { get { return DeviceParameter.ParameterService; } }
        public bool IndirectSet { get; private set; }
        public byte SetCodeOrSubIndex { get; private set; }
        public ushort ParameterAddress { get; private set; }
        public int ParameterValue { get; set; }
    }
}
