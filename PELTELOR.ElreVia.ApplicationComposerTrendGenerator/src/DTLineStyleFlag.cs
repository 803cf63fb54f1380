// Written for this build: 005's own definition type, the line style of a trend variable (LineStyle := Solid | Dash | Dot;) (not shipped), with the members its code calls.
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Properties;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>The style of a trend variable's line, read as an <see cref="EPenStyle"/>.</summary>
    public class DTLineStyleFlag : DTFlag<EPenStyle>
    {
        public static DTLineStyleFlag Instance { get; } = new DTLineStyleFlag();

        DTLineStyleFlag()
            : base(new Dictionary<string, EPenStyle>
            {
                { "Solid", EPenStyle.eElmSolid },
                { "Dash", EPenStyle.eElmDash },
                { "Dot", EPenStyle.eElmDot },
            })
        {
        }

        public override string DisplayName
        {
            get { return Resources.Flags_LineStyle; }
        }
    }
}
