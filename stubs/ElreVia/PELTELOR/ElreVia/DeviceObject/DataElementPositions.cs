// Stand-in of the host (IDE core) data element's language-model position (as 013 places a message on a device parameter): a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The position of a data element in the device's language model, as an extension member (the interface has
    /// implementers without it): in the stand-in a parameter's position is its id; another element has none (-1).
    /// </summary>
    public static class DataElementPositions
    {
        extension(IDataElement2 element)
        {
            public long LanguageModelPositionId
            {
                get { return (element as IParameter)?.Id ?? -1; }
            }
        }
    }
}
