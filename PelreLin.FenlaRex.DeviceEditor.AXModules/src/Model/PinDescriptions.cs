// Written for this build: the part's pin descriptions (not shipped), read from the custom section of a module's device
// description, in this form (the addresses are "base#index:base#subindex", as Utility.ParseIndex reads them):
//   <PinGroups><PinGroup Index="0" Name="Axis 0"/>...</PinGroups>
//   <Pins>
//     <Pin Name="X0.0" Channel="0" IOType="Input" SignalType="Digital">
//       <Function Address="16#2001:16#01" IOType="Input" Alternative="false"/>   (AddressType="Memory" for one not in the OD)
//       <Polarity Address="16#2001:16#02"/>
//       <Filter Address="16#2001:16#03" ValueLimited="true"/>
//     </Pin>
//   </Pins>
// Only the members the part's callers use.
namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Model
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using PELTELOR.ElreVia.DeviceObject;

    static class Xml
    {
        internal static string Attribute(object source, string name)
        {
            var element = source as XmlElement;
            return element != null && element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        internal static T Enum<T>(object source, string name, T fallback) where T : struct
        {
            T value;
            return System.Enum.TryParse(Attribute(source, name), true, out value) ? value : fallback;
        }

        internal static int Int(object source, string name)
        {
            int value;
            return int.TryParse(Attribute(source, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        internal static bool Bool(object source, string name)
        {
            bool value;
            return bool.TryParse(Attribute(source, name), out value) && value;
        }
    }

    /// <summary>An OD (or memory) address of a pin setting; the OD name, access and size are filled from the object dictionary.</summary>
    public abstract class PinCommonParameter : IPinCommonParameter
    {
        public AddressType AddressType { get; private set; }
        public ushort Index { get; private set; }
        public byte SubIndex { get; private set; }
        public string ODName { get; set; }
        public AccessRight AccessRight { get; set; }
        public uint BitSize { get; set; }

        public virtual void Deserialize(object source)
        {
            AddressType = Xml.Enum(source, "AddressType", AddressType.ObjectDictionary);
            string address = Xml.Attribute(source, "Address");
            if (!string.IsNullOrEmpty(address))
            {
                Index = (ushort)Utility.ParseIndex(address);
                SubIndex = (byte)Utility.ParseSubIndex(address);
            }
        }
    }

    public class PinFunctionDescription : PinCommonParameter, IPinFunctionDescription
    {
        bool _alternative;

        public IList<int> AvailableFunctions { get; } = new List<int>();

        public PinIOType IOType { get; private set; }

        /// <summary>Whether the function is the pin's alternative (second) function.</summary>
        public bool IsAlternative()
        {
            return _alternative;
        }

        public override void Deserialize(object source)
        {
            base.Deserialize(source);
            IOType = Xml.Enum(source, "IOType", PinIOType.Unknown);
            _alternative = Xml.Bool(source, "Alternative");
        }
    }

    public class PinPolarityDescription : PinCommonParameter, IPinPolarityDescription
    {
    }

    public class PinFilterDescription : PinCommonParameter, IPinFilterDescription
    {
        public bool IsValueLimited { get; private set; }

        public IList<int> AvailableFilters { get; } = new List<int>();

        public override void Deserialize(object source)
        {
            base.Deserialize(source);
            IsValueLimited = Xml.Bool(source, "ValueLimited");
        }
    }

    /// <summary>A pin of the module: its name, channel (axis), I/O and signal type and its settings.</summary>
    public class PinDescription : IPinDescription
    {
        public string Name { get; private set; }
        public int Channel { get; private set; }
        public PinIOType IOType { get; private set; }
        public PinSignalType SignalType { get; private set; }
        public IPinFunctionDescription FunctionDescription { get; private set; }
        public IPinPolarityDescription PolarityDescription { get; private set; }
        public IPinFilterDescription FilterDescription { get; private set; }

        public void Deserialize(object source)
        {
            Name = Xml.Attribute(source, "Name");
            Channel = Xml.Int(source, "Channel");
            IOType = Xml.Enum(source, "IOType", PinIOType.Unknown);
            SignalType = Xml.Enum(source, "SignalType", PinSignalType.Digital);
            var element = source as XmlElement;
            if (element == null)
            {
                return;
            }

            FunctionDescription = Read<PinFunctionDescription>(element["Function"]);
            PolarityDescription = Read<PinPolarityDescription>(element["Polarity"]);
            FilterDescription = Read<PinFilterDescription>(element["Filter"]);
        }

        static T Read<T>(XmlElement element) where T : PinCommonParameter, new()
        {
            if (element == null)
            {
                return null;
            }

            var parameter = new T();
            parameter.Deserialize(element);
            return parameter;
        }
    }

    public class PinGroup : IPinGroup
    {
        public string Name { get; set; }
        public int Index { get; set; }

        public void Deserialize(object source)
        {
            Name = Xml.Attribute(source, "Name");
            Index = Xml.Int(source, "Index");
        }
    }

    /// <summary>The pin groups (axes or channels) of the module, in their order.</summary>
    public class PinGroupCollectionBase : IPinGroupCollection
    {
        public IList<IPinGroup> PinGroups { get; } = new List<IPinGroup>();

        public IEnumerable<int> Indices
        {
            get { return PinGroups.Select(g => g.Index); }
        }

        public void Deserialize(object source)
        {
            PinGroups.Clear();
            var element = source as XmlElement;
            if (element == null)
            {
                return;
            }

            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "PinGroup"))
            {
                var group = new PinGroup();
                group.Deserialize(child);
                PinGroups.Add(group);
            }
        }
    }

    /// <summary>A pin of the module with its current function, polarity and filter.</summary>
    public class PinBase : IPin
    {
        public PinBase(string name, IPinDescription description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; }
        public IPinDescription Description { get; }
        public int FunctionValue { get; set; }
        public int PolarityValue { get; set; }
        public int FilterValue { get; set; }
    }
}
