/*
 * Holds one bit-level parameter entry as public string fields. Every value stays raw text, and
 * nothing here parses or checks it.
 */
#region Using Directives
#endregion

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class BitParam
    {
        public string Param_X;
        public string Name;
        public string LabelName;
        public string Size;
        public string Field;
        public string Max;
        public string Min;
        public string Default;
        public string BitAttr;
        public string FieldAttr;
    }
}
