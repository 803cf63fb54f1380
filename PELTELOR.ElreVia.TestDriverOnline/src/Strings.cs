using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    /// <summary>
    /// The driver's texts (the part's own resource class and table were not shipped; written for this build in the
    /// shape of a generated resource class, reading Strings.resx beside it).
    /// </summary>
    internal class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.TestDriverOnline.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ComboBox_ActiveApplication
        {
            get { return ResourceManager.GetString("ComboBox_ActiveApplication", Culture); }
        }

        internal static string Description_CFG_ALLOW_REINIT_PERS_VARS
        {
            get { return ResourceManager.GetString("Description_CFG_ALLOW_REINIT_PERS_VARS", Culture); }
        }

        internal static string Description_CFG_APPLICATION
        {
            get { return ResourceManager.GetString("Description_CFG_APPLICATION", Culture); }
        }

        internal static string Description_CFG_APPLICATION_DELAY
        {
            get { return ResourceManager.GetString("Description_CFG_APPLICATION_DELAY", Culture); }
        }

        internal static string Description_CFG_APPLICATION_STATE
        {
            get { return ResourceManager.GetString("Description_CFG_APPLICATION_STATE", Culture); }
        }

        internal static string Description_CFG_APPLICATION_TIMEOUT
        {
            get { return ResourceManager.GetString("Description_CFG_APPLICATION_TIMEOUT", Culture); }
        }

        internal static string Description_CFG_APPSTART_TIMEOUT
        {
            get { return ResourceManager.GetString("Description_CFG_APPSTART_TIMEOUT", Culture); }
        }

        internal static string Description_CFG_DELETE_UNKNOWN_APPS
        {
            get { return ResourceManager.GetString("Description_CFG_DELETE_UNKNOWN_APPS", Culture); }
        }

        internal static string Description_CFG_DEVICE_NAME
        {
            get { return ResourceManager.GetString("Description_CFG_DEVICE_NAME", Culture); }
        }

        internal static string Description_CFG_EXCEPTION_OCCURED
        {
            get { return ResourceManager.GetString("Description_CFG_EXCEPTION_OCCURED", Culture); }
        }

        internal static string Description_CFG_FAIL_IF_NOT_LOGGED_IN
        {
            get { return ResourceManager.GetString("Description_CFG_FAIL_IF_NOT_LOGGED_IN", Culture); }
        }

        internal static string Description_CFG_FORCE_IMMEDIATE_KILL
        {
            get { return ResourceManager.GetString("Description_CFG_FORCE_IMMEDIATE_KILL", Culture); }
        }

        internal static string Description_CFG_LOGIN_PASSWORD
        {
            get { return ResourceManager.GetString("Description_CFG_LOGIN_PASSWORD", Culture); }
        }

        internal static string Description_CFG_LOGIN_USERNAME
        {
            get { return ResourceManager.GetString("Description_CFG_LOGIN_USERNAME", Culture); }
        }

        internal static string Description_CFG_LOGOUT_DEVICE_APP
        {
            get { return ResourceManager.GetString("Description_CFG_LOGOUT_DEVICE_APP", Culture); }
        }

        internal static string Description_CFG_ONLINE_CHANGE
        {
            get { return ResourceManager.GetString("Description_CFG_ONLINE_CHANGE", Culture); }
        }

        internal static string Description_CFG_RESET_MODE
        {
            get { return ResourceManager.GetString("Description_CFG_RESET_MODE", Culture); }
        }

        internal static string Description_TestDriver
        {
            get { return ResourceManager.GetString("Description_TestDriver", Culture); }
        }

        internal static string Error_AdditionalControlsOfTheMessageType0Key1Message234
        {
            get { return ResourceManager.GetString("Error_AdditionalControlsOfTheMessageType0Key1Message234", Culture); }
        }

        internal static string Error_AppStoppedWithException
        {
            get { return ResourceManager.GetString("Error_AppStoppedWithException", Culture); }
        }

        internal static string Error_AppStoppedWithoutException
        {
            get { return ResourceManager.GetString("Error_AppStoppedWithoutException", Culture); }
        }

        internal static string Error_Application0NotFound
        {
            get { return ResourceManager.GetString("Error_Application0NotFound", Culture); }
        }

        internal static string Error_ApplicationIsInState0InsteadOfState1
        {
            get { return ResourceManager.GetString("Error_ApplicationIsInState0InsteadOfState1", Culture); }
        }

        internal static string Error_CannotStopIfApplicationStateIs0
        {
            get { return ResourceManager.GetString("Error_CannotStopIfApplicationStateIs0", Culture); }
        }

        internal static string Error_ChangeExpectedMessageWhileRunning
        {
            get { return ResourceManager.GetString("Error_ChangeExpectedMessageWhileRunning", Culture); }
        }

        internal static string Error_ChangeHandlingOfUnexpectedMsgWhileRunning
        {
            get { return ResourceManager.GetString("Error_ChangeHandlingOfUnexpectedMsgWhileRunning", Culture); }
        }

        internal static string Error_ChangeTimeoutWhileRunning
        {
            get { return ResourceManager.GetString("Error_ChangeTimeoutWhileRunning", Culture); }
        }

        internal static string Error_CouldNotGetOnlineDevice
        {
            get { return ResourceManager.GetString("Error_CouldNotGetOnlineDevice", Culture); }
        }

        internal static string Error_Device0NotFound
        {
            get { return ResourceManager.GetString("Error_Device0NotFound", Culture); }
        }

        internal static string Error_ErrorSDuringTheExistenceOfThisMessageService
        {
            get { return ResourceManager.GetString("Error_ErrorSDuringTheExistenceOfThisMessageService", Culture); }
        }

        internal static string Error_ExceptionWasRaised0
        {
            get { return ResourceManager.GetString("Error_ExceptionWasRaised0", Culture); }
        }

        internal static string Error_FailedToCheckApplicationState
        {
            get { return ResourceManager.GetString("Error_FailedToCheckApplicationState", Culture); }
        }

        internal static string Error_FailedToConvertAppState
        {
            get { return ResourceManager.GetString("Error_FailedToConvertAppState", Culture); }
        }

        internal static string Error_FailedToConvertResetMode
        {
            get { return ResourceManager.GetString("Error_FailedToConvertResetMode", Culture); }
        }

        internal static string Error_FailedToGetIOnlineApplication5Instance
        {
            get { return ResourceManager.GetString("Error_FailedToGetIOnlineApplication5Instance", Culture); }
        }

        internal static string Error_FailedToLogOut
        {
            get { return ResourceManager.GetString("Error_FailedToLogOut", Culture); }
        }

        internal static string Error_FailedToRemoveAllApplications
        {
            get { return ResourceManager.GetString("Error_FailedToRemoveAllApplications", Culture); }
        }

        internal static string Error_FailedToResetApplication
        {
            get { return ResourceManager.GetString("Error_FailedToResetApplication", Culture); }
        }

        internal static string Error_InvalidValueApplicationState
        {
            get { return ResourceManager.GetString("Error_InvalidValueApplicationState", Culture); }
        }

        internal static string Error_MultipleDownloadCommandDoesNotSupportOLCKeep
        {
            get { return ResourceManager.GetString("Error_MultipleDownloadCommandDoesNotSupportOLCKeep", Culture); }
        }

        internal static string Error_MultipleDownloadCommandNotFound
        {
            get { return ResourceManager.GetString("Error_MultipleDownloadCommandNotFound", Culture); }
        }

        internal static string Error_NoActiveApplication
        {
            get { return ResourceManager.GetString("Error_NoActiveApplication", Culture); }
        }

        internal static string Error_NoLoginToApplication0
        {
            get { return ResourceManager.GetString("Error_NoLoginToApplication0", Culture); }
        }

        internal static string Error_NoPrimaryProject
        {
            get { return ResourceManager.GetString("Error_NoPrimaryProject", Culture); }
        }

        internal static string Error_NotAnIOnlineDevice3
        {
            get { return ResourceManager.GetString("Error_NotAnIOnlineDevice3", Culture); }
        }

        internal static string Error_NotReceivedExpectedMessages
        {
            get { return ResourceManager.GetString("Error_NotReceivedExpectedMessages", Culture); }
        }

        internal static string Error_NotReceivedMessage_Pattern
        {
            get { return ResourceManager.GetString("Error_NotReceivedMessage_Pattern", Culture); }
        }

        internal static string Error_NotReceivedUnexpectedMessages
        {
            get { return ResourceManager.GetString("Error_NotReceivedUnexpectedMessages", Culture); }
        }

        internal static string Error_NotSupported
        {
            get { return ResourceManager.GetString("Error_NotSupported", Culture); }
        }

        internal static string Error_OnlineDevice5NeededForThisOperation
        {
            get { return ResourceManager.GetString("Error_OnlineDevice5NeededForThisOperation", Culture); }
        }

        internal static string Error_ReplaceMessageService_NotSupported
        {
            get { return ResourceManager.GetString("Error_ReplaceMessageService_NotSupported", Culture); }
        }

        internal static string Error_TheActiveApplicationIsNotLoggedIn
        {
            get { return ResourceManager.GetString("Error_TheActiveApplicationIsNotLoggedIn", Culture); }
        }

        internal static string Error_TheApplicationStateWasNotUpdatedInTheLast0MillisecondsTheLastUpdateWasAt1TheOldApplicationStateIs2InsteadOf3
        {
            get { return ResourceManager.GetString("Error_TheApplicationStateWasNotUpdatedInTheLast0MillisecondsTheLastUpdateWasAt1TheOldApplicationStateIs2InsteadOf3", Culture); }
        }

        internal static string Error_TimeoutForStartTheApplicationOccured
        {
            get { return ResourceManager.GetString("Error_TimeoutForStartTheApplicationOccured", Culture); }
        }

        internal static string Error_UninstallMessageService_NotFoundInList
        {
            get { return ResourceManager.GetString("Error_UninstallMessageService_NotFoundInList", Culture); }
        }

        internal static string ValuesOfLastStatusCallbackLast0Current1
        {
            get { return ResourceManager.GetString("ValuesOfLastStatusCallbackLast0Current1", Culture); }
        }
    }
}
