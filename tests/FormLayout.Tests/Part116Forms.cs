using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>116's hysteresis view (internal: the alarm group editor view creates it), through its constructor.</summary>
        static IEnumerable<Func<Control>> Forms116()
        {
            yield return () => (Control)Activator.CreateInstance(Type.GetType(
                "PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews.HysteresisDetailView, 116_PELTELORElreViaAlarmConfiguratio", true), true);
        }
    }
}
