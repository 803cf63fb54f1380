using System.Collections.Generic;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules
{
    public interface IAXModel
    {
        IPinDescriptionLoader DescriptionSource { get; }

        /// <summary>
        /// Load configuration from connector.
        /// </summary>
        void LoadConfiguration();

        /// <summary>
        /// Update pin value to device object.
        /// </summary>
        void UpdatePinSelectionSDO();
        void UpdatePolaritySDO(IPin pinModel);
        void UpdateFilterSDO(IPin pinModel);

        IList<IPin> PinCollection { get; }
        IPinGroupCollection PinGroupCollection { get;  }

        /// <summary>
        /// True when pin values differ from what was last stored.
        /// </summary>
        bool IsDirty { get; }
    }
    public enum AddressType
    {
        /// <summary>
        /// ObjectDictionary parameters are looked up by index and subindex; Memory parameters are
        /// never looked up there.
        /// </summary>
        ObjectDictionary,
        Memory,
    }

    public interface IDeserializable
    {
        void Deserialize(object source);
    }

    /// <summary>
    /// Pin description.
    /// </summary>
    public interface IPinDescription : IDeserializable
    {
        string Name { get; }
        int Channel { get; } 
        PinIOType IOType { get;  }
        PinSignalType SignalType { get;  }
        IPinFunctionDescription FunctionDescription { get; }
        IPinPolarityDescription PolarityDescription { get; }
        IPinFilterDescription FilterDescription { get; }
    }

    /// <summary>
    /// Common parameter.
    /// </summary>
    public interface IPinCommonParameter : IDeserializable
    {
        AddressType AddressType { get; }
        /// <summary>
        /// Together with SubIndex this forms the key used for OD lookup and build validation.
        /// </summary>
        ushort Index { get; }
        byte SubIndex { get; }
        /// <summary>
        /// Set while loading from the object dictionary; stays unset for Memory parameters.
        /// </summary>
        string ODName { get; set; }
        PELTELOR.ElreVia.DeviceObject.AccessRight AccessRight { get; set; }
        uint BitSize { get; set; }
    }

    /// <summary>
    /// Filter description.
    /// </summary>
    public interface IPinFilterDescription : IPinCommonParameter, IDeserializable
    {
        bool IsValueLimited { get; }
        /// <summary>
        /// Filled with enum values from the object dictionary, and only for OD-addressed filters.
        /// </summary>
        IList<int> AvailableFilters { get; }
    }

    /// <summary>
    /// Function description.
    /// </summary>
    public interface IPinFunctionDescription : IPinCommonParameter, IDeserializable
    {
        /// <summary>
        /// Enum values taken from the OD item, added on each load.
        /// </summary>
        IList<int> AvailableFunctions { get; }
        PinIOType IOType { get; }
        bool IsAlternative();
    }

    public interface IPinGroup : IDeserializable
    {
        string Name { get; set; }
        int Index { get; set; }
    }

    public interface IPinGroupCollection : IDeserializable
    {
        /// <summary>
        /// Groups are matched by Index when resolving a group name.
        /// </summary>
        IList<IPinGroup> PinGroups { get; }
        IEnumerable<int> Indices { get; }
    }
    
    /// <summary>
    /// Pin container contains current and default information about pin.
    /// </summary>
    public interface IPin
    {
        string Name { get; }
        IPinDescription Description { get; }

        /// <summary>
        /// Current function value.
        /// </summary>
        int FunctionValue { get; set; }

        /// <summary>
        /// Current polarity value.
        /// </summary>
        int PolarityValue { get; set; }

        /// <summary>
        /// Current filter time.
        /// </summary>
        int FilterValue { get; set; }
    }

    /// <summary>
    /// Pin description loader.
    /// </summary>
    public interface IPinDescriptionLoader
    {
        void Load(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj);

        /// <summary>
        /// Lấy mô tả từ pin tương ứng.
        /// </summary>
        /// <param name="pinName">Tên pin.</param>
        /// <param name="desc">Mô tả tương ứng.</param>
        /// <returns> Có mô tả thì trả về true. Nếu không thì trả về false. </returns>
        bool TryGetDescription(string pinName, out IPinDescription desc);
        /// <summary>
        /// Empty when the device has no Pins element, which makes build validation warn and stop.
        /// </summary>
        IEnumerable<IPinDescription> PinDescriptions { get; }
        IPinGroupCollection PinGroups { get; }

        string GetGroupName(int groupIndex);
        /// <summary>
        /// Returns null for an unknown value or IO type.
        /// </summary>
        string GetFunctionName(PinIOType ioType, int value);
        string GetFilterName(int value);
        /// <summary>
        /// Returns FILTER_DEFAULT when no filter has this name.
        /// </summary>
        int GetFilterValue(string name);
    }

    public interface IPinSelectionDataCollectionVM
    {
        IList<IPinSelectionDataVM> Data { get; }
        void OnPinSelectionDataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e);
    }
}
