// Missing vendor code (ALDARIO.Combivis.Options), written for parts 086, 107, 110 and 127: the general options of the ALDARIO plug-ins.
namespace ALDARIO.Combivis.Options
{
    /// <summary>
    /// General options: which message severities are also shown in a dialog (errors by default),
    /// the device communication (pause between online checks, timeout, closing the channels while
    /// the program is minimized), the start-up wizards of new devices and the editors' navigation state.
    /// </summary>
    public class BaseOptions : OptionGroup
    {
        public BaseOptions()
            : base("ALDARIO.Combivis.Options.Base")
        {
        }

        public bool CheckBoxMessSevFatalErrorChecked
        {
            get { return Get("CheckBoxMessSevFatalErrorChecked", true); }
            set { Set("CheckBoxMessSevFatalErrorChecked", value); }
        }

        public bool CheckBoxMessSevErrorChecked
        {
            get { return Get("CheckBoxMessSevErrorChecked", true); }
            set { Set("CheckBoxMessSevErrorChecked", value); }
        }

        public bool CheckBoxMessSevWarningChecked
        {
            get { return Get("CheckBoxMessSevWarningChecked", false); }
            set { Set("CheckBoxMessSevWarningChecked", value); }
        }

        public bool CheckBoxMessSevInformationChecked
        {
            get { return Get("CheckBoxMessSevInformationChecked", false); }
            set { Set("CheckBoxMessSevInformationChecked", value); }
        }

        /// <summary>The pause between two online checks of the devices, in ms.</summary>
        public int CheckConnectionPause
        {
            get { return Get("CheckConnectionPause", 2000); }
            set { Set("CheckConnectionPause", value); }
        }

        /// <summary>How long a device may take to answer a request, in ms.</summary>
        public int CommunicationTimeout
        {
            get { return Get("CommunicationTimeout", 500); }
            set { Set("CommunicationTimeout", value); }
        }

        /// <summary>Close the device channels while the program is minimized.</summary>
        public bool CloseChannelsWhenMinimized
        {
            get { return Get("CloseChannelsWhenMinimized", false); }
            set { Set("CloseChannelsWhenMinimized", value); }
        }

        /// <summary>Add the start-up wizard below a new device whose description has one.</summary>
        public bool AutoAttachWizards
        {
            get { return Get("AutoAttachWizards", true); }
            set { Set("AutoAttachWizards", value); }
        }

        /// <summary>Keep an editor's navigation state when it is closed and restore it when it is opened again.</summary>
        public bool RestoreEditorNavigationStateAfterReOpen
        {
            get { return Get("RestoreEditorNavigationStateAfterReOpen", true); }
            set { Set("RestoreEditorNavigationStateAfterReOpen", value); }
        }

        /// <summary>Show every parameter value as raw hex, whatever its own display format.</summary>
        public bool DisplayInHex
        {
            get { return Get("DisplayInHex", false); }
            set { Set("DisplayInHex", value); }
        }

        /// <summary>Put the value in hex in front of a plain text, for parameters shown in hex.</summary>
        public bool EnableHexDisplayWithPlaintext
        {
            get { return Get("EnableHexDisplayWithPlaintext", false); }
            set { Set("EnableHexDisplayWithPlaintext", value); }
        }

        /// <summary>Round an entered value down to the device value, instead of to the nearest.</summary>
        public bool RoundingAlwaysDown
        {
            get { return Get("RoundingAlwaysDown", false); }
            set { Set("RoundingAlwaysDown", value); }
        }

        /// <summary>Open devices in the classic device editor instead of the newer one.</summary>
        public bool UseClassicDeviceEditor
        {
            get { return Get("UseClassicDeviceEditor", false); }
            set { Set("UseClassicDeviceEditor", value); }
        }

        /// <summary>The language of the parameter texts: 1 to 8 (Name1 to Name8 of the descriptions); 1 by default.</summary>
        public int LanguageIndex
        {
            get { return Get("LanguageIndex", 1); }
            set { Set("LanguageIndex", value); }
        }

