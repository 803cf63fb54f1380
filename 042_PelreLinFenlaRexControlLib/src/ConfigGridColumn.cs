/*
 * Plain settings for one grid column: caption, width, binding path, and flags for tooltips,
 * filtering, read-only editing and boolean values.
 */
using System.Xml.Serialization;

namespace PelreLin.FenlaRex.ControlLib
{
    public class ConfigGridColumn
    {
        public string DisplayName { get; set; }

        public double Width { get; set; }

        public string BindingPath { get; set; }

        public bool IsToolTipEnabled { get; set; }
        public bool CanFilter { get; set; }
        public bool IsReadOnly { get; set; }   
        public bool IsBoolType { get; set; }   

    }
}
