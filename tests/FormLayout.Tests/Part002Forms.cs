using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        static IEnumerable<Func<Control>> Forms002()
        {
            yield return () => new PELTELOR.ElreVia.ApplicationComposerCFCGenerator.CFCGeneratorSettingsEditor();
        }
    }
}
