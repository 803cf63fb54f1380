// Stand-in of the host (IDE core) type IDataElement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A (sub-)element of a device parameter with its value. Implemented by the device object
    /// plug-in's stand-in half (stubs/DeviceObject/): a member added here needs its implementation there.
    /// </summary>
    public interface IDataElement
    {
        /// <summary>The value as text (e.g. "16#FF", "TRUE", "[1,2]").</summary>
        string Value { get; set; }

        /// <summary>The value the device description gives the element.</summary>
        string DefaultValue { get; }

        string VisibleName { get; }

        bool HasSubElements { get; }

        /// <summary>The sub-elements of a structured element (none for a plain one).</summary>
        IDataElementCollection SubElements { get; }

        /// <summary>The sub-element with that identifier.</summary>
        IDataElement this[string stIdentifier] { get; }
    }
}
