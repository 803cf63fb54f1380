// Stand-in of the host (IDE core) type JumpStep of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A jump to a step of an SFC body (the XML element "jumpStep").</summary>
    public class JumpStep : GraphicalObjectBase
    {
        public JumpStep(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
        }

        protected override string ElementName
        {
            get { return "jumpStep"; }
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
