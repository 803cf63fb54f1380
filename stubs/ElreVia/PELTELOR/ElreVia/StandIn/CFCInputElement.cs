// Stand-in of the host (IDE core) type CFCInputElement (the CFC object plug-in's): a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An input element: a value or variable (its text) given to the pin its one output is connected to.</summary>
    [TypeGuid("{94C0A5E8-1B62-4F37-AD93-3E7F2C814B5D}")]
    public class CFCInputElement : CFCElement
    {
        public CFCInputElement()
        {
            Outputs.Add(new CFCOutputPin());
            Texts.Add(new CFCText { Modifiable = true });
            Bounds = new Rectangle(0, 0, 5, 1);
        }
    }
}
