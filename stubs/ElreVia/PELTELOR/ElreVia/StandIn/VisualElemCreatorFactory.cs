// Stand-in of the host (IDE core) type VisualElemCreatorFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Creates the creators of the stand-in's visual elements: copies of an element, and frames.</summary>
    [TypeGuid("{4F8B1C63-7A29-4E5D-9B07-2D6E8A3C1F58}")]
    public class VisualElemCreatorFactory : IVisualElemCreatorFactory
    {
        public IVisualElemCreator2 CreateInstance(IVisualElem template)
        {
            if (!(template is ICloneable))
                throw new ArgumentException("The element can't be copied.", "template");
            return new CopyCreator(template);
        }

        public IFrameCreator2 CreateFrameCreator()
        {
            return new FrameCreator();
        }

        sealed class CopyCreator : IVisualElemCreator2
        {
            readonly IVisualElem _template;

            public CopyCreator(IVisualElem template)
            {
                _template = template;
            }

            public IVisualElem CreateVisualElement(string stInstanceName)
            {
                var elem = (IVisualElem)((ICloneable)_template).Clone();
                var generic = elem as GenericVisualElem;
                if (generic != null)
                    generic.InstanceName = stInstanceName;
                return elem;
            }
        }

        sealed class FrameCreator : IFrameCreator2
        {
            string _stVisualization;
            Dictionary<string, string> _assignments = new Dictionary<string, string>();

            public Rectangle Rectangle { get; set; }

            public void SetContainedVisu(string stVisualization, IDictionary<string, string> assignments)
            {
                _stVisualization = stVisualization;
                _assignments = new Dictionary<string, string>(assignments ?? new Dictionary<string, string>());
            }

            public IVisualElem CreateVisualElement(string stInstanceName)
            {
                var frame = new GenericVisualElem("Frame", null) { InstanceName = stInstanceName };
                frame.FrameInformation = new FrameInformation { ContainedVisualizations = _stVisualization == null ? new string[0] : new[] { _stVisualization } };
                frame.SetRect(Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height);
                foreach (var assignment in _assignments)
                    frame.GetVisualElemMember("ReferenceAssignments." + assignment.Key, true, assignment.Value);
                return frame;
            }
        }
    }
}
