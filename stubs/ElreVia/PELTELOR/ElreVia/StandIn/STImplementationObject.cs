// Stand-in of the host (IDE core) type STImplementationObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's structured text implementation of a POU, created by its type guid.</summary>
    [TypeGuid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}")]
    public class STImplementationObject : IImplementationObject, ISTImplementationObject, IEmbeddedObject
    {
        [DefaultSerialization("TextDocument")]
        readonly TextDocument _textDocument = new TextDocument();

        public IMetaObject MetaObject { get; set; }

        public ITextDocument TextDocument
        {
            get { return _textDocument; }
        }

        /// <summary>The object the implementation is part of (e.g. its POU).</summary>
        public IObject OwnerObject { get; set; }

        /// <summary>"Line n" for the line id the position starts with; null when the text has no such line.</summary>
        public string GetPositionText(long nPosition)
        {
            long nLineId;
            short nOffset;
            PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(nPosition, out nLineId, out nOffset);
            int nLine = _textDocument.FindLineById(nLineId);
            return nLine < 0 ? null : "Line " + (nLine + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
