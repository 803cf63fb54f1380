// Stand-in of the host (IDE core) type IDataElement2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The data element as the device object plug-in implements it (the stand-in's parameters), with the members
    /// parts call on every data element; the extension members of <see cref="DataElements"/> give them for
    /// <see cref="IDataElement"/>, which has implementers in the repository without them (tests' stubs).
    /// </summary>
    public interface IDataElement2 : IDataElement
    {
        /// <summary>The identifier of the element within its parent (a parameter's is its id as text).</summary>
        string Identifier { get; }

        /// <summary>The IEC type of the element (e.g. "UINT", "localTypes:T"), as the device description gives it.</summary>
        string BaseType { get; }

        /// <summary>Whether the element has an elementary IEC type (not a structure).</summary>
        bool HasBaseType { get; }

        bool IsEnumeration { get; }

        /// <summary>Whether the element's values are limited to MinValue..MaxValue.</summary>
        bool IsRangeType { get; }

        string MinValue { get; }

        string MaxValue { get; }

        string Description { get; }

        void SetDescription(IStringRef description);

        /// <summary>The I/O mapping of the element (variables and IEC address).</summary>
        IIoMapping IoMapping { get; }

        AccessRight GetAccessRight(bool bOnline);

        /// <summary>The user's comment of the element.</summary>
        string UserComment { get; set; }
    }
}
