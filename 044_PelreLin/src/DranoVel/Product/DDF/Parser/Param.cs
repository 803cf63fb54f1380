/*
 * Holds a parameter's raw text fields; Max and Min stay unparsed strings.
 */
#region Using Directives
#endregion

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class Param
    {
        public string Param_X;
        public string Name;
        public string Field;
        public string Max;
        public string Min;
    }
}
