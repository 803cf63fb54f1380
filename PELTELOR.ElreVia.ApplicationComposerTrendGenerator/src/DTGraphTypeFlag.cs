// Written for this build: 005's own definition type, the graph type of a trend variable (GraphType := Line | Step | Points;) (not shipped), with the members its code calls.
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Properties;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>How a trend variable's graph is drawn, read as an <see cref="EGraphType"/>.</summary>
    public class DTGraphTypeFlag : DTFlag<EGraphType>
    {
        public static DTGraphTypeFlag Instance { get; } = new DTGraphTypeFlag();

        DTGraphTypeFlag()
            : base(new Dictionary<string, EGraphType>
            {
                { "Line", EGraphType.eElmLineChart },
                { "Step", EGraphType.eElmStepChart },
                { "Points", EGraphType.eElmPointChart },
            })
        {
        }

        public override string DisplayName
        {
            get { return Resources.Flags_LineType; }
        }
    }
}
