// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (parameter groups and signals as XML, in this build's own layout: the configuration in the connector's parameters and the J1939 database).
using System;
using System.Globalization;
using System.Xml.Linq;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    internal static class J1939Xml
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>The group's own settings (not its signals).</summary>
        public static XElement WriteGroup(ParameterGroup pg)
        {
            var element = new XElement("PG",
                new XAttribute("pgn", pg.uiPGN.ToString(Inv)),
                new XAttribute("name", pg.sName ?? string.Empty),
                new XAttribute("description", pg.sDescription ?? string.Empty),
                new XAttribute("length", pg.usLength.ToString(Inv)),
                new XAttribute("priority", pg.byPriority.ToString(Inv)));
            var config = pg as ConfigParameterGroup;
            if (config != null)
            {
                element.Add(new XAttribute("enabled", config.Enabled), new XAttribute("sourceAddress", config.SourceAddress.ToString(Inv)));
                if (config.TxSettings != null)
                    element.Add(new XAttribute("mode", config.TxSettings.Mode),
                        new XAttribute("cycleTimeFactor", config.TxSettings.CycleTimeFactor.ToString(Inv)),
                        new XAttribute("destination", config.TxSettings.byDestination.ToString(Inv)));
            }
            return element;
        }

        /// <summary>Sets the group's own settings from its element.</summary>
        public static void ReadGroup(XElement element, ParameterGroup pg)
        {
            pg.uiPGN = UInt(element, "pgn");
            pg.sName = (string)element.Attribute("name") ?? string.Empty;
            pg.sDescription = (string)element.Attribute("description") ?? string.Empty;
            pg.usLength = (ushort)UInt(element, "length", 8);
            pg.byPriority = (byte)UInt(element, "priority", 6);
            var config = pg as ConfigParameterGroup;
            if (config == null)
                return;
            config.Enabled = (bool?)element.Attribute("enabled") ?? true;
            config.SourceAddress = (byte)UInt(element, "sourceAddress");
            if (config.TxSettings != null && element.Attribute("mode") != null)
            {
                config.TxSettings.Mode = (TransmissionMode)Enum.Parse(typeof(TransmissionMode), (string)element.Attribute("mode"));
                config.TxSettings.CycleTimeFactor = UInt(element, "cycleTimeFactor", 1);
                config.TxSettings.byDestination = (byte)UInt(element, "destination");
            }
        }

        public static XElement WriteSignal(Signal signal)
        {
            var element = new XElement("Signal",
                new XAttribute("spn", signal.uiSPN.ToString(Inv)),
                new XAttribute("name", signal.sName ?? string.Empty),
                new XAttribute("description", signal.sDescription ?? string.Empty),
                new XAttribute("unit", signal.sUnit ?? string.Empty),
                new XAttribute("bitSize", signal.usBitSize.ToString(Inv)),
                new XAttribute("bitPos", (signal.Link?.BitPos ?? 0).ToString(Inv)),
                new XAttribute("datatype", signal.eDatatype),
                new XAttribute("bigEndian", signal.bBigEndian),
                new XAttribute("scaling", signal.dScaling.ToString("R", Inv)),
                new XAttribute("offset", signal.dOffset.ToString("R", Inv)),
                new XAttribute("min", signal.dMin.ToString("R", Inv)),
                new XAttribute("max", signal.dMax.ToString("R", Inv)));
            var config = signal as ConfigSignal;
            if (config != null)
                element.Add(new XAttribute("conversion", config.EnableConversion), new XAttribute("ioChannel", config.lCurIOChannelID.ToString(Inv)));
            return element;
        }

        /// <summary>Sets the signal from its element; its link names the group's number.</summary>
        public static void ReadSignal(XElement element, Signal signal, uint uiPgn)
        {
            signal.uiSPN = UInt(element, "spn");
            signal.sName = (string)element.Attribute("name") ?? string.Empty;
            signal.sDescription = (string)element.Attribute("description") ?? string.Empty;
            signal.sUnit = (string)element.Attribute("unit") ?? string.Empty;
            signal.usBitSize = (ushort)UInt(element, "bitSize");
            signal.Link = new Signal.PGLink { Pgn = uiPgn, BitPos = (ushort)UInt(element, "bitPos") };
            if (element.Attribute("datatype") != null)
                signal.eDatatype = (J1939Datatype)Enum.Parse(typeof(J1939Datatype), (string)element.Attribute("datatype"), true);
            signal.bBigEndian = (bool?)element.Attribute("bigEndian") ?? false;
            signal.dScaling = Double(element, "scaling", 1.0);
            signal.dOffset = Double(element, "offset", 0.0);
            signal.dMin = Double(element, "min", 0.0);
            signal.dMax = Double(element, "max", 0.0);
            var config = signal as ConfigSignal;
            if (config != null)
            {
                config.EnableConversion = (bool?)element.Attribute("conversion") ?? false;
                config.lCurIOChannelID = (long?)element.Attribute("ioChannel") ?? 0;
            }
        }

        static uint UInt(XElement element, string name, uint defaultValue = 0)
        {
            string text = (string)element.Attribute(name);
            if (string.IsNullOrEmpty(text))
                return defaultValue;
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return uint.Parse(text.Substring(2), NumberStyles.HexNumber, Inv);
            return uint.Parse(text, Inv);
        }

        static double Double(XElement element, string name, double defaultValue)
        {
            string text = (string)element.Attribute(name);
            return string.IsNullOrEmpty(text) ? defaultValue : double.Parse(text, NumberStyles.Float, Inv);
        }
    }
}
