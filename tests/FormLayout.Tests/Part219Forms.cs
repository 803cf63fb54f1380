using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>219's name page of the "add redundancy configuration" wizard, as its object factory makes it.</summary>
        static IEnumerable<Func<Control>> Forms219()
        {
            yield return () => new PELTELOR.ElreVia.Redundancy.RedundancyObjectWizard();
        }
    }
}
