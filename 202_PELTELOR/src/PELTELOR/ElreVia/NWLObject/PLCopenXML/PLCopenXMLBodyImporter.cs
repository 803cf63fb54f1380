/*
 * Reads PLCopenXML FBD, IL and LD body elements into a new NWLImplementationObject. The element
 * name, matched case-sensitively, picks the reader: FBD elements go through the FBD class, while
 * IL and LD both go through the LD class. The chosen reader is built from the element and owning
 * object, then fills the new object through Build.
 */
using System.Xml;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PLCopenXML;


namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    [TypeGuid("{6551B71A-58E6-4E9F-8669-AB8D80CAB98A}")]
    public class PLCopenXMLBodyImporter : IPLCopenXMLBodyImporter
    {

        #region IPLCopenXMLBodyImporter interface methods
        public bool CanImportBody(System.Xml.XmlElement element, PELTELOR.ElreVia.Core.Objects.IObject owningObject)
        {
            return (element.Name == "FBD" || element.Name == "IL" || element.Name == "LD");
        }

        public IImplementationObject ImportBody(XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter)
        {
            switch (element.Name)
            {
                case "FBD":
                    {
                        NWLImplementationObject ret = new NWLImplementationObject();
                        FBD fbd = new FBD(element, owningObject, reporter);
                        fbd.Build(ret, reporter);
                        return ret;
                    }

                // IL bodies use the LD reader too, so they come back as the same kind of object.
                case "IL":
                case "LD":
                    {
                        NWLImplementationObject ret = new NWLImplementationObject();
                        LD ld = new LD(element, owningObject, reporter);
                        ld.Build(ret, reporter);
                        return ret;
                    }


                // Names that CanImportBody rejects end here and yield null instead of an
                // exception.
                default:
                    return null;
            }
        }

        #endregion
    }
}
