// Stand-in of a device type manager (DTM) or fieldbus device, outside this build: a plain replacement; not a real DTM.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Jigfdt.Fdt100;

namespace Dtm.StandIn
{
    /// <summary>
    /// A DTM of one device type of an installed DTM. Its parameters are an FDT document
    /// (FDT/DtmParameters with the bus address, a fdt:BusCategory element per supported protocol and a Parameter element
    /// per parameter), its data set is that document. A communication DTM goes online by itself (its interface is in the
    /// machine); another DTM only to a device of its type that answers at its bus address on the bus of its parent's
    /// channel. Upload reads the device's parameters into the DTM, download writes the DTM's to the device.
    /// </summary>
    public class StandInDtm : IDtmParameter, IDtmChannel
    {
        const string FDT_NAMESPACE = "x-schema:FDTDataTypesSchema.xml";
        XmlDocument _parameters;

        public StandInDtm(DtmSetup setup, DtmDeviceTypeSetup deviceType)
        {
            Setup = setup ?? throw new ArgumentNullException("setup");
            DeviceType = deviceType ?? throw new ArgumentNullException("deviceType");
            _parameters = new XmlDocument();
            XmlElement fdt = _parameters.CreateElement("FDT");
            fdt.SetAttribute("xmlns:fdt", FDT_NAMESPACE);
            _parameters.AppendChild(fdt);
            XmlElement parameters = _parameters.CreateElement("DtmParameters");
            parameters.SetAttribute("busAddress", deviceType.BusAddress);
            fdt.AppendChild(parameters);
            foreach (DtmProtocol protocol in deviceType.SupportedProtocols)
            {
                XmlElement bus = _parameters.CreateElement("fdt", "BusCategory", FDT_NAMESPACE);
                bus.SetAttribute("busCategory", protocol.Id.ToString());
                parameters.AppendChild(bus);
            }
            foreach (KeyValuePair<string, string> parameter in deviceType.Parameters)
                SetParameter(parameter.Key, parameter.Value);
        }

        public DtmSetup Setup { get; private set; }

        public DtmDeviceTypeSetup DeviceType { get; private set; }

        XmlElement ParametersElement
        {
            get { return (XmlElement)_parameters.DocumentElement.SelectSingleNode("DtmParameters"); }
        }

        /// <summary>The DTM's parameter document (the parameter path is that of the whole document, "FDT").</summary>
        public string GetParameters(string parameterPath)
        {
            return _parameters.OuterXml;
        }

        /// <summary>Takes the document as the DTM's parameters; false (nothing changed) when it is no parameter document of a DTM.</summary>
        public bool SetParameters(string parameterPath, string xmlDocument)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            try
            {
                doc.LoadXml(xmlDocument);
            }
            catch (XmlException)
            {
                return false;
            }
            if (doc.DocumentElement == null || doc.DocumentElement.Name != "FDT" || doc.DocumentElement.SelectSingleNode("DtmParameters") == null)
                return false;
            _parameters = doc;
            return true;
        }

        /// <summary>The DTM's data set (its parameter document, UTF-8); setting it takes a stored data set back.</summary>
        public byte[] DataSet
        {
            get { return Encoding.UTF8.GetBytes(_parameters.OuterXml); }
            set
            {
                if (value == null || !SetParameters("FDT", Encoding.UTF8.GetString(value)))
                    throw new ArgumentException("The data is no data set of the DTM.", "value");
            }
        }

        public string BusAddress
        {
            get { return ParametersElement.GetAttribute("busAddress"); }
            set { ParametersElement.SetAttribute("busAddress", value ?? string.Empty); }
        }

        /// <summary>The value of the parameter; null when the DTM has none of that name.</summary>
        public string GetParameter(string stName)
        {
            XmlElement parameter = FindParameter(stName);
            return parameter == null ? null : parameter.GetAttribute("value");
        }

        public void SetParameter(string stName, string stValue)
        {
            XmlElement parameter = FindParameter(stName);
            if (parameter == null)
            {
                parameter = _parameters.CreateElement("Parameter");
                parameter.SetAttribute("name", stName);
                ParametersElement.AppendChild(parameter);
            }
            parameter.SetAttribute("value", stValue ?? string.Empty);
        }

        XmlElement FindParameter(string stName)
        {
            foreach (XmlNode node in ParametersElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == "Parameter" && element.GetAttribute("name") == stName)
                    return element;
            }
            return null;
        }

        /// <summary>The device the DTM is online with (null for a communication DTM or offline).</summary>
        public StandInDevice Device { get; private set; }

        public bool IsOnline { get; private set; }

        public bool IsCommunicationDtm
        {
            get { return DeviceType.Category == "communication"; }
        }

        /// <summary>
        /// Goes online: a communication DTM always; another DTM through the protocol of its parent's channel (null when it
        /// has no parent), to the device at its bus address. Throws when no device of its type answers there.
        /// </summary>
        public void GoOnline(Guid? parentProtocol)
        {
            if (IsOnline)
                return;
            if (!IsCommunicationDtm)
            {
                if (parentProtocol == null)
                    throw new InvalidOperationException("The DTM '" + DeviceType.Name + "' has no communication channel above it.");
                StandInDevice device = StandInFieldbus.Find(parentProtocol.Value, BusAddress);
                if (device == null)
                    throw new InvalidOperationException("No device answers at the bus address " + BusAddress + ".");
                if (!string.IsNullOrEmpty(DeviceType.DeviceTypeId) && device.DeviceTypeId != DeviceType.DeviceTypeId)
                    throw new InvalidOperationException("The device at the bus address " + BusAddress + " is of another type (" + device.DeviceTypeId + ").");
                Device = device;
            }
            IsOnline = true;
        }

        public void GoOffline()
        {
            IsOnline = false;
            Device = null;
        }

        /// <summary>Reads the parameters the device holds into the DTM (the DTM must be online with a device).</summary>
        public void Upload()
        {
            StandInDevice device = OnlineDevice();
            foreach (KeyValuePair<string, string> parameter in device.Parameters)
                SetParameter(parameter.Key, parameter.Value);
        }

        /// <summary>Writes the DTM's parameters to the device (the DTM must be online with a device).</summary>
        public void Download()
        {
            StandInDevice device = OnlineDevice();
            foreach (XmlNode node in ParametersElement.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.Name == "Parameter")
                    device.Parameters[element.GetAttribute("name")] = element.GetAttribute("value");
            }
        }

        StandInDevice OnlineDevice()
        {
            if (!IsOnline || Device == null)
                throw new InvalidOperationException("The DTM '" + DeviceType.Name + "' is not online with a device.");
            return Device;
        }

        /// <summary>The DTM's process channels: the stand-in DTMs have none.</summary>
        public IFdtChannelCollection GetChannels()
        {
            return new ChannelCollection();
        }

        class ChannelCollection : IFdtChannelCollection
        {
            public int Count
            {
                get { return 0; }
            }

            public IEnumerator GetEnumerator()
            {
                return new IFdtChannel[0].GetEnumerator();
            }
        }
    }
}
