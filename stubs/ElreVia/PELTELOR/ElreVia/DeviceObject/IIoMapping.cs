// Stand-in of the host (IDE core) type IIoMapping: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The I/O mapping of a data element: the variables mapped to it and its IEC address.</summary>
    public interface IIoMapping
    {
        IVariableMappingCollection VariableMappings { get; }

        /// <summary>Whether the IEC address is given by the device (true) or fixed by the user.</summary>
        bool AutomaticIecAddress { get; set; }

        /// <summary>The IEC address (e.g. "%IW4").</summary>
        string IecAddress { get; set; }
    }
}
