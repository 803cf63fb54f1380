// Written for this build: part of 116's own code that was not shipped: the compare's nodes of values (not editable, boolean, unset, colors).
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    /// <summary>A value shown but not taken over (e.g. the id of an additional message, which follows the alarm's id).</summary>
    internal sealed class NonEditableDiffNode : EditableDiffNode
    {
        internal NonEditableDiffNode(object value)
            : base(value, ConfigurationEntry.Undefined)
        {
        }
    }

    /// <summary>A flag; with a condition given, it is shown (and counts) only when the condition is set (e.g. "transparent" only with a bitmap).</summary>
    internal sealed class BoolEditableDiffNode : EditableDiffNode, IDiffGenericNodeWithAttribute
    {
        readonly bool _bShown;

        internal BoolEditableDiffNode(bool bValue, ConfigurationEntry eConfigurationEntry)
            : base(bValue, eConfigurationEntry)
        {
            _bShown = true;
        }

        internal BoolEditableDiffNode(bool bValue, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
            : base(bValue, eConfigurationEntry, assignmentDescription)
        {
            _bShown = true;
        }

        internal BoolEditableDiffNode(bool bValue, object condition, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
            : base(bValue, eConfigurationEntry, assignmentDescription)
        {
            _bShown = condition != null;
        }

        public override string GetString()
        {
            return _bShown ? ((bool)_value ? "TRUE" : "FALSE") : string.Empty;
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            BoolEditableDiffNode other2 = other as BoolEditableDiffNode;
            return other2 != null && GetString() == other2.GetString();
        }
    }

    /// <summary>A value shown only when its condition is set (e.g. the font's size only with a font name).</summary>
    internal sealed class NullableValueEditableDiffNode : EditableDiffNode
    {
        readonly bool _bShown;

        internal NullableValueEditableDiffNode(object value, object condition, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
            : base(value, eConfigurationEntry, assignmentDescription)
        {
            _bShown = condition != null;
        }

        internal NullableValueEditableDiffNode(object value, object condition, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription, Icon icon)
            : base(value, eConfigurationEntry, assignmentDescription, icon)
        {
            _bShown = condition != null;
        }

        public override string GetString()
        {
            if (!_bShown)
                return Strings.CompareNone_Text;
            return _value is Color ? ((Color)_value).Name : base.GetString();
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            NullableValueEditableDiffNode other2 = other as NullableValueEditableDiffNode;
            return other2 != null && GetString() == other2.GetString();
        }

        public override Icon Icon
        {
            get { return _bShown ? _icon : null; }
        }
    }

    /// <summary>A color that may be unset, with a square of it as its icon.</summary>
    internal sealed class NullableColorEditableDiffNode : EditableDiffNode
    {
        internal NullableColorEditableDiffNode(INullableColor color, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
            : base(color, eConfigurationEntry, assignmentDescription, color == null ? null : MakeCompletelyFilledIcon(color.Color, 16))
        {
        }

        public override string GetString()
        {
            return _value == null ? Strings.CompareNone_Text : ((INullableColor)_value).Color.Name;
        }

        /// <summary>An icon of the size filled with the color.</summary>
        internal static Icon MakeCompletelyFilledIcon(Color color, int nSize)
        {
            try
            {
                using (Bitmap bitmap = new Bitmap(nSize, nSize))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    using (Brush brush = new SolidBrush(color))
                        g.FillRectangle(brush, 0, 0, nSize, nSize);
                    return Icon.FromHandle(bitmap.GetHicon());
                }
            }
            catch (System.Exception)
            {
                // a platform without icon handles: the node is shown without its icon
                return null;
            }
        }
    }
}
