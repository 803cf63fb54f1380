/*
 * Imports PLCopenXML content into a project through an import service that the component manager
 * creates from a fixed GUID. The content comes either from a file path or from XML text held in a
 * string. Each import passes a private reporter that keeps only the last error message, answers
 * conflicts with Skip and never asks to abort. The caller gets that message back, or null when no
 * error was reported. The text variant also imports each top-level object's children under the
 * project object that has the same name.
 */
using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;

namespace CodeBase
{
    public static class PlcOpenXmlService
    {
        /// <summary>
        /// Identifies the import service implementation; both import methods create their service
        /// from this GUID.
        /// </summary>
        public static readonly Guid PLCopenXMLImportServiceGuid = new Guid("{6A91E8FB-0A23-4085-93D7-2079ACC8DF8A}");

        public static string Import(int projectHandle, Guid parentObjetId, string plcOpenXmlFilePath)
        {
            using (var plcsr = new StreamReader(plcOpenXmlFilePath))
            {
                var reporter = new PlcOpenXmlImportReporter();
                IPLCopenXMLImportService importservice = ComponentManager.Singleton.CreateInstance<IPLCopenXMLImportService>(PLCopenXMLImportServiceGuid);
                // The service reads from the reader's underlying stream rather than through the
                // reader.
                IPLCopenXMLFile plcmsg = importservice.Open(plcsr.BaseStream);
                importservice.Import(projectHandle, parentObjetId, plcmsg, plcmsg.Objects, false, reporter);
                return reporter.ErrorMessage;
            }
        }
        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static string ImportFBExecuteAllVFinit(int projectHandle, Guid parentObjetId, string plcOpenXmlFile)
        {
            // The text is encoded as UTF-8 bytes so the service can read it as a stream, as it
            // does for a file.
            using (var plcsr = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(plcOpenXmlFile))))
            {
                var reporter = new PlcOpenXmlImportReporter();
                IPLCopenXMLImportService importservice =
                    ComponentManager.Singleton.CreateInstance<IPLCopenXMLImportService>(PLCopenXMLImportServiceGuid);
                if (importservice != null)
                {
                    IPLCopenXMLFile plcmsg = importservice.Open(plcsr.BaseStream);
                    importservice.Import(projectHandle, parentObjetId, plcmsg, plcmsg.Objects, false, reporter);

                    foreach (var msg in plcmsg.Objects)
                    {
                       
                        // Stays Guid.Empty when no project object has this name; with several
                        // matches, the last one enumerated wins, since Equals compares names
                        // case-sensitively and the loop does not stop early.
                        var child = Guid.Empty;
                        foreach (var g in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
                        {
                            IMetaObject mb = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, g);

                            if (mb != null && mb.Name.Equals(msg.Name))
                            {
                                child = g;
                            }
                        }

                        // When Children is null the comparison yields false, so objects without
                        // children are skipped.
                        if (msg.Children?.Length > 0)
                        {
                            importservice.Import(projectHandle, child, plcmsg, msg.Children, false, reporter);
                        }
                    }
                }
                return reporter.ErrorMessage;
            }
        }

        private class PlcOpenXmlImportReporter : IPLCopenXMLImportReporter
        {
            /// <summary>
            /// Each ReportError overwrites this, so only the latest error survives; it stays null
            /// if none is reported.
            /// </summary>
            public string ErrorMessage { get; private set; }

            public bool Aborting => false;

            /// <summary>
            /// Added, replaced, skipped and warning notifications are ignored; only errors are
            /// recorded.
            /// </summary>
            public void ReportAdded(int projectHandle, Guid objectGuid)
            {
            }

            public void ReportError(string message)
            {
                ErrorMessage = message;
            }

            public void ReportReplaced(int projectHandle, Guid objectGuid)
            {
            }

            public void ReportSkipped(string objectName)
            {
            }

            public void ReportWarning(string message)
            {
            }

            public ConflictResolve ResolveConflict(int projectHandle, Guid objectGuid)
            {
                // Every conflict is answered with Skip, whichever object is involved.
                return ConflictResolve.Skip;
            }
        }
	}
}
