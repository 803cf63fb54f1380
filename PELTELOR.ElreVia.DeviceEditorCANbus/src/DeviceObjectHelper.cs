// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (the comparison of parameter values; the other half
// of this partial class is in 021's ConfigurationFilterExtensions.cs).
using System.Collections;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal partial class DeviceObjectHelper
    {
        /// <summary>Whether the values of two data elements, or of any of their sub-elements (in their order), differ.</summary>
        public static bool CheckChanged(IDataElement oldElement, IDataElement newElement)
        {
            if (oldElement.HasSubElements != newElement.HasSubElements)
                return true;
            if (!oldElement.HasSubElements)
                return oldElement.Value != newElement.Value;
            if (oldElement.SubElements.Count != newElement.SubElements.Count)
                return true;
            IEnumerator newSubs = newElement.SubElements.GetEnumerator();
            foreach (IDataElement oldSub in oldElement.SubElements)
            {
                newSubs.MoveNext();
                if (CheckChanged(oldSub, (IDataElement)newSubs.Current))
                    return true;
            }
            return false;
        }
    }
}
