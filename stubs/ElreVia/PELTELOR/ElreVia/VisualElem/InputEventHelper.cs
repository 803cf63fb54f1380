// Stand-in of the host (IDE core) type InputEventHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>The input events of a visual element and the methods that handle them.</summary>
    public abstract class InputEventHelper
    {
        protected InputEventHelper(GenericVisualElem elem)
        {
            Element = elem;
        }

        protected GenericVisualElem Element { get; }

        public abstract IEnumerable<InputEventInfo> AvailableEvents { get; }

        /// <summary>The method that handles the event, or null when the element has no such event.</summary>
        public abstract string MethodFromEvent(string stEvent);
    }
}
