// Stand-in of the host (IDE core) type Expression of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>An expression written in place of a connection (the XML element "expression" of a connection point).</summary>
    public class Expression : ConnectionsOrExpression
    {
        public Expression(string stExpressionText)
        {
            ExpressionText = stExpressionText;
        }

        public string ExpressionText { get; }

        public override List<Connection> GetInputConnections()
        {
            return new List<Connection>();
        }
    }
}
