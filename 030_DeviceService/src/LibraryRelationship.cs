/*
 * Library rule that only carries a filter.
 */
namespace DeviceService
{
    internal class LibraryRelationship : ILibraryRelationship
    {
        public LibraryRelationship(ILibraryFilter filter)
        {
            // A null filter becomes the shared default that lets every library through.
            Filter = filter ?? AP.LibraryConstraintsFactory.DefaultFilterAnyLibrary;
        }

        public ILibraryFilter Filter
        {
            get;
            private set;
        }
    }
}
