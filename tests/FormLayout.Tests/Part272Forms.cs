using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestTableEditor;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        static IEnumerable<Func<Control>> Forms272()
        {
            yield return () => new InitsForcesInvariantsControl();
        }
    }
}
