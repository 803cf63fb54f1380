// Written for this build: a device access point of a GSDML device description (element DeviceAccessPointItem) with the timing its
// interface supports, as the PROFINET IO plug-in's GSDML reader gives it.
using System.Xml;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    internal class DeviceAccessPointItemT
    {
        public string ID;
        /// <summary>The PROFINET version the access point implements ("V2.31"; null: the description names none).</summary>
        public string PNIO_Version;
        /// <summary>The RT classes of the interface ("RT_CLASS_1;RT_CLASS_3"; null: RT class 1 only).</summary>
        public string SupportedRT_Classes;
        /// <summary>The send clocks (in 31.25 µs) as a value list (null: 32, i.e. 1 ms).</summary>
        public string SendClock;
        /// <summary>The reduction ratios as a value list (null: 1 2 4 ... 512).</summary>
        public string ReductionRatio;
        /// <summary>The shortest send interval the device takes (in 31.25 µs; 0: none named).</summary>
        public ushort MinDeviceInterval;

        internal static DeviceAccessPointItemT Read(XmlElement element)
        {
            var item = new DeviceAccessPointItemT
            {
                ID = ISO15745Profile.Attribute(element, "ID"),
                PNIO_Version = ISO15745Profile.Attribute(element, "PNIO_Version")
            };
            ushort minInterval;
            if (ushort.TryParse(ISO15745Profile.Attribute(element, "MinDeviceInterval"), out minInterval))
                item.MinDeviceInterval = minInterval;
            foreach (XmlElement iface in ISO15745Profile.Descendants(element, "InterfaceSubmoduleItem"))
            {
                item.SupportedRT_Classes = ISO15745Profile.Attribute(iface, "SupportedRT_Classes") ?? item.SupportedRT_Classes;
                foreach (XmlElement timing in ISO15745Profile.Descendants(iface, "TimingProperties"))
                {
                    item.SendClock = ISO15745Profile.Attribute(timing, "SendClock") ?? item.SendClock;
                    item.ReductionRatio = ISO15745Profile.Attribute(timing, "ReductionRatio") ?? item.ReductionRatio;
                }
            }
            return item;
        }
    }
}
