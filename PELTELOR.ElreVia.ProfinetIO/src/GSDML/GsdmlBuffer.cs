// Written for this build: the PROFINET IO plug-in's GSDML files of the devices of a project, read from the program's GSDML folder
// (a setting: ProfinetCustomization.GsdmlFolder) and kept once read.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    internal static class GsdmlBuffer
    {
        static readonly Dictionary<string, Tuple<DateTime, ISO15745Profile>> s_read = new Dictionary<string, Tuple<DateTime, ISO15745Profile>>();

        /// <summary>The GSDML of the device (of the vendor and device id its description id starts with); null when the folder holds none.</summary>
        internal static ISO15745Profile GetGsdml(IConnectorEditor editor, IDeviceObject device)
        {
            if (device == null || device.DeviceIdentification == null)
                return null;
            int vendorId, deviceId;
            string dap;
            return GsdmlUtil.SplitId(device.DeviceIdentification.Id, out vendorId, out deviceId, out dap) ? Find(vendorId, deviceId) : null;
        }

        /// <summary>The description of the folder with the vendor and device id, or null.</summary>
        internal static ISO15745Profile Find(int vendorId, int deviceId)
        {
            string folder = ProfinetCustomization.GsdmlFolder;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return null;
            foreach (string path in Directory.GetFiles(folder, "*.xml"))
            {
                ISO15745Profile gsdml = Read(path);
                if (gsdml != null && gsdml.VendorID == vendorId && gsdml.DeviceID == deviceId)
                    return gsdml;
            }
            return null;
        }

        static ISO15745Profile Read(string path)
        {
            lock (s_read)
            {
                DateTime written = File.GetLastWriteTimeUtc(path);
                Tuple<DateTime, ISO15745Profile> known;
                if (s_read.TryGetValue(path, out known) && known.Item1 == written)
                    return known.Item2;
                ISO15745Profile gsdml;
                try
                {
                    gsdml = ISO15745Profile.Load(path);
                }
                catch (Exception e) when (e is FormatException || e is System.Xml.XmlException)
                {
                    gsdml = null;
                }
                s_read[path] = Tuple.Create(written, gsdml);
                return gsdml;
            }
        }
    }

    internal static class GsdmlUtil
    {
        /// <summary>The access point of the device of the connector in its GSDML, or null when there is none.</summary>
        internal static DeviceAccessPointItemT GetDAP(IConnector connector)
        {
            IDeviceObject device = connector == null ? null : connector.GetDeviceObject();
            if (device == null || device.DeviceIdentification == null)
                return null;
            int vendorId, deviceId;
            string dap;
            if (!SplitId(device.DeviceIdentification.Id, out vendorId, out deviceId, out dap))
                return null;
            ISO15745Profile gsdml = GsdmlBuffer.Find(vendorId, deviceId);
            return gsdml == null ? null : gsdml.GetDeviceAccessPoint(dap);
        }

        /// <summary>Reads a description id "0xVVVV_0xDDDD_&lt;access point&gt;" (see Scan.DevicePNIOScanFactory); false for another id.</summary>
        internal static bool SplitId(string id, out int vendorId, out int deviceId, out string dap)
        {
            vendorId = deviceId = 0;
            dap = null;
            string[] parts = (id ?? string.Empty).Split(new[] { '_' }, 3);
            if (parts.Length != 3)
                return false;
            try
            {
                vendorId = ISO15745Profile.Number(parts[0]);
                deviceId = ISO15745Profile.Number(parts[1]);
            }
            catch (FormatException)
            {
                return false;
            }
            dap = parts[2];
            return true;
        }
    }
}
