/*
 * Exports a KNX device's communication objects to an ETS-style XML file, either from the
 * navigator's context menu or as a batch command. `CreateBatchArguments` asks for a target file
 * and packs the path, a compression flag, the project handle and the device guid into strings.
 * `ExecuteBatch` parses them back by position and calls `ETSExport.Export`. `Export` reads the
 * device through the object manager and loads the configuration of its first KNX connector. It
 * then maps each object into the serializable `ELREVIA_ETS_Export` tree, fills metadata from the
 * project information object and serializes the tree. Failures go to the message service, and
 * `Export` returns false.
 */
namespace PELTELOR.ElreVia.DeviceEditorKNX {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using System.Drawing;
    using System.Resources;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Messages;
    using System.Windows.Forms;
    using System.Xml;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Core.Documents;
    using System.IO;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.NavigatorControl;
    using System.Xml.Serialization;
    using PELTELOR.ElreVia.DeviceEditorKNX.ETSClass;

    [TypeGuidAttribute("{AB40B448-ACEB-4C21-B701-C5BB2CFB06D2}")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/")]
        
    public class ExportXML : IStandardCommand {
        
        /// <summary>
        /// Returned by `Category` to group this command with the other device commands.
        /// </summary>
        public static readonly Guid GUID_DEVICECMDCATEGORY = new Guid("61ACA6D6-F298-47be-972E-99601E7E9410");

        /// <summary>
        /// Returned by `BatchCommand` as the command's batch name.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = { "export", "xml" };

        #region IStandardCommand Member

        /// <summary>
        /// The suggested file name is the device's name, or empty when no KNX device is found.
        /// Cancelling the dialog returns an empty array, which `ExecuteBatch` treats as nothing to
        /// do.
        /// </summary>
        public string[] CreateBatchArguments() {
            string defaultFileName = string.Empty;

            IDeviceObject deviceObject = KNXNotification.GetKNXDevice();
            if (deviceObject != null)
                defaultFileName = deviceObject.MetaObject.Name;

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = ".xml";
            saveFileDialog.Filter = "xml files (*.xml)|*.xml";
            saveFileDialog.FileName = defaultFileName;

            string[] args = null;
            if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                // `ExecuteBatch` reads these four values by position: path, compression flag,
                // project handle, object guid. Here the format is always compressed.
                args = new string[] {
                    saveFileDialog.FileName, "true",
                    deviceObject.MetaObject.ProjectHandle.ToString(),
                    deviceObject.MetaObject.ObjectGuid.ToString(),
                };
            } else {
                args = new string[0];
            }

            return args;
        }

        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public Guid Category { get { return GUID_DEVICECMDCATEGORY; } }

        public string Name { get { return Resources.Strings.ExportXMLCommandName; } }

        public string Description { get { return Resources.Strings.ExportXMLCommandDescription; } }

        public string ToolTipText { get { return Name; } }

        public Icon SmallIcon { get { return null; } }

        public Icon LargeIcon { get { return SmallIcon; } }

        public bool Enabled { get { return true; } }

        /// <summary>
        /// Shown only in context menus, only while the navigator is the active view, and only when
        /// a KNX device can be found.
        /// </summary>
        public bool IsVisible(bool bContextMenu) {
            return bContextMenu && APEnvironment.Engine.Frame.ActiveView is INavigatorControl && KNXNotification.GetKNXDevice() != null;
        }
        #endregion

        #region IBatchCommand Member

        public string[] BatchCommand { get { return ExportXML.BATCH_COMMAND; } }

        /// <summary>
        /// Arguments are read by position and missing ones keep their defaults. For example,
        /// `{"a.xml", "yes"}` fails `bool.TryParse`, which sets `isCompressed` to false and gives
        /// indented output. With exactly three arguments the handle and guid are both ignored,
        /// because they are read only when a fourth argument exists.
        /// </summary>
        public void ExecuteBatch(string[] arguments) {
            if (arguments.Length == 0) {
                return;
            }
            ETSExport etsExport = new ETSExport();
            bool isCompressed = true;
            int projectHandle = 0;
            Guid objectGuid = Guid.Empty;

            if (arguments.Length > 1)
                bool.TryParse(arguments[1], out isCompressed);
            if (arguments.Length > 3) {
                int.TryParse(arguments[2], out projectHandle);
                // A malformed guid string makes the `Guid` constructor throw `FormatException`,
                // which is not caught here.
                objectGuid = new Guid(arguments[3]);
            }

            // The success flag from `Export` is not used; errors are reported inside `Export`.
            etsExport.Export(arguments[0], isCompressed, projectHandle, objectGuid);
        }

        #endregion

    }

