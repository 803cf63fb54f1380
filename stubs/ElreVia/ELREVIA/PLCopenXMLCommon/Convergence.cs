// Stand-in of the host (IDE core) type Convergence of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A convergence of an SFC body (the XML elements "selectionConvergence" and "simultaneousConvergence").</summary>
    public class Convergence : GraphicalObjectBase
    {
        public Convergence(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
        }

        protected override string ElementName
        {
            get { return "selectionConvergence"; }
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
