/*
 * Object rule that only carries a filter.
 */
namespace DeviceService
{
    internal class ObjectRelationship : IObjectRelationship
    {
        private readonly IObjectFilter _filter;

        public ObjectRelationship(IObjectFilter filter)
        {
            // A null filter becomes the shared default, which has no excludes.
            this._filter = filter ?? AP.ObjectConstraintsFactory.DefaultFilterAnyObject;
        }

        public IObjectFilter Filter
        {
            get
            {
                return this._filter;
            }
        }
    }
}
