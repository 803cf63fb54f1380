// Stand-in of the host (IDE core) type Visualization: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's visualization object, created by its type guid: its elements, the size of its page and the declaration
    /// of its interface (the variables it is parameterized with, as text: VAR_INPUT, VAR_IN_OUT, VAR sections).
    /// </summary>
    [TypeGuid("{C351E8A2-C063-47de-A429-EE0BED555955}")]
    public class Visualization : GenericObject2, IVisualObject5
    {
        public IMetaObject MetaObject { get; set; }

        public VisualElemList Elements { get; set; } = new VisualElemList();

        [DefaultSerialization("Elements")]
        System.Collections.Generic.List<IVisualElem> StoredElements
        {
            get { return new System.Collections.Generic.List<IVisualElem>(Elements); }
            set
            {
                Elements = new VisualElemList();
                if (value != null)
                    Elements.AddRange(value);
            }
        }

        public IVisualElemList VisualElemList
        {
            get { return Elements; }
        }

        [DefaultSerialization("Width")]
        public int Width { get; set; }

        [DefaultSerialization("Height")]
        public int Height { get; set; }

        public Size Size
        {
            get { return new Size(Width, Height); }
        }

        /// <summary>The declaration of the interface.</summary>
        [DefaultSerialization("Interface")]
        public string InterfaceDeclaration { get; set; } = string.Empty;

        /// <summary>The stand-in configures no hotkeys.</summary>
        public IHotkeysConfiguration Hotkeys
        {
            get { return null; }
        }

        /// <summary>A copy with copies of the elements.</summary>
        public override object Clone()
        {
            var clone = (Visualization)base.Clone();
            clone.MetaObject = null;
            clone.Elements = new VisualElemList();
            foreach (IVisualElem elem in Elements)
                clone.Elements.Add(elem is ICloneable ? (IVisualElem)((ICloneable)elem).Clone() : elem);
            return clone;
        }
    }
}
