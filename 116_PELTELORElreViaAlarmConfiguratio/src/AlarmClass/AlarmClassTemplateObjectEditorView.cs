/*
 * Editor view for alarm class template objects; it reuses all behaviour of
 * AbstractAlarmClassObjectEditorView and differs from the plain alarm class view only in the
 * embedded resource name of its small icon.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Controls;

	[TypeGuid("{40E02212-B5C1-4E84-AE72-2A2EAF814BA3}")]
    internal sealed class AlarmClassTemplateObjectEditorView : AbstractAlarmClassObjectEditorView
    {
        protected override string SmallIconName
        {
            get { return "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.AlarmClassTemplateSmall.ico"; }
        }
    }
}
