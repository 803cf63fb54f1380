/*
 * Renders assignment values in tree table cells, putting ":= " in front of string values and
 * leaving all other values to the base label renderer.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestTableEditor
{
    class AssignValueTTVRenderer : LabelTreeTableViewRenderer
    {
        static AssignValueTTVRenderer s_singleton;
        public static AssignValueTTVRenderer Singleton
        {
            get
            {
                // Created on first read and reused afterwards.
                if (s_singleton == null)
                    s_singleton = new AssignValueTTVRenderer();
                return s_singleton;
            }
        }

        public AssignValueTTVRenderer()
            : base(false)
        {
        }

        protected override string ConvertToString(object value)
        {
            // For example, "TRUE" is shown as ":= TRUE"; null is not a string, so it goes to the
            // base conversion.
            if (value is string)
                return ":= " + (value as string);
            return base.ConvertToString(value);
        }
    }
}
