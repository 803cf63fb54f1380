using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        static IEnumerable<Func<Control>> Forms194()
        {
            yield return () => new MasterTool.PleaseWaitForm();
        }
    }
}
