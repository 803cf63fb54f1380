// Written for this build: the strongly typed resource class of the part (its .Designer.cs was not shipped); strings in Resources.resx, pictures blank.
namespace ALDARIO.Combivis.Base.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("ALDARIO.Combivis.Base.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>An empty icon (a blank 16x16 picture).</summary>
        internal static Icon Empty { get { using (var bitmap = new Bitmap(16, 16)) return Icon.FromHandle(bitmap.GetHicon()); } }
        internal static string Error_1_WritingParameter_0_ { get { return ResourceManager.GetString("Error_1_WritingParameter_0_", Culture); } }
        internal static string ParameterList_0_MovedToDevice_1_ { get { return ResourceManager.GetString("ParameterList_0_MovedToDevice_1_", Culture); } }
        internal static string ParameterList_0_MovedToProjectRoot { get { return ResourceManager.GetString("ParameterList_0_MovedToProjectRoot", Culture); } }
        internal static string ParametersInList_0_AssignedToDevice_1_ { get { return ResourceManager.GetString("ParametersInList_0_AssignedToDevice_1_", Culture); } }
        internal static string PelteViaFactoryName { get { return ResourceManager.GetString("PelteViaFactoryName", Culture); } }
        internal static Bitmap application_get { get { return (Bitmap)ResourceManager.GetObject("application_get", Culture); } }
        internal static Bitmap cancel { get { return (Bitmap)ResourceManager.GetObject("cancel", Culture); } }
        internal static Bitmap resultset_next { get { return (Bitmap)ResourceManager.GetObject("resultset_next", Culture); } }
        internal static Bitmap resultset_previous { get { return (Bitmap)ResourceManager.GetObject("resultset_previous", Culture); } }
        internal static string rsAbort { get { return ResourceManager.GetString("rsAbort", Culture); } }
        internal static string rsActionCouldNotBeStarted { get { return ResourceManager.GetString("rsActionCouldNotBeStarted", Culture); } }
        internal static string rsAddConfigIdToDestCfgIds { get { return ResourceManager.GetString("rsAddConfigIdToDestCfgIds", Culture); } }
        internal static string rsAddNewParameterList { get { return ResourceManager.GetString("rsAddNewParameterList", Culture); } }
        internal static string rsAllSupportedFiles { get { return ResourceManager.GetString("rsAllSupportedFiles", Culture); } }
        internal static string rsAngleBracketsAllOpenEditors { get { return ResourceManager.GetString("rsAngleBracketsAllOpenEditors", Culture); } }
        internal static string rsAngleBracketsCurrentView { get { return ResourceManager.GetString("rsAngleBracketsCurrentView", Culture); } }
        internal static string rsAppendParameterListDescription { get { return ResourceManager.GetString("rsAppendParameterListDescription", Culture); } }
        internal static string rsApplyParameterSearchOnAllOpenEditors { get { return ResourceManager.GetString("rsApplyParameterSearchOnAllOpenEditors", Culture); } }
        internal static string rsAttachToProject { get { return ResourceManager.GetString("rsAttachToProject", Culture); } }
        internal static string rsCV5Downloadlist { get { return ResourceManager.GetString("rsCV5Downloadlist", Culture); } }
        internal static string rsCV5Worklist { get { return ResourceManager.GetString("rsCV5Worklist", Culture); } }
        internal static string rsChooseSetOrderForCompleteList { get { return ResourceManager.GetString("rsChooseSetOrderForCompleteList", Culture); } }
        internal static string rsCommErrorQuestion { get { return ResourceManager.GetString("rsCommErrorQuestion", Culture); } }
        internal static string rsCommandDownloadList { get { return ResourceManager.GetString("rsCommandDownloadList", Culture); } }
        internal static string rsCommandUploadList { get { return ResourceManager.GetString("rsCommandUploadList", Culture); } }
        internal static string rsCompareParameterListsCommandName { get { return ResourceManager.GetString("rsCompareParameterListsCommandName", Culture); } }
        internal static string rsCompareParameterListsCompareResultDefaultName { get { return ResourceManager.GetString("rsCompareParameterListsCompareResultDefaultName", Culture); } }
        internal static string rsCompareParameterListsPleaseEnterNameForList { get { return ResourceManager.GetString("rsCompareParameterListsPleaseEnterNameForList", Culture); } }
        internal static string rsCreateCompleteList { get { return ResourceManager.GetString("rsCreateCompleteList", Culture); } }
        internal static string rsCreateCompleteListWillDeleteAllExistingParameters { get { return ResourceManager.GetString("rsCreateCompleteListWillDeleteAllExistingParameters", Culture); } }
        internal static string rsCreateParameterListEnterNameDescription { get { return ResourceManager.GetString("rsCreateParameterListEnterNameDescription", Culture); } }
        internal static string rsDW5ExportFileContains_x_CANopenParameters { get { return ResourceManager.GetString("rsDW5ExportFileContains_x_CANopenParameters", Culture); } }
        internal static string rsDW5Export_x_CANopenParametersSkipped { get { return ResourceManager.GetString("rsDW5Export_x_CANopenParametersSkipped", Culture); } }
        internal static string rsDW5Export_x_CANopenParametersWillBeSkippedPrompt { get { return ResourceManager.GetString("rsDW5Export_x_CANopenParametersWillBeSkippedPrompt", Culture); } }
        internal static string rsDevice { get { return ResourceManager.GetString("rsDevice", Culture); } }
        internal static string rsDeviceCfgIDNotConfigured { get { return ResourceManager.GetString("rsDeviceCfgIDNotConfigured", Culture); } }
        internal static string rsDeviceParameters { get { return ResourceManager.GetString("rsDeviceParameters", Culture); } }
        internal static string rsDeviceReference { get { return ResourceManager.GetString("rsDeviceReference", Culture); } }
        internal static string rsDisplayParameterSearchDialogCommandDescription { get { return ResourceManager.GetString("rsDisplayParameterSearchDialogCommandDescription", Culture); } }
        internal static string rsDisplayParameterSearchDialogCommandName { get { return ResourceManager.GetString("rsDisplayParameterSearchDialogCommandName", Culture); } }
        internal static string rsDownload { get { return ResourceManager.GetString("rsDownload", Culture); } }
        internal static string rsError { get { return ResourceManager.GetString("rsError", Culture); } }
        internal static string rsErrorRetrievingUpdateComponents { get { return ResourceManager.GetString("rsErrorRetrievingUpdateComponents", Culture); } }
        internal static string rsExport { get { return ResourceManager.GetString("rsExport", Culture); } }
        internal static string rsExportCompleted { get { return ResourceManager.GetString("rsExportCompleted", Culture); } }
        internal static string rsImExportMapperInfoDW5Export { get { return ResourceManager.GetString("rsImExportMapperInfoDW5Export", Culture); } }
        internal static string rsImExportMapperInfoWR5Export { get { return ResourceManager.GetString("rsImExportMapperInfoWR5Export", Culture); } }
        internal static string rsImExportMapperInfoWR5Import { get { return ResourceManager.GetString("rsImExportMapperInfoWR5Import", Culture); } }
        internal static string rsImport { get { return ResourceManager.GetString("rsImport", Culture); } }
        internal static string rsIndirect { get { return ResourceManager.GetString("rsIndirect", Culture); } }
        internal static string rsIndirectModeMayBeFaulty { get { return ResourceManager.GetString("rsIndirectModeMayBeFaulty", Culture); } }
        internal static string rsNewDevice { get { return ResourceManager.GetString("rsNewDevice", Culture); } }
        internal static string rsNoImportFileSelected { get { return ResourceManager.GetString("rsNoImportFileSelected", Culture); } }
        internal static string rsNoMoreItemsFound { get { return ResourceManager.GetString("rsNoMoreItemsFound", Culture); } }
        internal static string rsNoParametersInList { get { return ResourceManager.GetString("rsNoParametersInList", Culture); } }
        internal static string rsNodeAddress { get { return ResourceManager.GetString("rsNodeAddress", Culture); } }
        internal static string rsOperationCancelled { get { return ResourceManager.GetString("rsOperationCancelled", Culture); } }
        internal static string rsOperatorParameters { get { return ResourceManager.GetString("rsOperatorParameters", Culture); } }
        internal static string rsPASS { get { return ResourceManager.GetString("rsPASS", Culture); } }
        internal static string rsParameterListAddCfgidToDestCfgids { get { return ResourceManager.GetString("rsParameterListAddCfgidToDestCfgids", Culture); } }
        internal static string rsParameterListAddCfgidToDestCfgidsCaption { get { return ResourceManager.GetString("rsParameterListAddCfgidToDestCfgidsCaption", Culture); } }
        internal static string rsParameterListCannotBeClosedDuringUpDownload { get { return ResourceManager.GetString("rsParameterListCannotBeClosedDuringUpDownload", Culture); } }
        internal static string rsParameterListDownloadListConfirmation { get { return ResourceManager.GetString("rsParameterListDownloadListConfirmation", Culture); } }
        internal static string rsParameterListDownloadListConfirmationCaption { get { return ResourceManager.GetString("rsParameterListDownloadListConfirmationCaption", Culture); } }
        internal static string rsParameterListEditorFactoryDescription { get { return ResourceManager.GetString("rsParameterListEditorFactoryDescription", Culture); } }
        internal static string rsParameterListEditorFactoryName { get { return ResourceManager.GetString("rsParameterListEditorFactoryName", Culture); } }
        internal static string rsParameterListHeaderDeviceName { get { return ResourceManager.GetString("rsParameterListHeaderDeviceName", Culture); } }
        internal static string rsParameterListHeaderDeviceRef { get { return ResourceManager.GetString("rsParameterListHeaderDeviceRef", Culture); } }
        internal static string rsParameterListHeaderParamAddress { get { return ResourceManager.GetString("rsParameterListHeaderParamAddress", Culture); } }
        internal static string rsParameterListHeaderParamComment { get { return ResourceManager.GetString("rsParameterListHeaderParamComment", Culture); } }
        internal static string rsParameterListHeaderParamIDText { get { return ResourceManager.GetString("rsParameterListHeaderParamIDText", Culture); } }
        internal static string rsParameterListHeaderParamOriginalName { get { return ResourceManager.GetString("rsParameterListHeaderParamOriginalName", Culture); } }
        internal static string rsParameterListHeaderParamReadWrite { get { return ResourceManager.GetString("rsParameterListHeaderParamReadWrite", Culture); } }
        internal static string rsParameterListHeaderParamSet { get { return ResourceManager.GetString("rsParameterListHeaderParamSet", Culture); } }
        internal static string rsParameterListHeaderParamSubIndex { get { return ResourceManager.GetString("rsParameterListHeaderParamSubIndex", Culture); } }
        internal static string rsParameterListHeaderParamUserName { get { return ResourceManager.GetString("rsParameterListHeaderParamUserName", Culture); } }
        internal static string rsParameterListHeaderParamValue { get { return ResourceManager.GetString("rsParameterListHeaderParamValue", Culture); } }
        internal static string rsParameterListHeaderParamWLUpDownValue { get { return ResourceManager.GetString("rsParameterListHeaderParamWLUpDownValue", Culture); } }
        internal static string rsParameterListHeaderSequenceNumber { get { return ResourceManager.GetString("rsParameterListHeaderSequenceNumber", Culture); } }
        internal static string rsParameterListObjectFactoryDescription { get { return ResourceManager.GetString("rsParameterListObjectFactoryDescription", Culture); } }
        internal static string rsParameterListObjectFactoryObjectBaseName { get { return ResourceManager.GetString("rsParameterListObjectFactoryObjectBaseName", Culture); } }
        internal static string rsParameterListUploadListConfirmation { get { return ResourceManager.GetString("rsParameterListUploadListConfirmation", Culture); } }
        internal static string rsParameterListUploadListConfirmationCaption { get { return ResourceManager.GetString("rsParameterListUploadListConfirmationCaption", Culture); } }
        internal static string rsParameterListXMLSaveFileTitle { get { return ResourceManager.GetString("rsParameterListXMLSaveFileTitle", Culture); } }
        internal static string rsParameterSavingCompletedPrompt { get { return ResourceManager.GetString("rsParameterSavingCompletedPrompt", Culture); } }
        internal static string rsParameterSearchCannotBeAppliedToCurrentView { get { return ResourceManager.GetString("rsParameterSearchCannotBeAppliedToCurrentView", Culture); } }
        internal static string rsParameterSearchCaption { get { return ResourceManager.GetString("rsParameterSearchCaption", Culture); } }
        internal static string rsParameterSearchResultsCaption { get { return ResourceManager.GetString("rsParameterSearchResultsCaption", Culture); } }
        internal static string rsParameterSearchResultsCaptionEmpty { get { return ResourceManager.GetString("rsParameterSearchResultsCaptionEmpty", Culture); } }
        internal static string rsParameterlist { get { return ResourceManager.GetString("rsParameterlist", Culture); } }
        internal static string rsParameterlistContainsWAParametersUploadWarning { get { return ResourceManager.GetString("rsParameterlistContainsWAParametersUploadWarning", Culture); } }
        internal static string rsParameters { get { return ResourceManager.GetString("rsParameters", Culture); } }
        internal static string rsParametersTogether { get { return ResourceManager.GetString("rsParametersTogether", Culture); } }
        internal static string rsPause { get { return ResourceManager.GetString("rsPause", Culture); } }
        internal static string rsProgress { get { return ResourceManager.GetString("rsProgress", Culture); } }
        internal static string rsProjectArchiveLicenseInformation { get { return ResourceManager.GetString("rsProjectArchiveLicenseInformation", Culture); } }
        internal static string rsProjectArchiveSaveLicenseFileFilter { get { return ResourceManager.GetString("rsProjectArchiveSaveLicenseFileFilter", Culture); } }
        internal static string rsProjectArchiveSaveLicenseFileTitle { get { return ResourceManager.GetString("rsProjectArchiveSaveLicenseFileTitle", Culture); } }
        internal static string rsSaveAsFile { get { return ResourceManager.GetString("rsSaveAsFile", Culture); } }
        internal static string rsSelectDevRefForDW5Import { get { return ResourceManager.GetString("rsSelectDevRefForDW5Import", Culture); } }
        internal static string rsSetPointerUndefinedForCfgID { get { return ResourceManager.GetString("rsSetPointerUndefinedForCfgID", Culture); } }
        internal static string rsSetsTogether { get { return ResourceManager.GetString("rsSetsTogether", Culture); } }
        internal static string rsShallOperatorParametersBeIncluded { get { return ResourceManager.GetString("rsShallOperatorParametersBeIncluded", Culture); } }
        internal static string rsTreeTableViewParametersDescription { get { return ResourceManager.GetString("rsTreeTableViewParametersDescription", Culture); } }
        internal static string rsUnknown { get { return ResourceManager.GetString("rsUnknown", Culture); } }
        internal static string rsUpDownloadAborted { get { return ResourceManager.GetString("rsUpDownloadAborted", Culture); } }
        internal static string rsUpDownloadErrorIgnored { get { return ResourceManager.GetString("rsUpDownloadErrorIgnored", Culture); } }
        internal static string rsUpDownloadFinished { get { return ResourceManager.GetString("rsUpDownloadFinished", Culture); } }
        internal static string rsUpDownloadStarted { get { return ResourceManager.GetString("rsUpDownloadStarted", Culture); } }
        internal static string rsUpload { get { return ResourceManager.GetString("rsUpload", Culture); } }
        internal static string rsUserInput { get { return ResourceManager.GetString("rsUserInput", Culture); } }
        internal static string rsWorkListXMLOpenFileTitle { get { return ResourceManager.GetString("rsWorkListXMLOpenFileTitle", Culture); } }
        internal static string rsWorkListXMLSaveFileTitle { get { return ResourceManager.GetString("rsWorkListXMLSaveFileTitle", Culture); } }
        internal static Bitmap Tools { get { return (Bitmap)ResourceManager.GetObject("Tools", Culture); } }
        internal static Bitmap status_anim { get { return (Bitmap)ResourceManager.GetObject("status_anim", Culture); } }
    }
}
