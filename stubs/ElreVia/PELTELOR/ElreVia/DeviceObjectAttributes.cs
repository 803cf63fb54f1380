// Stand-in of the host (IDE core) type DeviceObjectAttributes: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia
{
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// The functional attributes of a device object and of a device description, as parts (161) read them on
    /// <see cref="IDeviceObject"/> and <see cref="IDeviceDescription"/>. They sit on newer versions of these interfaces
    /// (IDeviceObject6, IDeviceDescription2), which test doubles of other parts do not implement, so here they are
    /// extension members (in the root namespace, so that every caller below it sees them): the attributes of such an object, or none (an empty collection) for one without them.
    /// </summary>
    public static class DeviceObjectAttributes
    {
        extension(IDeviceObject deviceObject)
        {
            public IDeviceAttributesCollection Attributes
            {
                get { return (deviceObject as IDeviceObject6)?.Attributes ?? NoAttributes.Instance; }
            }
        }

        extension(IDeviceDescription description)
        {
            public IDeviceAttributesCollection Attributes
            {
                get { return (description as IDeviceDescription2)?.Attributes ?? NoAttributes.Instance; }
            }
        }

        class NoAttributes : IDeviceAttributesCollection
        {
            public static readonly NoAttributes Instance = new NoAttributes();

            public string this[string stName]
            {
                get { return null; }
                set { throw new System.NotSupportedException("The object holds no attributes."); }
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                return new object[0].GetEnumerator();
            }
        }
    }
}