    /// <summary>
    /// Exports the communication objects of the KNX connector in the ETS XML format
    /// </summary>
    class ETSExport {

        /// <summary>
        /// Identifies the project information object that `GetProjectInfo` looks up in the project.
        /// </summary>
        private static readonly Guid guidProjectInfoObject = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        /// <summary>
        /// Building an `XmlSerializer` for a type is costly, so one instance is created on first
        /// export and reused for every later one.
        /// </summary>
        internal static readonly Lazy<XmlSerializer> S_ETSSerializer = new Lazy<XmlSerializer>(() => new XmlSerializer(typeof(ELREVIA_ETS_Export)));

        #region ETS Export

        /// <summary>
        /// exports the Datas of the KNX Connector in an ETS-XML-format
        /// </summary>
        /// <param name="stFilePath">the filepath of the xmlexport</param>
        /// <param name="bCompressedFormat">
        /// If true: Compressed format
        /// otherwise: indent the xml-file
        /// </param>
        internal bool Export(string stFilePath, bool bCompressedFormat, int nProjectHandle, Guid knxGuid) {

            #region VARIABLE-DECLARATIONS
            //file export
            Stream outStream = null;
            Encoding encoding = Encoding.GetEncoding("UTF-8");
            XmlTextWriter ETSxml = null;
            //object manager
            IMetaObject knxDeviceMetaObj;
            IObjectManager objMgrRead = APEnvironment.ObjectMgr;
            //Project Information variables
            IProjectInfoObject pio;
            string stTitle;
            IVersion pVersion;
            string stDescription;
            #endregion

            try {
                // `FileMode.Create` overwrites an existing file. If `Open` returns null, nothing
                // is written, no message is shown, and `Export` returns false.
                outStream = AuthFile.Open(stFilePath, FileMode.Create);

                if(outStream != null) {
                    ETSxml = new XmlTextWriter(outStream, encoding);
                    #region WRITE XML-Contents

                    // The writer defaults to no formatting. Indentation is applied only when
                    // compressed output is not requested.
                    if(!bCompressedFormat) {
                        ETSxml.Formatting = Formatting.Indented;
                    }

                    // The inner `finally` closes the stream whether serialization succeeds or
                    // throws. Any exception then reaches the outer `catch`.
                    try {
                        XmlSerializer serializer = S_ETSSerializer.Value;

                        #region KNX device object
                        ELREVIA_ETS_Export xmlExport = new ELREVIA_ETS_Export();
                        knxDeviceMetaObj = objMgrRead.GetObjectToRead(nProjectHandle, knxGuid);
                        // If the object is missing or is not a device, the connector loop is
                        // skipped. An export with no communication objects and no metadata is
                        // still serialized, and `true` is returned. The same happens when the
                        // device has no KNX connector.
                        if((knxDeviceMetaObj != null) && (knxDeviceMetaObj.Object is IDeviceObject)) {

                            #region GEN_STRUCT: Search Connector KNX

                            //List Connectors
                            foreach(IConnector connector in ((IDeviceObject)knxDeviceMetaObj.Object).Connectors) {
                                if(connector.ModuleType == KNXConstants.KNX_TYPE) {

                                    // Read existing configuration with objects
                                    KnxConfiguration knxConfig = new KnxConfiguration();
                                    // Loads the configuration stored in the connector, so unsaved
                                    // edits from the editor page are not included.
                                    knxConfig.LoadConfiguration(connector);

                                    // GEN_STRUCT: Create the CommObject Xml-elements of the ELREVIA_ETS_ExportCommunicationObject-List
                                    xmlExport.CommunicationObject = new ELREVIA_ETS_ExportCommunicationObject[knxConfig.CommunicationObjecs.Count];

                                    // The array is sized to the object count, and each object is
                                    // read by position through `Values`, so the XML order follows
                                    // the collection's order.
                                    for(int commObjCounter = 0; commObjCounter < knxConfig.CommunicationObjecs.Count; commObjCounter++) {
                                        //Going through every Communication Object of the Communication Object-List
                                        CommunicationObject commObj = knxConfig.CommunicationObjecs.Values[commObjCounter];
                                        //create new CommObject-Xml-element at position commObjCounter
                                        xmlExport.CommunicationObject[commObjCounter] = new ELREVIA_ETS_ExportCommunicationObject();

                                        // set Channel Number
                                        xmlExport.CommunicationObject[commObjCounter].ChannelNumber = (int)commObj.ChannelNumber;

                                        // set DatapointType
                                        xmlExport.CommunicationObject[commObjCounter].DataPointType = new ELREVIA_ETS_ExportCommunicationObjectDataPointType();
                                        xmlExport.CommunicationObject[commObjCounter].DataPointType.Type = commObj.KnxDataType.Type;
                                        xmlExport.CommunicationObject[commObjCounter].DataPointType.SubType = commObj.KnxDataType.SubType;

                                        // set direction (an output object writes to the bus)
                                        if(commObj.Direction == KNXType.Output) {
                                            xmlExport.CommunicationObject[commObjCounter].Direction = ELREVIA_ETS_ExportCommunicationObjectDirection.Write;
                                        } else {
                                            xmlExport.CommunicationObject[commObjCounter].Direction = ELREVIA_ETS_ExportCommunicationObjectDirection.Read;
                                        }

                                        // set identifier
                                        xmlExport.CommunicationObject[commObjCounter].Identifier = commObj.Identifier;

                                        //set name
                                        xmlExport.CommunicationObject[commObjCounter].Name = commObj.Name;

                                        //set object function
                                        xmlExport.CommunicationObject[commObjCounter].ObjectFunction = commObj.ObjectFunction;
                                    }//GEN_STRUCT OF CommObj ENDE

                                    //GnerateMetaData:
                                    xmlExport.MetaData = new ELREVIA_ETS_ExportMetaData();

                                    pio = GetProjectInfo(nProjectHandle);

                                    //write export-date
                                    xmlExport.MetaData.DateTime = System.DateTime.Now;
                                    xmlExport.MetaData.Identification = knxConfig.Identification;
                                    // default version
                                    xmlExport.MetaData.Version = "0.0.0.1";
                                    //default name
                                    xmlExport.MetaData.Name = "ELREVIA KNX";
                                    xmlExport.MetaData.Description = string.Empty;
                                    // Missing project information only produces a notice. The
                                    // `break` leaves the defaults in place, and the export still
                                    // finishes and returns true.
                                    if(pio == null) {
                                        APEnvironment.MessageService.Information(Resources.Strings.NoProjectInformation, "NoProjectInformation");
                                        // default project-infomation has been set before
                                        break;
                                    }

                                    // Each value is read by key with `as`, so a missing value or
                                    // one of the wrong type gives null and keeps its default.
                                    stTitle = pio.GetValue("Title") as string;
                                    pVersion = pio.GetValue("Version") as IVersion;
                                    stDescription = pio.GetValue("Description") as string;

                                    // Project values replace the defaults only when present. A
                                    // null version, or an empty title or description, keeps the
                                    // default.
                                    if(pVersion != null) {
                                        xmlExport.MetaData.Version = pVersion.ToString();
                                    }
                                    if(!string.IsNullOrEmpty(stTitle)) {
                                        xmlExport.MetaData.Name = stTitle;
                                    }
                                    if(!string.IsNullOrEmpty(stDescription)) {
                                        xmlExport.MetaData.Description = stDescription;
                                    }
                                    // Only the first connector of the KNX module type is exported;
                                    // any later ones are ignored.
                                    break; // foreachIConnector
                                }
                            }

                            #endregion
                        }
                        #endregion

                        serializer.Serialize(ETSxml, xmlExport);
                        // The inner `finally` closes the stream before this value reaches the
                        // caller.
                        return true;

                    } finally {
                        outStream.Close();
                    }
                }//if OutStream != null
                #endregion
            } catch (Exception ex) {
                // Covers failures from opening the file, reading objects and serializing. The
                // message is shown to the user and `false` is returned below.
                APEnvironment.MessageService.Error(ex.Message);
            }
            return false;
        }   //Export XML

        /// <summary>
        /// Gets the ProjectInfo. 
        /// </summary>
        /// <param name="projectHandle">Handle of the project</param>
        /// <returns>Project information</returns>
        private IProjectInfoObject GetProjectInfo(int projectHandle) {
            // Existence is checked first, and a missing object yields null so that the caller
            // keeps the metadata defaults. If the object is not an `IProjectInfoObject`, the cast
            // throws, and `Export`'s `catch` reports the error.
            if(APEnvironment.ObjectMgr.ExistsObject(projectHandle, guidProjectInfoObject)) {
                return (IProjectInfoObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidProjectInfoObject).Object;
            }
            return null;
        }
        #endregion
    }
}
