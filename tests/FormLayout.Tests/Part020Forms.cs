using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        static IEnumerable<Func<Control>> Forms020()
        {
            yield return () => new PELTELOR.ElreVia.DeviceEditorASInterface.EditorPages.MasterConfigPage();
        }
    }
}
