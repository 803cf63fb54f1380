/*
 * Saves and loads an IEC 61850 project as XML, and keeps the editor options in an XML ini file.
 * SaveProjectFile walks the server nodes of a tree view and the global data set, report and GOOSE
 * lists, lets each object write itself, and returns the result as an XmlDocument that can also be
 * written to disk. LoadProjectFile does the reverse: it parses a string or a file, rebuilds the
 * server, device, node, object and attribute tree, converts ENS/ENG/ENC objects, and refills the
 * global lists. Both project methods do nothing unless the GUID given to the constructor matched
 * CGlobal.C_APP_GUID. All shared state lives in CGlobal's static fields rather than in the
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Resources;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden
{
    public class CXMLManager
    {
        /// <summary>
        /// Raised by LoadProjectFile once after each "Server" element is loaded and its subtree
        /// built, so a listener can refresh a dependent data set view. It takes no arguments and is
        /// skipped when nobody has subscribed.
        /// </summary>
        public delegate void DSTreeViewUpdateEventHandler();
        public event DSTreeViewUpdateEventHandler DSTreeViewUpdate;

        public struct stcLanguageText
        {
            public string sText;
            public string sTooltip;
        }

        /// <summary>
        /// Set only in the constructor. It makes SaveProjectFile return null and LoadProjectFile
        /// return at once. The ini methods do not check it.
        /// </summary>
        bool _xGuidValid;

        
        public CXMLManager(Guid gAppGuid)
        {
            _xGuidValid = (gAppGuid == global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.C_APP_GUID);
        }

        #region Interne Funktionen
        /// <summary>
        /// Serialises the project into a StringBuilder, edits the raw text, and then parses it into
        /// the returned XmlDocument. The outcome is reported through
        /// CGlobal.SaveProjectDialogResult and SaveProjectDialogException rather than by throwing.
        /// If an exception occurs, the document returned may still be empty.
        /// </summary>
        public XmlDocument SaveProjectFile(string sPath, TreeView TreeView)
        {
            if (!_xGuidValid)
                return null;

            XmlDocument xmlProjectdoc = new XmlDocument();
            // Keeps the indentation written by the writer when the document is loaded and saved
            // again.
            xmlProjectdoc.PreserveWhitespace = true;

            try
            {
                StringBuilder oStringBuilder = new StringBuilder();
                XmlWriterSettings oXmlWriterSetting = new XmlWriterSettings();
                // When the writer targets a StringBuilder, the declaration it writes names utf-16
                // whatever this Encoding setting is. The text edit after Close corrects that.
                oXmlWriterSetting.Encoding = Encoding.ASCII;
                oXmlWriterSetting.Indent = true;
                XmlWriter oXmlWriter = XmlWriter.Create(oStringBuilder, oXmlWriterSetting);

                oXmlWriter.WriteStartDocument();
                // The root and the three section elements are left open or closed by hand. The
                // Close call below ends whatever is still open, the root included.
                oXmlWriter.WriteStartElement("IEC61850ProjectDescription");
                oXmlWriter.WriteElementString("CurrentNormEd", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gnCurrentNormEdition.ToString());
                
                // Every root node of the tree must be a CServer. Any other node type makes the
                // cast throw, and the save is then reported as failed.
                foreach (object oTreeNode0 in TreeView.Nodes)
                {
                    ((global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.CServer)oTreeNode0).SaveDataToXML(oXmlWriter);
                }

                oXmlWriter.WriteStartElement("DataSets");
                // The size values are written as the strings held in CGlobal. ReadDataSets and
                // ReadReportBlocks store them back unchanged.
                oXmlWriter.WriteElementString("DynamicDataSets", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gsDynamicDSSize);
                foreach (IEC61850Class.DataSet.CdataSet cDataSet in global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glDataSet)
                {
                    cDataSet.SaveDataToXML(oXmlWriter);
                }
                oXmlWriter.WriteEndElement();   // End Datasets

                oXmlWriter.WriteStartElement("Reporting");
                oXmlWriter.WriteElementString("Buffersize", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gsReportBufferSize);
                foreach (IEC61850Class.Reporting.CreportBlock cReport in global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glReportBlock)
                {
                    cReport.SaveDataToXML(oXmlWriter);
                }
                oXmlWriter.WriteEndElement(); // End Reporting

                oXmlWriter.WriteStartElement("GOOSE");
                foreach (IEC61850Class.GOOSE.CgooseBlock cGoose in global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glGooseBlock)
                {
                    cGoose.SaveDataToXML(oXmlWriter);
                }
                oXmlWriter.WriteEndElement(); // End Goose


                // Close flushes the output into the StringBuilder and ends the open elements. The
                // text edits below must wait until after this call.
                oXmlWriter.Close();

                // The declaration starts with `<?xml version="1.0" encoding="utf-16"?>`, and
                // characters 34–35 are the "16". Removing them and inserting "8" gives
                // encoding="utf-8", which is the declaration LoadProjectFile searches for when the
                // XML is embedded in other text.
                oStringBuilder.Remove(34, 2);
                oStringBuilder.Insert(34, "8");

                // Line endings are normalised to LF before parsing, so the saved file uses single
                // newlines.
                oStringBuilder.Replace("\r\n", "\n");

                xmlProjectdoc.LoadXml(oStringBuilder.ToString());

                // An empty path only builds and returns the document, without writing a file.
                if (sPath != "")
                    xmlProjectdoc.Save(sPath);

                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.SaveProjectDialogResult = true;
            }
            catch (Exception e)
            {
                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.SaveProjectDialogResult = false;
                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.SaveProjectDialogException = e;
            }

            return xmlProjectdoc;

           
        }

        /// <summary>
        /// sParameter holds either the XML itself or a file path. The tree is cleared and rebuilt
        /// only if a root "IEC61850ProjectDescription" element is found. Any exception is reported
        /// through the engine's MessageService and is not rethrown, so a partly built tree can
        /// remain. The global data set, report and GOOSE lists are replaced only when their own
        /// sections appear.
        /// </summary>
        public void LoadProjectFile(string sParameter, ref TreeView TreeView, TreeView tvDSTreeView)
        {
            if (!_xGuidValid)
                return;

            string s;
            int n0;
            // tnNodeOne to tnNodeFive always point at the node last added on each level, so the
            // children read next are attached to it.
            TreeNode tnNodeOne = null;
            TreeNode tnNodeTwo = null;
            TreeNode tnNodeThree = null;
            TreeNode tnNodeFour = null;
            TreeNode tnNodeFive = null;

            // These instances are only initial values. Each matching XML element replaces them
            // with a new object before use.
            IEC61850Class.CServer cServer = new IEC61850Class.CServer();
            IEC61850Class.ClogicalDevice cLogicalDevice = new IEC61850Class.ClogicalDevice();
            IEC61850Class.ClogicalNode cLogicalNode = new IEC61850Class.ClogicalNode();
            IEC61850Class.CdataObject cDataObject = new IEC61850Class.CdataObject();
            IEC61850Class.CdataAttribute cDataAttribute = new IEC61850Class.CdataAttribute();

            try
            {
                XmlDocument oReadXmlDoc = new XmlDocument();

                // Only a string that starts exactly with the root tag counts as inline XML.
                // Anything else, including text with a leading declaration or whitespace, is
                // opened as a file path.
                if (sParameter.StartsWith("<IEC61850ProjectDescription>"))
                {
                    oReadXmlDoc.LoadXml(sParameter);
                }
                else
                {
                    StreamReader oReader = new StreamReader(sParameter);
                    s = oReader.ReadToEnd();
                    oReader.Close();

                    n0 = s.IndexOf("<IEC61850ProjectDescription>");
                    // A root tag found more than 50 characters into the file means the XML is
                    // embedded in other text. The search for the UTF-8 declaration starts 50
                    // characters before the root, the head before it is cut off, and everything
                    // from the first "*)" onwards is cut off as the tail. If either marker is
                    // missing, IndexOf gives -1 and Remove throws, which ends in the catch below
                    // and its error message.
                    if (n0 > 50)
                    {
                        n0 = s.IndexOf("<?xml version=\"1.0\" encoding=\"utf-8\"?>", n0 - 50);
                        s = s.Remove(0, n0);        // Remove head of file

                        n0 = s.IndexOf("*)");
                        s = s.Remove(n0, s.Length - n0);       // Remove the tail
                    }
                    oReadXmlDoc.LoadXml(s);
                }

                foreach (XmlNode xnNode0 in oReadXmlDoc.ChildNodes)
                {
                    if (xnNode0.Name == "IEC61850ProjectDescription")
                    {
                        // The tree is cleared only here, after the root is found. A file without
                        // that root leaves the existing tree untouched.
                        TreeView.Nodes.Clear();
                        TreeView.BeginUpdate();
                        foreach (XmlNode xnNode1 in xnNode0.ChildNodes)
                        {
                            switch (xnNode1.Name)
                            {
                                case "CurrentNormEd":
                                    // A project file overrides the norm edition that ReadIniFile
                                    // may have set, for the rest of the session.
                                    global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gnCurrentNormEdition = Convert.ToInt32(xnNode1.InnerText);
                                    break;

                                case "Server":
                                    cServer = new IEC61850Class.CServer();
                                    cServer.LoadDataFromXML(xnNode1);
                                    TreeView.Nodes.Add(cServer);
                                    // The server just added is taken as the last root node, so
                                    // each server's devices are attached to that server.
                                    tnNodeOne = TreeView.Nodes[TreeView.Nodes.Count - 1];

                                    foreach (XmlNode xnNode2 in xnNode1.ChildNodes)
                                    {
                                        if (xnNode2.Name == "LogicalDevice")
                                        {
                                            cLogicalDevice = new IEC61850Class.ClogicalDevice();
                                            cLogicalDevice.LoadDataFromXML(xnNode2);
                                            tnNodeOne.Nodes.Add(cLogicalDevice);
                                            // Each loaded logical device name is passed to
                                            // CGlobal.SetDeviceName as it is read.
                                            global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.SetDeviceName(cLogicalDevice.sName);
                                            tnNodeTwo = tnNodeOne.LastNode;

                                            foreach (XmlNode xnNode3 in xnNode2.ChildNodes)
                                            {
                                                if (xnNode3.Name == "LogicalNode")
                                                {
                                                    cLogicalNode = new IEC61850Class.ClogicalNode();
                                                    cLogicalNode.LoadDataFromXML(xnNode3);
                                                    tnNodeTwo.Nodes.Add(cLogicalNode);
                                                    tnNodeThree = tnNodeTwo.LastNode;

                                                    foreach (XmlNode xnNode4 in xnNode3.ChildNodes)
                                                    {
                                                        if (xnNode4.Name == "DataObject")
                                                        {
                                                            cDataObject = new IEC61850Class.CdataObject();
                                                            cDataObject.LoadDataFromXML(xnNode4);
                                                            // Objects of these three CDCs are not loaded as
                                                            // stored. Edition2_Convert builds a replacement, so
                                                            // any nested DataObject children they have in the
                                                            // XML are not added to the tree.
                                                            if ((cDataObject.sCDC == "ENS") || (cDataObject.sCDC == "ENG") || (cDataObject.sCDC == "ENC"))
                                                            {
                                                                tnNodeThree.Nodes.Add(Edition2_Convert(cDataObject, xnNode4));
                                                                tnNodeFour = tnNodeThree.LastNode;
                                                            }
                                                            else
                                                            {
                                                                tnNodeThree.Nodes.Add(cDataObject);
                                                                tnNodeFour = tnNodeThree.LastNode;

                                                                // Inside a DataObject, both attributes and one
                                                                // further level of nested DataObject are read.
                                                                // Deeper nesting is not walked.
                                                                foreach (XmlNode xnNode5 in xnNode4.ChildNodes)
                                                                {
                                                                    if (xnNode5.Name == "DataAttributes")
                                                                    {
                                                                        cDataAttribute = new IEC61850Class.CdataAttribute();
                                                                        cDataAttribute.LoadDataFromXML(xnNode5);
                                                                        tnNodeFour.Nodes.Add(cDataAttribute);
                                                                    }
                                                                    else if (xnNode5.Name == "DataObject")
                                                                    {
                                                                        cDataObject = new IEC61850Class.CdataObject();
                                                                        cDataObject.LoadDataFromXML(xnNode5);
                                                                        tnNodeFour.Nodes.Add(cDataObject);
                                                                        tnNodeFive = tnNodeFour.LastNode;

                                                                        foreach (XmlNode xnNode6 in xnNode5.ChildNodes)
                                                                        {
                                                                            if (xnNode6.Name == "DataAttributes")
                                                                            {
                                                                                cDataAttribute = new IEC61850Class.CdataAttribute();
                                                                                cDataAttribute.LoadDataFromXML(xnNode6);
                                                                                tnNodeFive.Nodes.Add(cDataAttribute);
                                                                            }
                                                                        }
                                                                    }

                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    if (DSTreeViewUpdate != null)
                                        DSTreeViewUpdate();
                                    break;

                                // The sections are handled in file order. DataSets gets the data
                                // set tree view, which CdataSet.LoadDataFromXML uses while
                                // loading.
                                case "DataSets":
                                    ReadDataSets(tvDSTreeView, xnNode1);
                                    break;

                                case "Reporting":
                                    ReadReportBlocks(xnNode1);
                                    break;

                                case "GOOSE":
                                    ReadGooseBlocks(xnNode1);
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(ex.Message);
            }            
            // Runs after the try/catch, so an update begun above is ended even when loading failed
            // part way.
            TreeView.EndUpdate();
        }

        /// <summary>
        /// Builds a new data object with the same sort index, name and option, changing the CDC's E
        /// to I. For example, "ENS" becomes "INS", "ENG" becomes "ING" and "ENC" becomes "INC".
        /// SetNewDataObject creates its attributes, and values from the stored attributes are then
        /// copied over by name.
        /// </summary>
        private IEC61850Class.CdataObject Edition2_Convert(IEC61850Class.CdataObject clsReadDO, XmlNode tnMainNodeAttr)
        {

            global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.stcDataObject stcDO;
            stcDO = new global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.stcDataObject();
            stcDO.nSortIx = clsReadDO.nSortIx;
            stcDO.sName = clsReadDO.sName;
            // Replace changes every "E" in the string. For these three CDCs, the first letter is
            // the only E.
            stcDO.sAttribute = clsReadDO.sCDC.Replace("E", "I");
            stcDO.sOption = clsReadDO.sOption;
            stcDO.xAltTypeEnable = true;

            IEC61850Class.CdataObject cDO = new IEC61850Class.CdataObject();
            // The attributes come from SetNewDataObject, not from the file. A stored attribute
            // whose name does not match one of them is dropped.
            cDO.SetNewDataObject(stcDO, true, false);

            foreach (XmlNode xnNode1 in tnMainNodeAttr.ChildNodes)
            {
                if (xnNode1.Name == "DataAttributes")
                {
                    IEC61850Class.CdataAttribute cDA = new IEC61850Class.CdataAttribute();
                    cDA.LoadDataFromXML(xnNode1);
                    CompareDataAttribute(cDO, cDA);
                }
            }

            return cDO;
        }

        /// <summary>
        /// For each attribute of the new object with the same name as the old one, copies each
        /// non-empty old property value into the first new property with the same XML save name.
        /// Empty old values keep the new defaults. Every child of clsDataObject must be a
        /// CdataAttribute for the cast in the loop to succeed.
        /// </summary>
        private void CompareDataAttribute(IEC61850Class.CdataObject clsDataObject, IEC61850Class.CdataAttribute clsOldAttribute)
        {
            foreach (IEC61850Class.CdataAttribute cDA in clsDataObject.Nodes)
            {
                if ((cDA.sName == clsOldAttribute.sName) && (cDA.lProperties != null))
                {
                    foreach (IEC61850Class.CiecClassProperty cipOld in clsOldAttribute.lProperties)
                    {
                        if (cipOld.gtyValue.sValue != "")
                        {
                            foreach (IEC61850Class.CiecClassProperty cipNew in cDA.lProperties)
                            {
                                if (cipOld.gtyXMLSave.sName == cipNew.gtyXMLSave.sName)
                                {
                                    cipNew.gtyValue.sValue = cipOld.gtyValue.sValue;
                                    // Stops at the first match, so if new properties share a save
                                    // name, only the first one receives the value.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces CGlobal.glDataSet with the sets found under the DataSets element, and stores
        /// the dynamic size string on the way.
        /// </summary>
        private void ReadDataSets(TreeView tvTreeView, XmlNode MainNode)
        {
            global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glDataSet.Clear();            
            foreach (XmlNode xnNode2 in MainNode.ChildNodes)
            {
                if (xnNode2.Name == "DynamicDataSets")
                {
                    global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gsDynamicDSSize = xnNode2.InnerText;
                }
                else if (xnNode2.Name.Substring(0, 7) == "DataSet")
                {
                    IEC61850Class.DataSet.CdataSet clsNewDataset;
                    // Each set is given a name built from its position in the cleared list. The
                    // first becomes "DataSet_0", the second "DataSet_1", and so on.
                    // LoadDataFromXML can then set its data from the XML.
                    clsNewDataset = new IEC61850Class.DataSet.CdataSet("DataSet_" + global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glDataSet.Count.ToString());
                    clsNewDataset.LoadDataFromXML(tvTreeView, xnNode2);
                    global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glDataSet.Add(clsNewDataset);
                }
            }
        }

        /// <summary>
        /// Replaces CGlobal.glReportBlock. Apart from "Buffersize", every child is treated as a
        /// report block and constructed with "RCB" before loading itself.
        /// </summary>
        private void ReadReportBlocks(XmlNode MainNode)
        {            
            global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glReportBlock.Clear();

            IEC61850Class.Reporting.CreportBlock cReportBlock;
            foreach (XmlNode xnNode2 in MainNode.ChildNodes)
            {
                if (xnNode2.Name == "Buffersize")
                {
                    global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gsReportBufferSize = xnNode2.InnerText;
                }
                else
                {
                    cReportBlock = new global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting.CreportBlock("RCB");
                    cReportBlock.LoadDataFromXML(xnNode2);
                    global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glReportBlock.Add(cReportBlock);
                }
            }
        }

        /// <summary>
        /// Replaces CGlobal.glGooseBlock. Every child of the GOOSE element is loaded as a GOOSE
        /// block, with no check on its name.
        /// </summary>
        private void ReadGooseBlocks(XmlNode MainNode)
        {
            global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glGooseBlock.Clear();

            IEC61850Class.GOOSE.CgooseBlock cGooseBlock;
            foreach (XmlNode xnNode2 in MainNode.ChildNodes)
            {
                cGooseBlock = new global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE.CgooseBlock();
                cGooseBlock.LoadDataFromXML(xnNode2);
                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glGooseBlock.Add(cGooseBlock);
            }
        }
        #endregion

        #region Ini File
        /// <summary>
        /// Reads the options file from CGlobal.gsCurrentDirectory. Despite the .ini name, the file
        /// is XML. A missing file leaves all settings unchanged. Nothing here catches exceptions,
        /// so a malformed file or bad value reaches the caller.
        /// </summary>
        public void ReadIniFile()
        {
            if (!File.Exists(global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gsCurrentDirectory + "\\IEC61850Konfigurator.ini"))
                return;

            using (XmlReader oXmlReader = XmlReader.Create(global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gsCurrentDirectory + "\\IEC61850Konfigurator.ini"))
            {

                XmlDocument xmlDocIni = new XmlDocument();

                xmlDocIni.Load(oXmlReader);

                // Walks the children of every top-level node, which in practice means the root
                // element's children. Unknown element names are ignored, so the order of elements
                // in the file does not matter.
                foreach (XmlNode oXMLNodeOne in xmlDocIni.ChildNodes)
                {
                    foreach (XmlNode oXMLNodeTwo in oXMLNodeOne.ChildNodes)
                    {
                        switch (oXMLNodeTwo.Name)
                        {
                            case "chbxLShowFC":
                                // Convert.ToBoolean accepts the "True"/"False" text that
                                // SaveIniFile writes with bool.ToString.
                                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_LShowFC.Checked = Convert.ToBoolean(oXMLNodeTwo.InnerText);
                                break;
                            case "chbxShowTypeAttribute":
                                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_ShowTypeAttribute.Checked = Convert.ToBoolean(oXMLNodeTwo.InnerText);
                                break;                            
                            case "chbxShowTrgOptAttribute":
                                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_ShowTrgOptAttribute.Checked = Convert.ToBoolean(oXMLNodeTwo.InnerText);
                                break;                            
                            case "chbxShowDescriptionDO":
                                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_ShowDescriptionDO.Checked = Convert.ToBoolean(oXMLNodeTwo.InnerText);
                                break;                            
                            case "chbxPermanentEnableReports":
                                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_PermanentEnableReports.Checked = Convert.ToBoolean(oXMLNodeTwo.InnerText);
                                break;                            
                            case "chbxDebugSelectAllDO":
                                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_DebugSelectAllDO.Checked = Convert.ToBoolean(oXMLNodeTwo.InnerText);
                                break;
                            case "chbxDebugSelectAllDA":
                                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_DebugSelectAllDA.Checked = Convert.ToBoolean(oXMLNodeTwo.InnerText);
                                break;
                            case "chbxfrmOptions_SCLPrivate":
                                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_SCLPrivate.Checked = Convert.ToBoolean(oXMLNodeTwo.InnerText);
                                break;

                            case "DefaultDynamicDataset":
                                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gsDynamicDSSizeDefault = oXMLNodeTwo.InnerText;
                                break;
                            case "CurrentNormEd":
                                // Loading a project afterwards can override this value through its
                                // own CurrentNormEd element.
                                global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gnCurrentNormEdition = Convert.ToInt32(oXMLNodeTwo.InnerText);
                                break;
                        }
                    }
                }

                oXmlReader.Close();
            }

        }

        /// <summary>
        /// Overwrites the options file with the current checkbox states, the default dynamic data
        /// set size and the norm edition. These are the same names ReadIniFile looks for. Any
        /// failure, such as a read-only directory, is swallowed without notice.
        /// </summary>
        public void SaveIniFile()
        {
            try
            {
                XmlWriterSettings oXmlWriterSetting = new XmlWriterSettings();
                // The writer targets a file here, so the ASCII setting governs both the bytes and
                // the declaration. No text edit is needed, unlike in SaveProjectFile.
                oXmlWriterSetting.Encoding = Encoding.ASCII;
                oXmlWriterSetting.Indent = true;

                using (XmlWriter oXmlWriter = XmlWriter.Create(global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gsCurrentDirectory + "\\IEC61850Konfigurator.ini", oXmlWriterSetting))
                {
                    oXmlWriter.WriteStartDocument();
                    oXmlWriter.WriteStartElement("IEC61850IniData");
                    oXmlWriter.WriteElementString("chbxLShowFC", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_LShowFC.Checked.ToString());
                    oXmlWriter.WriteElementString("chbxShowTypeAttribute", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_ShowTypeAttribute.Checked.ToString());
                    oXmlWriter.WriteElementString("chbxShowDescriptionDO", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_ShowDescriptionDO.Checked.ToString());
                    oXmlWriter.WriteElementString("chbxShowTrgOptAttribute", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_ShowTrgOptAttribute.Checked.ToString());
                    oXmlWriter.WriteElementString("chbxPermanentEnableReports", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_PermanentEnableReports.Checked.ToString());
                    oXmlWriter.WriteElementString("chbxDebugSelectAllDO", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_DebugSelectAllDO.Checked.ToString());
                    oXmlWriter.WriteElementString("chbxDebugSelectAllDA", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_DebugSelectAllDA.Checked.ToString());
                    oXmlWriter.WriteElementString("chbxfrmOptions_SCLPrivate", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_SCLPrivate.Checked.ToString());
                    oXmlWriter.WriteElementString("DefaultDynamicDataset", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gsDynamicDSSizeDefault);
                    oXmlWriter.WriteElementString("CurrentNormEd", global::PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gnCurrentNormEdition.ToString());
                    // This closes the IEC61850IniData root. The using block disposes the writer
                    // after the explicit Close.
                    oXmlWriter.WriteEndElement();

                    oXmlWriter.Close();
                }

            }
            catch
            {

            }

        }
        #endregion
    }
}
