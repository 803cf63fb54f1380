// Stand-in of the host (IDE core): the object manager's project converters, as an extension member so that the object
// manager's implementers need not add it.
namespace PELTELOR.ElreVia.Core.Objects
{
    public static class ObjectManagerConverters
    {
        extension(IObjectManager20 objectManager)
        {
            public ProjectConverterFactoryManager ProjectConverterFactoryManager
            {
                get { return new ProjectConverterFactoryManager(); }
            }
        }
    }
}
