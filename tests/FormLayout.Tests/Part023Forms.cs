using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        static IEnumerable<Func<Control>> Forms023()
        {
            yield return () => new PELTELOR.ElreVia.Ethercat.EtherCATCoEOnline();
        }
    }
}
