// Stand-in of the host (IDE core) type DataElementTexts: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia
{
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// The unit, description, comment, I/O mapping and base type of a data element, as parts (022) read them on
    /// <see cref="IDataElement"/>. They sit on newer versions of the interface (IDataElement2, IParameter12), which test
    /// doubles of other parts do not implement, so here they are extension members (in the root namespace, so that every
    /// caller below it sees them): an element without them has an empty unit and description, no comment, mapping or base
    /// type.
    /// </summary>
    public static class DataElementTexts
    {
        extension(IDataElement element)
        {
            public string Unit
            {
                get { return (element as IParameter12)?.Unit ?? string.Empty; }
            }

            public string Description
            {
                get { return (element as IDataElement2)?.Description ?? string.Empty; }
            }

            public string UserComment
            {
                get { return (element as IDataElement2)?.UserComment; }
                set
                {
                    IDataElement2 element2 = element as IDataElement2;
                    if (element2 != null)
                        element2.UserComment = value;
                }
            }

            public IIoMapping IoMapping
            {
                get { return (element as IDataElement2)?.IoMapping; }
            }

            public string BaseType
            {
                get { return (element as IDataElement2)?.BaseType; }
            }
        }
    }
}
