/*
 * Editor view for alarm class objects; it inherits all behaviour from
 * AbstractAlarmClassObjectEditorView and only supplies the embedded resource name of its small
 * icon.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.Controls;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

    [TypeGuid("{3923C179-F614-4096-A4B6-C2862E94B49E}")]
    internal sealed class AlarmClassObjectEditorView : AbstractAlarmClassObjectEditorView
    {
        protected override string SmallIconName
        {
            get { return "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.AlarmClassSmall.ico"; }
        }
    }
}
