// Stand-in of the host (IDE core) type IVisualElem15: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>An element of a visualisation, 15th version: its id, owner, place and members.</summary>
    public interface IVisualElem15 : IVisualElem8
    {
        /// <summary>The number of the element in its visualization.</summary>
        int Id { get; set; }

        /// <summary>The visualization object the element lies in.</summary>
        Guid OwningObjectGuid { get; set; }

        Guid Identification { get; set; }

        /// <summary>Sets the type, name, id and owner of a new element.</summary>
        void Init(IVisualElemInitData3 initData);

        /// <summary>The element's rectangle (<paramref name="bAbsolute"/>, <paramref name="bWithBorder"/>: kept for the caller; the stand-in's elements have one rectangle).</summary>
        void GetRect(ref Rectangle rect, bool bAbsolute, bool bWithBorder);
    }
}
