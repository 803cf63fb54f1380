// Written for this build: the other half of 170's connector editor (its set-up, Init, and its code generation,
// GenerateCode, which the part's half calls); the part's half holds the pages, loading, saving and the handlers
// that this half wires to the pages, dialogs and managers.
using System;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IEC61850Editor.CodeGenerator;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;

namespace IEC61850Editor
{
    public partial class IEC61850ConnectorEditor
    {
        /// <summary>The IEC 61850 data model description (logical nodes, common data classes) in the plug-in's folder.</summary>
        internal const string DATA_MODEL_FILE = "IEC61850Description.xml";

        /// <summary>
        /// Sets the editor up for the connector: the program description and the data model, the editor's managers,
        /// options, file dialogs and plausibility check (the editor's globals: the editor opened last owns them), the
        /// handlers of its pages, and an empty server (Reload then loads the connector's configuration).
        /// </summary>
        void Init(IConnector con)
        {
            if (con == null)
                throw new ArgumentNullException("con");
            CXMLPrgDescription.EnsureLoaded();
            CXML61850Description.ReadXMLFile(Path.Combine(CGlobal.gsCurrentDirectory, DATA_MODEL_FILE));
            CGlobal.gxSupportGOOSE = CGlobal.C_SUPPORT_GOOSE;

            CGlobal.gclsXMLManager = new CXMLManager(CGlobal.C_APP_GUID);
            CGlobal.gclsSCLManager = new CsclManager(CGlobal.C_APP_GUID);
            CGlobal.gframeOptions = new frmOptions();
            CGlobal.gclsXMLManager.ReadIniFile();
            CGlobal.OpenProjectDialog = new OpenFileDialog();
            CGlobal.OpenProjectDialog.FileOk += OpenProjectDialog_FileOk;
            CGlobal.SaveProjectDialog = new SaveFileDialog();
            CGlobal.SaveProjectDialog.FileOk += SaveProjectDialog_FileOk;
            CGlobal.gclsPlausibiltyCheck = new CplausibilityCheck(_uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);

            _uiTabMain.miReset.Click += ContextMenu_Click;
            _uiTabMain.miImport.Click += ContextMenu_Click;
            _uiTabMain.miExport.Click += ContextMenu_Click;
            _uiTabMain.miCodeGen.Click += ContextMenu_Click;
            _uiTabMain.uiMainKonfiguration.TreeNodeSelected += uiMainKonfiguration_TreeNodeSelected;
            _uiTabMain.uiMainKonfiguration.DeviceNameChanged += uiMainKonfiguration_DeviceNameChanged;
            _uiTabMain.uiMainKonfiguration.ServerNameChanged += uiMainKonfiguration_ServerNameChanged;
            _uiTabDataset.uiDataset.TreeNodeSelected += uiDataset_TreeNodeSelected;
            _uiTabDataset.uiDataset.DataSetNameChanged += uiDataset_DataSetNameChanged;
            _uiTabDataset.uiDataset.DataSetChanged += uiDataset_DataSetChanged;
            _uiTabDataset.IsHiddenEvent += DataSetTab_Activated;
            _uiTabReport.IsHiddenEvent += GooseReportTab_Activated;
            _uiTabGoosePublisher.IsHiddenEvent += GooseReportTab_Activated;
            _uiTabGooseSubscriber.IsHiddenEvent += GooseReportTab_Activated;
            _uiTabGoosePublisher.uiGoosePublisher.btnGOOSE_EthAdapter.Click += EthernetAdapter_GoosePublisher_Suchen_Click;
            _uiTabGooseSubscriber.uiGooseSubscriber.btnGOOSE_EthAdapter.Click += EthernetAdapter_GooseSubscriber_Suchen_Click;
            CGlobal.gclsXMLManager.DSTreeViewUpdate += gclsXMLManager_DSTreeViewUpdate;
            CGlobal.gframeOptions.TreeViewAddText += gframeOptions_TreeViewAddText;
            CGlobal.ProjectChangedEvent += _uiMain_ProjectChanged;

            _uiTabMain.SetLanguage();
            _uiTabDataset.uiDataset.SetLanguage();
            _uiTabGoosePublisher.uiGoosePublisher.SetLanguage();
            _uiTabGooseSubscriber.uiGooseSubscriber.SetLanguage();

            // A new editor starts from an empty configuration of the server.
            CGlobal.glDataSet.Clear();
            CGlobal.glReportBlock.Clear();
            CGlobal.glGooseBlock.Clear();
            _uiTabMain.uiMainKonfiguration.InitMainTab();
            _uiTabDataset.uiDataset.InitDataSetTab();
            _uiTabReport.uiReport.InitReportTab();
            _uiTabGoosePublisher.uiGoosePublisher.InitGooseTab();
            _uiTabGooseSubscriber.uiGooseSubscriber.InitGooseTab();
            CGlobal.gxProjectWasChanged = false;
        }

        /// <summary>
        /// Generates the code of the server the editor holds into the application of the connector's controller;
        /// false (with the reason in the messages) when it fails.
        /// </summary>
        bool GenerateCode()
        {
            try
            {
                IConnector connector = GetConnector(false);
                if (connector == null)
                    throw new InvalidOperationException("The editor is not opened on a device.");
                IObject device = connector.GetDeviceObject() as IObject;
                Guid deviceGuid = device == null || device.MetaObject == null ? Guid.Empty : device.MetaObject.ObjectGuid;
                // The data sets are named and ordered as the configuration shows them.
                _uiTabDataset.uiDataset.TreeViewSort(true, _uiTabMain.uiMainKonfiguration.tvAuswahlTreeView);
                ServerCodeGeneration.Generate(_uiTabMain.uiMainKonfiguration.tvAuswahlTreeView, deviceGuid);
                return true;
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(ex.Message);
                return false;
            }
        }
    }
}
