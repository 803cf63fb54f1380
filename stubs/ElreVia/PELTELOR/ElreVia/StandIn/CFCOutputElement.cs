// Stand-in of the host (IDE core) type CFCOutputElement (the CFC object plug-in's): a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An output element: a variable (its text) that takes the value of the pin its one input is connected to.</summary>
    [TypeGuid("{C1B96E42-7A08-4D53-B2F4-5D8E0A37C916}")]
    public class CFCOutputElement : CFCElement
    {
        public CFCOutputElement()
        {
            Inputs.Add(new CFCInputPin());
            Texts.Add(new CFCText { Modifiable = true });
            Bounds = new Rectangle(0, 0, 5, 1);
        }
    }
}
