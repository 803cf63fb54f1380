/*
 * Wraps a data element so that it shows as its visible name wherever it is turned into text, and
 * exposes its identifier too.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    public class ElementAdapter
    {
        /// <summary>
        /// Every property reads this element on each access, so nothing is cached.
        /// </summary>
        private readonly IDataElement _element;

        public ElementAdapter(IDataElement element)
        {
            _element = element;
        }

        public string VisibleName
        {
            get { return _element.VisibleName; }
        }

        public override string ToString()
        {
            return VisibleName;
        }

        public string Identifier
        {
            get { return _element.Identifier; }
        }
    }
}
