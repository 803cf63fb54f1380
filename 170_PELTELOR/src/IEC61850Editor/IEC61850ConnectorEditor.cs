/*
 * Connects an IEC 61850 configuration editor to a host device connector by owning five tab pages
 * (main tree, datasets, reports, GOOSE publisher and GOOSE subscriber) and keeping them in step
 * through handlers that re-sort the dataset tree, refresh dataset reference boxes and pass renames
 * between tabs. Shared project state lives in CGlobal (dataset, report and GOOSE block lists,
 * project name, dialogs, change flag) and in the main configuration tree, whose root is expected
 * to be a CServer. Reload reads an XML project description from the connector's custom items and
 * feeds it through LoadProjectFile. Save writes that description back, replacing earlier copies,
 * and rebuilds a GOOSE publisher array parameter when a customization is loaded. Opening, saving,
 * resetting, code generation and adapter selection run from dialog and menu handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Linq;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.IEC61850Editor;
using PELTELOR.ElreVia.IEC61850Editor.ElreVia;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.Customization;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Report;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace IEC61850Editor
{
    public partial class IEC61850ConnectorEditor : IConnectorEditor
    {
        
        #region private variables
        /// <summary>
        /// Host frame assigned through ConnectorEditorFrame; GetConnector returns null while it is
        /// unset.
        /// </summary>
        private IConnectorEditorFrame editorFrame;
        /// <summary>
        /// Connector cached with modify access by the project-changed handler; Save writes nothing
        /// while this is null.
        /// </summary>
        private PELTELOR.ElreVia.DeviceObject.IConnector _con;
        /// <summary>
        /// Default connector ID handed to the frame by GetConnector; it can be replaced through the
        /// ConnectorId property.
        /// </summary>
        int _nConnectorID = 0x200;
        /// <summary>
        /// The five pages are created with the editor and returned in this order by Pages; the
        /// handlers below reach directly into their child controls.
        /// </summary>
        private PELTELOR.ElreVia.IEC61850Editor.uiTabMain _uiTabMain = new uiTabMain();
        private PELTELOR.ElreVia.IEC61850Editor.uiTabDataset _uiTabDataset = new uiTabDataset();
        private PELTELOR.ElreVia.IEC61850Editor.uiTabReport _uiTabReport = new uiTabReport();
        private PELTELOR.ElreVia.IEC61850Editor.uiTabGoosePublisher _uiTabGoosePublisher = new uiTabGoosePublisher();
        private PELTELOR.ElreVia.IEC61850Editor.uiTabGooseSubscriber _uiTabGooseSubscriber = new uiTabGooseSubscriber();
        #endregion

        #region constructor
        /// <summary>
        /// GetCurrentPath runs first, so CGlobal.gsCurrentDirectory is already set when Init(con)
        /// runs.
        /// </summary>
        public IEC61850ConnectorEditor(IConnector con)
        {
            GetCurrentPath();

            Init(con);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Builds the plug-in directory as the parent of the application base directory, then
        /// PlugIns, then the PlugInGuidAttribute GUID, then the assembly file version. For example,
        /// base directory X\bin\ with GUID g and version v gives X\PlugIns\g\v\.
        /// </summary>
        private void GetCurrentPath()
        {
            string m_strVersion = string.Empty;
            string m_strGuid = string.Empty;

            //get version
            System.Reflection.Assembly ass = System.Reflection.Assembly.GetExecutingAssembly();
            System.Reflection.AssemblyName assemblyName = ass.GetName();
            // Only the first AssemblyFileVersionAttribute is used, with inherited attributes
            // included in the search; without one the version part keeps its initial value.
            object[] customAttributes = ass.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), true);
            if (customAttributes.Length > 0)
                m_strVersion = ((System.Reflection.AssemblyFileVersionAttribute)customAttributes[0]).Version.ToString(); ;

            // get guid from PlugInGuidAttribute
            customAttributes = ass.GetCustomAttributes(typeof(PlugInGuidAttribute), true);
            if (customAttributes.Length > 0)
                m_strGuid = ((PlugInGuidAttribute)customAttributes[0]).Guid.ToString();

            CGlobal.gsCurrentDirectory = System.Threading.Thread.GetDomain().BaseDirectory;
            DirectoryInfo di = new DirectoryInfo(Thread.GetDomain().BaseDirectory);
            // The trailing directory separator lets callers append file names directly to
            // gsCurrentDirectory.
            CGlobal.gsCurrentDirectory = Path.Combine(di.Parent.FullName, "PlugIns", m_strGuid, m_strVersion) + Path.DirectorySeparatorChar;
        }

        #region Save- & Open-ProjectDialog
        private void SaveProjectDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The outcome is reported through CGlobal rather than a return value; both fields are
            // cleared first so that values from an earlier save don't carry over.
            CGlobal.SaveProjectDialogException = null;
            CGlobal.SaveProjectDialogResult = false;

            //dataset name und reihenfolge festlegen
            _uiTabDataset.uiDataset.TreeViewSort(true, _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);

            string stXmlSclFileName;
            // Falls back to the stored project name when the dialog has no file name.
            if (CGlobal.SaveProjectDialog.FileName.Length == 0)
                stXmlSclFileName = CGlobal.gsProjectName;
            else
                stXmlSclFileName = CGlobal.SaveProjectDialog.FileName;

            // The format is chosen by the last three characters, case-insensitively: "project.XML"
            // goes to the XML manager, while anything else, e.g. "project.scd", is written as SCL.
            // The name must have at least three characters.
            if (stXmlSclFileName.Substring(stXmlSclFileName.Length - 3, 3).ToLower() == "xml")
            {
                CGlobal.gclsXMLManager.SaveProjectFile(stXmlSclFileName, _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);
            }
            else
            {
                try
                {
                    // Only the SCL path catches exceptions; a failure is stored in
                    // SaveProjectDialogException for the caller instead of leaving the dialog
                    // event.
                    CGlobal.gclsSCLManager.SaveSCLFile(stXmlSclFileName, _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);
                    CGlobal.SaveProjectDialogResult = true;
                }
                catch (Exception ex)
                {
                    CGlobal.SaveProjectDialogException = ex;
                    CGlobal.SaveProjectDialogResult = false;
                }
            }
        }

        /// <summary>
        /// Clears both status lines and refreshes the dataset reference boxes of the report,
        /// publisher and subscriber tabs; only the report tab is also re-initialised here.
        /// </summary>
        private void GooseReportTab_Activated(object sender)
        {
            // StatusLine zrcksetzen 
            _uiTabMain.uiStatus.ResetLine();
            _uiTabDataset.uiStatus.ResetLine();

            // Datensammlung wird aktiv geschaltet
            _uiTabReport.uiReport.SetDataSetRefBox(); 
            _uiTabReport.uiReport.InitReportTab();

            // Gooseliste 'Publish' wird aktiv geschaltet
            _uiTabGoosePublisher.uiGoosePublisher.SetDataSetRefBox();

            // Gooseliste 'Subscribe' wird aktiv geschaltet
            _uiTabGooseSubscriber.uiGooseSubscriber.SetDataSetRefBox();
        }

        /// <summary>
        /// Does the same status reset and GOOSE reference refresh as the report handler, without
        /// the report re-init. It then sorts the dataset tree against the main tree before
        /// ShowSelectedNode, so the selection is shown in sorted order.
        /// </summary>
        private void DataSetTab_Activated(object sender)
        {
            // StatusLine zrcksetzen 
            _uiTabMain.uiStatus.ResetLine();
            _uiTabDataset.uiStatus.ResetLine();      

            // Gooseliste 'Publish' wird aktiv geschaltet
            _uiTabGoosePublisher.uiGoosePublisher.SetDataSetRefBox();

            // Gooseliste 'Subscribe' wird aktiv geschaltet
            _uiTabGooseSubscriber.uiGooseSubscriber.SetDataSetRefBox();

            // Datensammlung wird ordnungsgemss sortiert
            _uiTabDataset.uiDataset.TreeViewSort(true, _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);

            //Update gooseables on dataset tree
            _uiTabDataset.uiDataset.ShowSelectedNode();
        }

        /// <summary>
        /// Prfen ob das Configurationsgert vorhanden ist
        /// </summary>
        /// <returns></returns>
        private bool HasConfigDeviceElement()
        {
            TreeView tvTreeView = _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView;

            // True only when the first root node has at least one child and that first child is a
            // ClogicalDevice. The Count check guards Nodes[0].Nodes[0], but the tree itself is
            // expected to have a root node.
            if ((tvTreeView.Nodes != null) &&
                (tvTreeView.Nodes[0] != null) && (tvTreeView.Nodes[0].Nodes != null) && (tvTreeView.Nodes[0].Nodes.Count > 0) &&
                (tvTreeView.Nodes[0].Nodes[0] is ClogicalDevice))
            {
                return true;
            }
            return false;
        }
            
        private void ContextMenu_Click(object sender, EventArgs e)
        {
            // One handler serves four menu items, each identified by reference comparison with the
            // sender in its own independent if.
            if (sender == _uiTabMain.miReset)
            {
                // The reset runs only on an explicit Yes; the prompt is given No as its default
                // answer.
                if (SystemInstances.Engine.MessageService.Prompt(Strings.IEC61850ConnectorEditor_ContextMenu_Click_This_will_reset_the_current_project_settings__All_data_are_lost__Are_you_sure_, PromptChoice.YesNo, PromptResult.No) == PromptResult.Yes)
                    ResetProject();
            }

            if (sender == _uiTabMain.miImport)
            {
                // Import and export go through the host command manager with an empty argument
                // array, not through the XML or SCL managers.
                SystemInstances.Engine.CommandManager.GetCommand(Commands.ImportCmdGuid).ExecuteBatch(new string[0]);
            }

            if (sender == _uiTabMain.miExport)
            {
                // Export is refused with an error when there is no logical device under the server
                // node.
                if (HasConfigDeviceElement() == false)
                {
                    SystemInstances.Engine.MessageService.Error(Strings.ErrorNoDeviceInConfig);
                    return;
                }
                SystemInstances.Engine.CommandManager.GetCommand(Commands.ExportCmdGuid).ExecuteBatch(new string[0]);
            }

            //generate code
            if (sender == _uiTabMain.miCodeGen)
            {
                // The focus step applies only when the sender is a Control; any other sender goes
                // straight to code generation.
                if (sender is Control)
                {

                    ((Control)sender).Focus();
                }

                // GenerateCode signals failure by returning false, which this handler turns into
                // an error message.
                if (GenerateCode() == false)
                {
                    SystemInstances.Engine.MessageService.Error(Strings.GenerateCodeFailed);
                }
            }
        }

        /// <summary>
        /// Re-sorts the datasets in the tree whenever the XML manager raises its tree-update event.
        /// </summary>
        private void gclsXMLManager_DSTreeViewUpdate()
        {

            // Datensammlungen in der TreeView sortieren
            _uiTabDataset.uiDataset.TreeViewSort(true, _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);
        }

        private void gframeOptions_TreeViewAddText()
        {
            //Add initial string behind server name in treeview
            _uiTabMain.uiMainKonfiguration.TreeViewZusatztext();
        }

        private void uiMainKonfiguration_DeviceNameChanged(string sOldName, string sNewName)
        {
            // Refreshes the dataset view before storing the new device name in CGlobal; the old
            // name is not used.
            _uiTabDataset.uiDataset.ShowSelectedNode();
            CGlobal.SetDeviceName(sNewName);
        }

        private void uiMainKonfiguration_ServerNameChanged(TreeNode tnSelectedNode)
        {
            // Uses the node's runtime type name as the node type, e.g. "CServer" for the root.
            _uiTabMain.uiStatus.ShowInfosFromNode(tnSelectedNode.GetType().Name, tnSelectedNode);
        }

        void uiMainKonfiguration_TreeNodeSelected(TreeNode tnSelectedNode)
        {
            // Shows the selection in both tabs' status lines. The type string is taken from the
            // node's runtime type, whereas the dataset variant receives it from the event.
            _uiTabMain.uiStatus.ShowInfosFromNode(tnSelectedNode.GetType().Name, tnSelectedNode);
            _uiTabDataset.uiStatus.ShowInfosFromNode(tnSelectedNode.GetType().Name, tnSelectedNode);
        }

        #region uiDataset_*
        void uiDataset_DataSetNameChanged(string sOldName, string sNewName)
        {
            // Passes a dataset rename on to the report control blocks and to both GOOSE block
            // lists, so blocks that refer to the dataset by name keep matching it.
            _uiTabReport.uiReport.UpdateDataSetNamesInRCB(sOldName, sNewName);
            _uiTabGoosePublisher.uiGoosePublisher.UpdateDataSetNamesInGB(sOldName, sNewName);
            _uiTabGooseSubscriber.uiGooseSubscriber.UpdateDataSetNamesInGB(sOldName, sNewName);
        }

        void uiDataset_DataSetChanged(string sDataSetName)
        {
            // A dataset content change updates only the subscriber blocks; publisher blocks are
            // left as they are.
            _uiTabGooseSubscriber.uiGooseSubscriber.UpdateGooseBlock(sDataSetName);
        }

        void uiDataset_TreeNodeSelected(string sNodeType, TreeNode tnSelectedNode)
        {
            _uiTabMain.uiStatus.ShowInfosFromNode(sNodeType, tnSelectedNode);
            _uiTabDataset.uiStatus.ShowInfosFromNode(sNodeType, tnSelectedNode);
        }
        #endregion
        #endregion

        /// <summary>
        /// Lets the user pick a network adapter of the online device behind this connector's host
        /// object. Returns the chosen MAC and sets cSelectedAdapter, or returns "" with null when
        /// nothing is chosen, the host GUID is empty, no online device is created or an exception
        /// occurs.
        /// </summary>
        private string SelectAdapter(out NetworkAdapter cSelectedAdapter, string stExcludeMacAddress)
        {
            cSelectedAdapter = null;
            string stAdapter = "";
            // The exclusion MAC is normalised before the try block, so it must not be null; e.g.
            // "00-1a-2b-3c-4d-5e" becomes "001A2B3C4D5E" and only filters out adapters whose
            // stMacAddress has that exact form.
            stExcludeMacAddress = stExcludeMacAddress.Replace("-", "").ToUpperInvariant();
            try
            {
                NetworkAdaptersForm frmAdapters = new NetworkAdaptersForm();

                // Create online device and then get connected network adapters                              
                Guid guidConfig = ((IObject)((IConnector3)GetConnector(false)).GetHost()).MetaObject.ObjectGuid;
                if (guidConfig != Guid.Empty)
                {
                    IOnlineDevice device = SystemInstances.OnlineMgr.CreateOnlineDevice(guidConfig);
                    if (device != null)
                    {
                        // Every adapter of the device except the excluded one is offered in the
                        // dialog.
                        NetworkAdapter[] cAdapter = CNetworkAdapter.GetAdapters(device);
                        foreach (NetworkAdapter cNetworkAdapter in cAdapter)
                        {
                            if (cNetworkAdapter.stMacAddress != stExcludeMacAddress)
                            {
                                frmAdapters.AddAdapter(cNetworkAdapter);
                            }
                        }
                        // ShowDialog blocks until the form closes; a null selection leaves both
                        // results at their initial values.
                        frmAdapters.ShowDialog();
                        if (frmAdapters.GetSelectedAdapter() != null)
                        {
                            stAdapter = frmAdapters.GetSelectedAdapter().stMacAddress;
                            cSelectedAdapter = frmAdapters.GetSelectedAdapter();
                        }
                    }
                }
            }
            catch (DeviceNotConnectedException e)
            {
                // Device and configuration errors are shown to the user, and the method still
                // returns normally with the values set so far.
                SystemInstances.Engine.MessageService.Error(e.Message.ToString());
            }
            catch (InvalidOnlineConfigException e)
            {
                SystemInstances.Engine.MessageService.Error(e.Message.ToString());
            }
            catch (EndOfBufferException e)
            {
                // An EndOfBufferException produces no message; the results stay as they were when
                // it was thrown.
                e.GetHashCode();
            }
            catch (Exception e)
            {
                SystemInstances.Engine.MessageService.Error(e.Message.ToString());
            }

            return stAdapter;
        }

        /// <summary>
        /// Lade die vorhandenen Nodes in die jeweiligen Listen
        /// </summary>
        /// <param name="sXMLStream">Name der XML-Datei</param>
        public void LoadProjectFile(string sXMLStream)
        {
            // Receives XML text (Reload passes the custom item's Data) and fills both the main
            // tree and the dataset tree. The report, GOOSE and dataset tabs are initialised only
            // after both trees are filled.
            TreeView tvAuswahlTreeView = _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView;
            CGlobal.gclsXMLManager.LoadProjectFile(sXMLStream, ref tvAuswahlTreeView, _uiTabDataset.uiDataset.tvDSKonigTreeView);

            // Control: pfen des 'REF' Nodes - Datensammlung
            _uiTabReport.uiReport.SetDataSetRefBox();

            _uiTabReport.uiReport.InitReportTab();
            _uiTabGoosePublisher.uiGoosePublisher.InitGooseTab();
            _uiTabGooseSubscriber.uiGooseSubscriber.InitGooseTab();

            _uiTabDataset.uiDataset.InitDataSetTab();

            //dataset name und reihenfolge festlegen
            _uiTabDataset.uiDataset.TreeViewSort(true, _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);

            _uiTabMain.uiMainKonfiguration.TreeViewZusatztext();

            // Selects the root so that the next step renames the selected node, which is the root
            // server.
            _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView.SelectedNode = _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView.Nodes[0];

            //IEC61850NodeBased
            CiecClassProperty cServerName = ((CServer)(_uiTabMain.uiMainKonfiguration.tvAuswahlTreeView.Nodes[0])).lProperties.Find(x => x.gtyXMLSave.sName == "sServerName");
            // When the root CServer has an sServerName property, its value becomes the root's
            // display text; otherwise the text set by TreeViewZusatztext remains.
            if (cServerName != null)
                _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView.SelectedNode.Text = cServerName.gtyValue.sValue;

            // Sorts once more after the root text has changed.
            _uiTabDataset.uiDataset.TreeViewSort(true, _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);
        }

        /// <summary>
        /// Methode speichert wichtige Properties in XML-Datei
        /// </summary>
        /// <returns></returns>
        public string SaveProjectFile()
        {
            // Serialises the main tree through the XML manager with an empty file name and returns
            // the document's InnerXml, which Save stores in the connector's custom items.
            return CGlobal.gclsXMLManager.SaveProjectFile("", _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView).InnerXml;
        }

        /// <summary>Resets the device configuration of IEC61850 editor and project.</summary>
        private void ResetProject()
        {
            // Removes the generated GVL, the generated POU folder and four plug-in tasks from the
            // primary project's active application. It then clears CGlobal state and rebuilds the
            // editor around a bare "Server" root.
            int nHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            Guid guidActiveApplication = SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;

            //delete generated GVL folder
            CObjHelper.DeleteGVL(nHandle, guidActiveApplication, "IEC61850_Generated_GVL");

            //delete generated POU folder
            CObjHelper.DeleteObjectFolder(nHandle, guidActiveApplication, "IEC61850 Generated POUs");

            //delete tasks previously created by plugin
            Guid guidTaskConfiguration = CObjHelper.FindTaskConfig(nHandle, guidActiveApplication);
            // A task configuration is created when none is found, so the task deletions have a
            // configuration GUID to work on.
            if (guidTaskConfiguration == Guid.Empty)
                guidTaskConfiguration = CObjHelper.CreateTaskConfig(nHandle, guidActiveApplication);
            CObjHelper.DeleteObjectTask(nHandle, guidTaskConfiguration, "IEC61850Task1");
            CObjHelper.DeleteObjectTask(nHandle, guidTaskConfiguration, "IEC61850Task2");
            CObjHelper.DeleteObjectTask(nHandle, guidTaskConfiguration, "IEC61850Task3");
            CObjHelper.DeleteObjectTask(nHandle, guidTaskConfiguration, "IEC61850Task4");

            //reset main parameters
            CGlobal.gsProjectName = "";
            // The dynamic dataset size returns to its default, as it does when a file is opened.
            CGlobal.gsDynamicDSSize = CGlobal.gsDynamicDSSizeDefault;

            // The new root is a CServer, so later casts of Nodes[0] to CServer keep working after
            // a reset.
            CServer cTreeView = new CServer();
            cTreeView.Text = "Server";
            cTreeView.sName = "Server";
            _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView.Nodes.Clear();
            _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView.Nodes.Add(cTreeView);

            // Each global list is cleared before its tab is re-initialised, so the tab is rebuilt
            // from the emptied list.
            CGlobal.glDataSet.Clear();
            _uiTabDataset.uiDataset.InitDataSetTab();

            CGlobal.glReportBlock.Clear();
            _uiTabReport.uiReport.InitReportTab();

            CGlobal.glGooseBlock.Clear();
            _uiTabGoosePublisher.uiGoosePublisher.InitGooseTab();
            _uiTabGooseSubscriber.uiGooseSubscriber.InitGooseTab();
        }

        private void OpenProjectDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Reset before loading, so every opened file starts from the default dynamic dataset
            // size.
            CGlobal.gsDynamicDSSize = CGlobal.gsDynamicDSSizeDefault;

            // Names ending in "xml" (any case) go to the XML manager and everything else is read
            // as SCL. The name must have at least three characters.
            if (CGlobal.OpenProjectDialog.FileName.Substring(CGlobal.OpenProjectDialog.FileName.Length - 3, 3).ToLower() == "xml")
            {
                TreeView TreeView = _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView;
                CGlobal.gclsXMLManager.LoadProjectFile(CGlobal.OpenProjectDialog.FileName, ref TreeView, _uiTabDataset.uiDataset.tvDSKonigTreeView);
            }
            else
            {
                TreeView TreeView = _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView;
                bool bSCLFileRead = CGlobal.gclsSCLManager.ReadSCLFile(CGlobal.OpenProjectDialog.FileName, ref TreeView);
                // A failed SCL read returns early, leaving the tabs uninitialised and
                // ProjectChanged untouched.
                if (bSCLFileRead == false)
                    return;

                // Datensammlungen in der TreeView sortieren
                _uiTabDataset.uiDataset.TreeViewSort(true, _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);

                //node based approach, set refernce node -> needs ld to be assigned
                foreach (CdataSet dataSet in CGlobal.glDataSet)
                {
                    // Each dataset in CGlobal.glDataSet checks its entries against the dataset
                    // tree before the tabs are initialised below.
                    dataSet.CheckDataSetEntriesForRefNodes(_uiTabDataset.uiDataset.tvDSKonigTreeView);
                }
            }

            _uiTabReport.uiReport.InitReportTab();
            _uiTabGoosePublisher.uiGoosePublisher.InitGooseTab();
            _uiTabGooseSubscriber.uiGooseSubscriber.InitGooseTab();
            _uiTabDataset.uiDataset.InitDataSetTab();

            //dataset name und reihenfolge festlegen
            _uiTabDataset.uiDataset.TreeViewSort(true, _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);

            _uiTabMain.uiMainKonfiguration.TreeViewZusatztext();

            _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView.SelectedNode = _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView.Nodes[0];

            //IEC61850NodeBased
            CiecClassProperty cServerName = ((CServer)(_uiTabMain.uiMainKonfiguration.tvAuswahlTreeView.Nodes[0])).lProperties.Find(x => x.gtyXMLSave.sName == "sServerName");
            if (cServerName != null)
                _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView.SelectedNode.Text = cServerName.gtyValue.sValue;


            _uiTabDataset.uiDataset.TreeViewSort(true, _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);
            // Unlike LoadProjectFile, which Reload uses, opening a file marks the project as
            // changed.
            CGlobal.ProjectChanged = true;
        }

        private void EthernetAdapter_GoosePublisher_Suchen_Click(object sender, EventArgs e)
        {
            // Asks for an adapter with no exclusion, shows its MAC in dashed form and stores the
            // undashed MAC and master index on the current publisher block.
            NetworkAdapter cSelectedAdapter = null;
            string stMacAddress = String.Empty;
            stMacAddress = SelectAdapter(out cSelectedAdapter, String.Empty);
            if (cSelectedAdapter != null)
            {
                stMacAddress = cSelectedAdapter.stMacAddress;
                if (stMacAddress != null && stMacAddress.Length > 0)
                {
                    // Each Insert offset counts the dashes already added, e.g. "001A2B3C4D5E"
                    // becomes "00-1A-2B-3C-4D-5E". The value must be at least ten characters long
                    // for the last insert to succeed.
                    stMacAddress = stMacAddress.Insert(2, "-").Insert(5, "-").Insert(8, "-").Insert(11, "-").Insert(14, "-");
                }
                _uiTabGoosePublisher.uiGoosePublisher.tbxGoose_EthAdapter.Text = stMacAddress;
                CgooseBlock cGooseBlockTemp = _uiTabGoosePublisher.uiGoosePublisher.GetCurrentGooseBlock();
                if (cGooseBlockTemp != null)
                {
                    cGooseBlockTemp.sSrcMAC = cSelectedAdapter.stMacAddress;
                    cGooseBlockTemp.nSrcMasterIx = cSelectedAdapter.nMasterIndex;
                }
            }
            // ProjectChanged is set even when the dialog yields no adapter.
            CGlobal.ProjectChanged = true;
        }

        private void EthernetAdapter_GooseSubscriber_Suchen_Click(object sender, EventArgs e)
        {
            // Follows the same flow as the publisher handler, but writes to the subscriber tab's
            // text box and current block, still through sSrcMAC and nSrcMasterIx.
            NetworkAdapter cSelectedAdapter = null;
            string stMacAddress = String.Empty;
            stMacAddress = SelectAdapter(out cSelectedAdapter, String.Empty);
            if (cSelectedAdapter != null)
            {
                stMacAddress = cSelectedAdapter.stMacAddress;
                if (stMacAddress != null && stMacAddress.Length > 0)
                {
                    stMacAddress = stMacAddress.Insert(2, "-").Insert(5, "-").Insert(8, "-").Insert(11, "-").Insert(14, "-");
                }
                _uiTabGooseSubscriber.uiGooseSubscriber.tbxGoose_EthAdapter.Text = stMacAddress;
                CgooseBlock cGooseBlockTemp = _uiTabGooseSubscriber.uiGooseSubscriber.GetCurrentGooseBlock();
                if (cGooseBlockTemp != null)
                {
                    cGooseBlockTemp.sSrcMAC = cSelectedAdapter.stMacAddress;
                    cGooseBlockTemp.nSrcMasterIx = cSelectedAdapter.nMasterIndex;
                }
            }
            CGlobal.ProjectChanged = true;
        }

        private void _uiMain_ProjectChanged(bool xChanged)
        {
            // Refreshes the cached connector with modify access on every project-change event; the
            // flag value is not checked.
            _con = GetConnector(true);
        }
        #endregion

        #region IConnectorEditor Member

        public IConnector GetConnector(bool xModify)
        {
            // Passes this editor's ConnectorId and the xModify flag on to the frame; returns null
            // until a frame is assigned.
            if (this.ConnectorEditorFrame != null)
            {
                return this.ConnectorEditorFrame.GetConnector(ConnectorId, xModify);
            }
            return null;
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return editorFrame;
            }
            set
            {
                editorFrame = value;
            }
        }

        public int ConnectorId
        {
            get
            {
                return _nConnectorID;
            }
            set
            {
                _nConnectorID = value;
            }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public bool HideGenericEditor
        {
            get
            {
                return true;
            }
        }

        public IEditorPage[] Pages
        {
            get
            {
                // Builds a new array on each read, in the order main, dataset, report, publisher,
                // subscriber, holding the same page instances every time.
                return new IEditorPage[] { _uiTabMain, _uiTabDataset, _uiTabReport, _uiTabGoosePublisher, _uiTabGooseSubscriber };
            }
        }

        public void Reload()
        {
            string xmlFileData = "";
            // Uses the Data of the first custom item named IEC61850ProjectDescription, read
            // without modify access. ConnectorEditorFrame must already be set.
            foreach (ICustomItem item in ConnectorEditorFrame.GetConnector(ConnectorId, false).CustomItems)
            {
                if (item.Name == "IEC61850ProjectDescription")
                {
                    xmlFileData = item.Data;
                    break;
                }
            }
            // Without such an item, or with empty data, the editor's current state is kept.
            if (xmlFileData != String.Empty)
            {
                LoadProjectFile(xmlFileData);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bCommit"></param>
        public void Save(bool bCommit)
        {
            if (_con != null)
            {
                ICustomItemList2 cil = _con.CustomItems as ICustomItemList2;
                // Remove Old Project Info
                bool bFound = true;
                // Removes one matching item per pass and searches again, because a removal can
                // shift the indexes returned by FindCustomItems; the loop ends when a search finds
                // none.
                while (bFound == true)
                {
                    bFound = false;
                    int[] nIndexArray = cil.FindCustomItems("IEC61850ProjectDescription");
                    foreach (int nIndex in nIndexArray)
                    {
                        cil.Remove(cil[nIndex]);
                        bFound = true;
                        break;
                    }
                }
                string sXMLData = SaveProjectFile();
                // Adds the freshly serialised project as a new custom item after all earlier ones
                // are gone.
                cil.Add(sXMLData, -1);


                // The GOOSE publisher parameter is handled only with the customization loaded. An
                // existing parameter is removed first, so the array is always declared with the
                // current publisher count.
                if (CustomizationHelper.IsVeltebexCustomizationLoaded())
                {
                    IParameter gooseBlockParameter = _con.HostParameterSet.GetParameter(CustomizationHelper.GB_ParameterdId);
                    if (gooseBlockParameter != null)
                    {
                        #region Remove previously stored parameter data (GB_ParameterdId)
                        _con.HostParameterSet.RemoveParameter(CustomizationHelper.GB_ParameterdId);
                        #endregion //Remove previously stored parameter data
                    }

                    #region Update GOOSE publisher block parameter (GB_ParameterdId)
                    // Subscriber blocks are excluded; e.g. five blocks of which two subscribe
                    // leave three publishers and ARRAY[0..2] OF GoosePublisher.
                    int nNumberOfGooseBlocks = CGlobal.glGooseBlock.Where(x => x.xSubscriber == false).Count();
                    // The old GB_ParameterdId parameter has already been removed at this point.
                    // With no publishers no new one is added; the ini file is still saved below.
                    if (nNumberOfGooseBlocks > 0)
                    {
                        string arrayDecl = string.Format("local:ARRAY[0..{0}] OF GoosePublisher", (nNumberOfGooseBlocks - 1));
                        gooseBlockParameter = _con.HostParameterSet.AddParameter(CustomizationHelper.GB_ParameterdId, "FastGoose", AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, arrayDecl);
                        // Sub-elements are filled only when the new parameter exposes them.
                        // nPublisherCount indexes the array apart from i, so subscribers lying
                        // between publishers leave no gaps.
                        if (gooseBlockParameter.HasSubElements)
                        {
                            int nPublisherCount = 0;
                            for (int i = 0; i < CGlobal.glGooseBlock.Count; i++)
                            {
                                if (CGlobal.glGooseBlock[i].xSubscriber == true)
                                    continue; //Skip if subscriber

                                // The root CServer must carry an sServerName property, because
                                // Find's result is dereferenced directly.
                                string clientLNName = ((CServer)(_uiTabMain.uiMainKonfiguration.tvAuswahlTreeView.Nodes[0])).lProperties.Find(x => x.gtyXMLSave.sName == "sServerName").gtyValue.sValue;
                                string deviceName = CGlobal.DeviceName;
                                string cbName = CGlobal.glGooseBlock[i].sName;
                                // For example, server name "S", device "D" and block "gcb1" give
                                // "SD/LLN0$$GO$$gcb1".
                                string gooseName = clientLNName + deviceName + "/LLN0$$GO$$" + cbName;
                                string gooseInfo = "0";
                                if (CGlobal.glGooseBlock[i].bFastGoose) gooseInfo = "1";

                                IDataElement pubalem = gooseBlockParameter.SubElements[nPublisherCount];
                                // The name is written wrapped in single quotes; GCBInfo is "1" for
                                // a fast GOOSE block and "0" otherwise.
                                pubalem.SubElements["GCBName"].Value = string.Format("'{0}'", gooseName);
                                pubalem.SubElements["GCBInfo"].Value = gooseInfo;

                                nPublisherCount += 1;
                            }
                        }
                    }
                    #endregion //Update GOOSE publisher block parameter (GB_ParameterdId)
                }

                // Every save that reaches this point writes the ini file and clears
                // ProjectChanged, whether or not a GOOSE parameter was written.
                CGlobal.gclsXMLManager.SaveIniFile();
                CGlobal.ProjectChanged = false;
            }
        }

        #region Parameterset editing support functions
        /// <summary>Collects all parameters of a parameter-set that belong to the given section.</summary>
        /// <param name="pset">Parameter set to be searched.</param>
        /// <param name="section">Section enscapsulating the parameters.</param>
        /// <returns>List containing the found IParameters.</returns>
        static List<IParameter> findParamsBySection(IParameterSet2 pset, IParameterSection section)
        {
            // Walks the whole set through its non-generic enumerator and skips entries that aren't
            // IParameter. It keeps those whose Section is the same reference as the one given, and
            // returns an empty list when none match.
            List<IParameter> paramlist = new List<IParameter>();
            IEnumerator ipe = pset.GetEnumerator();
            while (ipe.MoveNext())
            {
                IParameter current = ipe.Current as IParameter;
                if (current != null
                    && current.Section == section)
                {
                    paramlist.Add(current);
                }
            }
            return paramlist;
        }

        /// <summary>Finds a top level section of a parameter-set by name.</summary>
        /// <param name="pset">Parameter set to be searched.</param>
        /// <param name="stName">Name of the section.</param>
        private static IParameterSection findSection(IParameterSet2 pset, string stName)
        {
            // Only top-level sections are checked, and the first one whose name matches exactly
            // wins; a null set or no match gives null.
            if (pset != null)
            {
                //iterate over pset-parameter section(s)
                IParameterSection[] psectionsChildren = pset.GetTopLevelSections();
                foreach (IParameterSection cPSectionChild in psectionsChildren)
                {
                    if (cPSectionChild.Name == stName)
                    {
                        return cPSectionChild;
                    }
                }
            }
            return null;
        }

        /// <summary>Creates parameter-set section.</summary>
        /// <param name="pset">Parameter set to be enscapsulate new section.</param>
        /// <param name="name">Name of the new section.</param>
        /// <param name="description">Description of the new section.</param>
        /// <returns>Newly created section.</returns>
        static IParameterSection2 createSection(IParameterSet2 pset, string name, string description)
        {
            IParameterSection2 section = null;
            // Name and description are wrapped as string references in the set's own string table;
            // a null set gives a null section.
            if (pset != null)
            {
                IStringTable strTable = pset.StringTable;
                section = pset.AddParameterSection(strTable.CreateStringRef("", "", name),
                                                   strTable.CreateStringRef("", "", description),
                                                   -1);
            }
            return section;
        }
        #endregion
        #endregion
    }
}