        // The columns of the parameter list editor that are shown (written for part 091).

        public bool ParaListColumnIdx
        {
            get { return Get("ParaListColumnIdx", true); }
            set { Set("ParaListColumnIdx", value); }
        }

        public bool ParaListColumnDref
        {
            get { return Get("ParaListColumnDref", true); }
            set { Set("ParaListColumnDref", value); }
        }

        public bool ParaListColumnDeviceName
        {
            get { return Get("ParaListColumnDeviceName", true); }
            set { Set("ParaListColumnDeviceName", value); }
        }

        public bool ParaListColumnAddress
        {
            get { return Get("ParaListColumnAddress", true); }
            set { Set("ParaListColumnAddress", value); }
        }

        public bool ParaListColumnSubIndex
        {
            get { return Get("ParaListColumnSubIndex", true); }
            set { Set("ParaListColumnSubIndex", value); }
        }

        public bool ParaListColumnSet
        {
            get { return Get("ParaListColumnSet", true); }
            set { Set("ParaListColumnSet", value); }
        }

        public bool ParaListColumnRWFlags
        {
            get { return Get("ParaListColumnRWFlags", true); }
            set { Set("ParaListColumnRWFlags", value); }
        }

        public bool ParaListColumnIDText
        {
            get { return Get("ParaListColumnIDText", true); }
            set { Set("ParaListColumnIDText", value); }
        }

        public bool ParaListColumnName
        {
            get { return Get("ParaListColumnName", true); }
            set { Set("ParaListColumnName", value); }
        }

        public bool ParaListColumnUserDefName
        {
            get { return Get("ParaListColumnUserDefName", true); }
            set { Set("ParaListColumnUserDefName", value); }
        }

        public bool ParaListColumnOfflineValue
        {
            get { return Get("ParaListColumnOfflineValue", true); }
            set { Set("ParaListColumnOfflineValue", value); }
        }

        public bool ParaListColumnOnlineValue
        {
            get { return Get("ParaListColumnOnlineValue", true); }
            set { Set("ParaListColumnOnlineValue", value); }
        }

        public bool ParaListColumnComment
        {
            get { return Get("ParaListColumnComment", true); }
            set { Set("ParaListColumnComment", value); }
        }
    

        // Options of part 091's parameter-list editor.

        /// <summary>Lock the device channels for other clients while a list is up- or downloaded.</summary>
        public bool LockChannelsDuringUpDownload
        {
            get { return Get("LockChannelsDuringUpDownload", true); }
            set { Set("LockChannelsDuringUpDownload", value); }
        }

        /// <summary>Close the property editor when a value is accepted.</summary>
        public bool CloseDialoguesOnOK
        {
            get { return Get("CloseDialoguesOnOK", true); }
            set { Set("CloseDialoguesOnOK", value); }
        }

        /// <summary>Export DW5 files with CANopen addresses (index and sub index) instead of the direct ones.</summary>
        public bool CANopenDW5Export
        {
            get { return Get("CANopenDW5Export", false); }
            set { Set("CANopenDW5Export", value); }
        }

        /// <summary>The list editor draws grid lines.</summary>
        public bool ParaListGridEnabled
        {
            get { return Get("ParaListGridEnabled", true); }
            set { Set("ParaListGridEnabled", value); }
        }

        /// <summary>The list editor marks values that differ from the device's (quick compare).</summary>
        public bool ParaListQuickCompareEnabled
        {
            get { return Get("ParaListQuickCompareEnabled", false); }
            set { Set("ParaListQuickCompareEnabled", value); }
        }

        /// <summary>The list editor's information box is expanded.</summary>
        public bool ParaListInfoGroupBoxExpanded
        {
            get { return Get("ParaListInfoGroupBoxExpanded", true); }
            set { Set("ParaListInfoGroupBoxExpanded", value); }
        }
    }
}
