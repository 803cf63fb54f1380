/*
 * Writes the body of a network implementation object as PLCopenXML, picking the FBD or LD writer
 * by the object's default view mode. CanExportBody accepts any INWLImplementationObject, and
 * ExportBody casts to that type, so it needs an object the check accepted; anything else makes the
 * cast throw. A view mode other than exactly "Fbd" or "Ld" (the match is case-sensitive) writes
 * nothing and returns false.
 */
using System;
using System.Xml;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    [TypeGuid("{99BCF1B2-0574-4221-ACD8-48CCE3E34107}")]
    public class PLCopenXMLBodyExporter : IPLCopenXMLBodyExporter

    {
        public bool CanExportBody(int projectHandle, Guid objectGuid, PELTELOR.ElreVia.ImplementationObject.IImplementationObject implObj)
        {
            return implObj is INWLImplementationObject;
        }

        public bool ExportBody(XmlWriter writer, int projectHandle, Guid objectGuid, PELTELOR.ElreVia.ImplementationObject.IImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            INWLImplementationObject inwlImplObj = (INWLImplementationObject)implObj;

            if (inwlImplObj.DefaultViewMode == "Fbd")
            {
                ExportFBDBody(writer, inwlImplObj, reporter);
                return true;
            }
            else if (inwlImplObj.DefaultViewMode == "Ld")
            {
                ExportLDBody(writer, inwlImplObj, reporter);
                return true;
            }

            return false;
        }

        private static void ExportFBDBody(XmlWriter writer, INWLImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            // Each export builds a new writer object from the implementation object and reporter,
            // then emits it in one Dump call.
            FBD fbd = new FBD(implObj, reporter);
            fbd.Dump(writer);
        }

        private static void ExportLDBody(XmlWriter writer, INWLImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            LD ld = new LD(implObj, reporter);
            ld.Dump(writer);
        }
    }
}
